/*
 * Offers two logging paths. Add(string) keeps timestamped lines in an in-memory list that Info and
 * Get read back, creating the list lazily. Add(title, info, type) formats a bracketed line and
 * writes it to the Unity console at the matching level without storing it. The Log, Warning and
 * Error wrappers pass an empty title.
 */
using UnityEngine;
using System.Collections.Generic;


public static class ULog
{
	public static class LoggerType
	{
		public const string Log = "log";
		public const string Warning = "warning";
		public const string Error = "error";
	}

	/// <summary>
	/// Created on first use by Get or Add; Init replaces it, which clears it, and nothing else
	/// trims it.
	/// </summary>
	static List<string> loglist;

	public static List<string> Info
	{
		get { return Get(); }
	}

	public static void Init()
	{
		loglist = new List<string>();
	}

	public static List<string> Get()
	{
		if(loglist == null)
		{
			Init();
		}

		return loglist;
	}

	public static void Add(string info)
	{
		if(loglist == null)
		{
			Init();
		}

		// Only the short time is stamped, and each entry ends in a blank line.
		loglist.Add("[" + System.DateTime.Now.ToShortTimeString() + "] " + info + "\n\n");
	}

	public static void Add(object title, object info, string type)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(" [ ");
		sb.Append(type);
		sb.Append(" ] ");

		sb.Append(" [ ");
		sb.Append(System.DateTime.Now.ToShortTimeString());
		sb.Append(" ] ");

		// An empty title leaves out the title section.
		if(!string.IsNullOrEmpty(title.ToString()))
		{
			sb.Append(" [ ");
			sb.Append("title : ");
			sb.Append(title);
			sb.Append(" ] ");
		}

		sb.Append(" [ ");
		sb.Append("info : ");
		sb.Append(info.ToString());
		sb.Append(" ] ");
		sb.Append("\n");

		// A type other than the three constants builds the text but outputs nothing.
		switch(type)
		{
			case LoggerType.Log:
				Debug.Log(sb.ToString());
				break;
			case LoggerType.Warning:
				Debug.LogWarning(sb.ToString());
				break;
			case LoggerType.Error:
				Debug.LogError(sb.ToString());
				break;
		}
	}

	public static void Log(object info)
	{
		Add(string.Empty, info, LoggerType.Log);
	}

	public static void Log(object title, object info)
	{
		Add(title, info, LoggerType.Log);
	}

	public static void Warning(object info)
	{
		Add(string.Empty, info, LoggerType.Warning);
	}

	public static void Warning(object title, object info)
	{
		Add(title, info, LoggerType.Warning);
	}

	public static void Error(object info)
	{
		Add(string.Empty, info, LoggerType.Error);
	}

	public static void Error(object title, object info)
	{
		Add(title, info, LoggerType.Error);
	}
}
