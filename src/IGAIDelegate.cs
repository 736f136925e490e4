using UnityEngine;

public interface IGAIDelegate {
	void InitPlaugin(string trackerId);

	void SendTrackEvent(string category, string action, string label, int value);
}
