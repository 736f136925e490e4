/*
 * Editor-side GUI contract providing a name, header text, an icon texture and a render call.
 */
using UnityEngine;
using UnityEditor;

	public interface KGFICustomGUI {
		string GetName();
		string GetHeaderName();
		Texture2D GetIcon();
		void Render();
	}
