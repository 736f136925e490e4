/*
 * Outcome of a battle preload: one of the three codes plus a message.
 */
using UnityEngine;

public class BattlePreloadInfo
{
	public const int CODE_SUCCESS = 0;
	public const int CODE_ERROR = 1;
	public const int CODE_TIMEOUT = 2;
	
	public int code;
	public string message;
	
	public BattlePreloadInfo()
	{}
}
