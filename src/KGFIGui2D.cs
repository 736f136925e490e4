/*
 * 2D GUI contract: render the GUI and report an integer layer.
 */
using UnityEngine;

	public interface KGFIGui2D {
		void RenderGUI();
		int GetLayer();
		
	}
