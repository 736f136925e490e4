/*
 * Plain record of one message: ids, text, creation time, type and status.
 */
using UnityEngine;

public class UserMessageVO
{
	public int Id; // message_id
	public string Uid;
	public string Content;
	public int CreateTime; // create_time
	public int Type;
	public int Status;
}
