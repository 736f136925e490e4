/*
 * Contract that GAIManager uses for each platform's tracking backend: initialise it with a tracker
 * id, then send events through it.
 */
using UnityEngine;

public interface IGAIDelegate {
	void InitPlaugin(string trackerId);

	void SendTrackEvent(string category, string action, string label, int value);
}
