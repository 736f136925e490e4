/*
 * Keeps a set of config files on local disk in line with a list published by a server.
 * VersionCheck stores the caller's callback, sets VersionCheckDel as the internal done handler and
 * restarts the Check coroutine. Check reads a JSON list of file names and MD5 hashes from postUrl
 * and compares each entry with the local copy. It then downloads missing or differing files from
 * fileUrl one at a time, raising progress through LoadingProgress. Before each request a timer is
 * armed; if it fires, CountTime stops the coroutine and reports code -2. Results travel
 * doneDelegate, then VersionCheckDel, then returnDelegate.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;
using KGFUtils;

public class ConfigVersion : UBehaviour 
{		
	public static string postUrl = null;
	public static string fileUrl = null;
	/// <summary>
	/// Appended to persistentDataPath on Android and iOS, or to dataPath elsewhere; file names are
	/// appended straight after it, so the trailing slash matters.
	/// </summary>
	public static string fileSavePath = "/File/Config/";
	public string loadingInfo;
	/// <summary>
	/// Seconds allowed for each request, list and file downloads alike.
	/// </summary>
	public float expiresTime = 20.0f;	

	private APIInfo apiInfo;
	private float loadingProgress;
	/// <summary>
	/// Every assignment also fires onProgressCallBack.
	/// </summary>
	public float LoadingProgress
	{
		get { return loadingProgress; }
		set { loadingProgress = value; 	if(onProgressCallBack != null) onProgressCallBack(loadingProgress); }
	}
	public delegate void OnProgressCallBackDelegate(float progress);
	public OnProgressCallBackDelegate onProgressCallBack = null;
	private delegate void DoneDelegate(APIInfo apiInfo);
	private DoneDelegate doneDelegate = null;
	public delegate void ReturnDelegate(APIInfo apiInfo);
	public ReturnDelegate returnDelegate = null;
	
	/// <summary>
	/// 添加完成函数
	/// </summary>
	private void AddDoneDelegate(DoneDelegate del){ doneDelegate += del;}
	
	/// <summary>
	/// 卸载函数
	/// </summary>
	private void RemoveDoneDelegate(DoneDelegate del){ doneDelegate -= del; }
	
	/// <summary>
	/// 初始化函数
	/// </summary>
	private void InitDoneDelegate(DoneDelegate del){ doneDelegate = del; }	
	
	/// <summary>
	/// 添加回调函数
	/// </summary>
	public void AddReturnDelegate(ReturnDelegate del){ returnDelegate += del; }
	
	/// <summary>
	/// 卸载回调
	/// </summary>
	public void RemoveReturnDelegate(ReturnDelegate del){ returnDelegate -= del; }
	
	/// <summary>
	/// 初始化回调
	/// </summary>
	public void InitReturnDelegate(ReturnDelegate del){ returnDelegate = del; }
	
	/// <summary>
	/// Code stays -1 when the list body is empty, becomes 0 once the list is processed, and -1 with
	/// a message on any request or write failure.
	/// </summary>
	private IEnumerator Check()
	{				
		apiInfo = new APIInfo();
		WWW w_post = new WWW(postUrl);
		Invoke("CountTime", expiresTime);
		yield return w_post;
		
		if(IsInvoking("CountTime"))
		{
			CancelInvoke("CountTime");
		}

		if(string.IsNullOrEmpty(w_post.error))
		{
			if(!string.IsNullOrEmpty(postUrl) && !string.IsNullOrEmpty(w_post.text))
			{	
				IList<VersionModel> fileTable = JsonMapper.ToObject<List<VersionModel>>(w_post.text);
				IList<VersionModel> updateTable = new List<VersionModel>();
				string path = string.Empty;

				if((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
				{
					path = Application.persistentDataPath + fileSavePath;
				}
				else
				{
					path = Application.dataPath + fileSavePath;
				}				
				
				foreach(VersionModel ver in fileTable)
				{
					bool isUpdate = true;

					// Entries with no name, or whose name resolves outside the folder, are neither
					// checked nor downloaded.
					if(string.IsNullOrEmpty(ver.FileName) || !IsInsideFolder(path, path + ver.FileName))
					{
						continue;
					}

					// A file is current only if it exists and its hash matches; Equals is ordinal,
					// so the letter case of both hashes must agree.
					if(File.Exists(path + ver.FileName) && UFile.FileMD5(path + ver.FileName).Equals(ver.Md5))
					{ 
						isUpdate = false; 
					}
					
					if(isUpdate)
					{
						updateTable.Add(ver);
					}
				}				

				int checkItemCount = updateTable.Count;
				// Set before the loop so an empty update list still reports success, and progress
				// jumps straight to 1.
				apiInfo.code = 0;

				for(int i = 0; i < checkItemCount; i ++)
				{		
					VersionModel updateVer = updateTable[i];
					loadingInfo = "Download File:" + updateVer.FileName;
					WWW www = new WWW(fileUrl + "/" + updateVer.FileName);
					// Re-armed for each file, so the limit applies per download.
					Invoke("CountTime", expiresTime);
					yield return www;

					if(IsInvoking("CountTime"))
					{
						CancelInvoke("CountTime");
					}

					if(string.IsNullOrEmpty(www.error))
					{	
						try
						{
							byte[] fileData = www.bytes;
							
							if(!Directory.Exists(path))
							{
								Directory.CreateDirectory(path);
							}
							
							File.WriteAllBytes(path + "/" + updateVer.FileName, fileData);
						}
						catch(IOException e)
						{
							apiInfo.code = -1;
							apiInfo.msg = e.Message;
							break;
						}

						// For example, with 4 files, progress is 0.5 after the second one.
						float progress = (float)(i + 1)/(float)checkItemCount;
						LoadingProgress = progress;								
						yield return null;				
					}
					else
					{
						apiInfo.code = -1;
						apiInfo.msg = www.error;
						break;
					}
				}

				// Set to 1 even when the loop ended early on an error.
				LoadingProgress = 1f;
			}
		}
		else
		{
			apiInfo.code = -1;
			apiInfo.msg = w_post.error;
		}

		if(doneDelegate != null)
		{
			doneDelegate(apiInfo);
		}
	}

	/// <summary>
	/// Resolves both paths to absolute form and adds a trailing separator to the root, so a sibling
	/// such as "ConfigX" doesn't pass the prefix test; a name like "../x" resolves outside and
	/// returns false, as does any path exception.
	/// </summary>
	private static bool IsInsideFolder(string folder, string filePath)
	{
		try
		{
			string root = Path.GetFullPath(folder);
			if(!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
			{
				root += Path.DirectorySeparatorChar;
			}
			string full = Path.GetFullPath(filePath);
			return full.StartsWith(root, StringComparison.Ordinal);
		}
		catch(Exception)
		{
			return false;
		}
	}

	public class VersionModel
	{
		public string FileName;
		public string Md5;
	}
	
	/// <summary>
	/// Stops any running Check first, so a second call restarts the check instead of running two in
	/// parallel.
	/// </summary>
	public void VersionCheck(ReturnDelegate del)
	{			
		apiInfo = new APIInfo();
		loadingInfo = string.Empty;
		
		InitReturnDelegate(del);
		InitDoneDelegate(VersionCheckDel);
		
		StopCoroutine("Check");
		StartCoroutine("Check");
	}
	
	public void VersionCheckDel(APIInfo info)
	{		
		StopCoroutine("Check");
		
		if(returnDelegate != null)
		{
			returnDelegate(info);
		}
	}

	/// <summary>
	/// Leaves msg as it was; only the code shows the timeout.
	/// </summary>
	private void CountTime()
	{		
		StopCoroutine("Check");
		
		apiInfo.code = -2;
		
		if(doneDelegate != null)
		{
			doneDelegate(apiInfo);
		}
	}
}
