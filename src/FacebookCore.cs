// Stands in for the Facebook sign-in SDK's core (in src/, as it uses the game's FBFriend, FBResult and
// Facebook.FacebookDelegate). There is no Facebook here: nobody is signed in, no friend is known, no
// picture of oneself is held, and a friend's picture is answered at once with an error.
using UnityEngine;

public class FacebookCore
{
    static FacebookCore instance;

    public static FacebookCore Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FacebookCore();
            }
            return instance;
        }
    }

    public bool isLogin = false;

    public Texture myImageTex = null;

    public FBFriend GetFBFriendByFid(long facebookId)
    {
        return null;
    }

    public void FriendPicture(long facebookId, Facebook.FacebookDelegate callback)
    {
        if (callback != null)
        {
            callback(new FBResult { Error = "Facebook is not available" });
        }
    }
}
