/*
 * Log severities in rising order, with eAll lowest at 0 and eOff highest at 6.
 */
using UnityEngine;

	public enum KGFeDebugLevel
	{
		eAll,
		eDebug,
		eInfo,
		eWarning,
		eError,
		eFatal,
		eOff
	}
