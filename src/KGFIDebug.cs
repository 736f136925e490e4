using UnityEngine;


	/// <summary>
	/// KGFIDebug is implemented by a targeted type of Debug Log or Trace Listener.
	/// A targeted type can be a Unity Console or Local Log File
	/// </summary>
	public interface KGFIDebug
	{
		/// <summary>
		/// Creates a log
		/// </summary>
		void Log(KGFDebug.KGFDebugLog theLog);

		/// <summary>
		/// Creates a log without a stack trace and gameobject - Utilizes a log factory
		/// </summary>
		void Log(KGFeDebugLevel theLevel, string theCategory, string theMessage);

		/// <summary>
		/// Creates a log with a stack trace and without a gameobject - Utilizes a log factory
		/// </summary>
		void Log(KGFeDebugLevel theLevel, string theCategory, string theMessage, string theStackTrace);

		/// <summary>
		/// Creates a log with a stack trace and a gameobject - Utilizes a log factory
		/// </summary>
		void Log(KGFeDebugLevel theLevel, string theCategory, string theMessage, string theStackTrace, MonoBehaviour theObject);

		/// <summary>
		/// Gets the name of the debug target - Unity Console or Filelog
		/// </summary>
		string GetName();

		/// <summary>
		/// Sets the activated log level for the debug interface
		/// </summary>
		void SetMinimumLogLevel(KGFeDebugLevel theLevel);

		/// <summary>
		/// Gets the activated log level for the debug interface
		/// </summary>
		KGFeDebugLevel GetMinimumLogLevel();
	}
