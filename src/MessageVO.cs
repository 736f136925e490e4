/*
 * Data holder for one message; the inbox property resolves msg_type to an InboxVO through
 * GameConfig on each read.
 */
using System;

public class MessageVO
{
    public Int32 msg_id;
    public Int32 msg_type;
    public String msg_time;
    public String msg_content;
    public Int32 msg_reward_id;
	public Int32 msg_value;
    public Boolean is_new;
    public Boolean is_hide;
    public UserInfoVO user_info;

    public InboxVO inbox
    {
        get
        {
            InboxVO box = GameConfig.GetInboxById(msg_type);

            // A failed lookup falls back to a new empty InboxVO, so callers get a non-null box.
            if ( box == null)
            {
                box = new InboxVO();
            }

            return box;
        }
    }
}
