/*
 * Holds two static data fields and a CallAPI method whose body is empty.
 */
using System.Collections.Generic;

public class LocalAPI
{
	public static UserDataVO UserData;
	public static List<UserRankVO> UserRankList;
	
	public static void CallAPI(int uid, string mod, string act, string data, API.ReturnDelegate callback)
	{
	}
}
