/*
 * Prefixes each message with header and sends it to Unity's log, warning or error output, but only
 * while showLog is true, which starts false.
 */
using System.Diagnostics;
using UnityEngine;

public class Logger {
	// debug 模式
	// -------------
	// 是否顯示除錯訊息
	public bool showLog = false;

	// 目前訊息標頭, by script name/description
	public string header = string.Empty;
	
	public Logger () {}

	public void D(object obj){
		if(showLog){
			UnityEngine.Debug.Log(header + obj);
		}
	}
	
	public void W(object obj){
		if(showLog){
			UnityEngine.Debug.LogWarning(header +obj);
		}
	}
	
	public void E(object obj){
		if(showLog){
			UnityEngine.Debug.LogError(header +obj);
		}
	}
}
