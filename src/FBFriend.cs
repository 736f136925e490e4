/*
 * Holds one friend's numeric id, display name, optional picture texture and optional linked
 * FriendVO record.
 */
using UnityEngine;

public class FBFriend
{
    public long fbid;
    public string name;
    public Texture2D picture;
    public FriendVO friend;

    public FBFriend()
    {
        this.fbid = 0;
        this.name = string.Empty;
        this.picture = null;
        this.friend = null;
    }

    /// <summary>
    /// Picture and friend are not assigned here, so they keep their null defaults.
    /// </summary>
    public FBFriend(long id, string name)
    {
        this.fbid = id;
        this.name = name;
    }

    public FBFriend(long id, string name, FriendVO vo)
    {
        this.fbid = id;
        this.name = name;
        this.picture = null;
        this.friend = vo;
    }
}
