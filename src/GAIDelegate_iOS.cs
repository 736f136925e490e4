/*
 * Implements IGAIDelegate for iOS with methods that accept the calls and do nothing.
 */
using UnityEngine;

public class GAIDelegate_iOS : IGAIDelegate {

	public void InitPlaugin(string trackerId) {

	}

	public void SendTrackEvent(string category, string action, string label, int value) {

	}
}
