/*
 * GUI control contract: a name, a render call and a visibility check.
 */
using UnityEngine;

	public interface KGFIControl {
		string GetName();
		void Render();
		bool IsVisible();
	}
