/*
 * Draws inspector GUI for a given object and is told whether that object is a prefab.
 */
using UnityEngine;
using UnityEditor;

	public interface KGFICustomInspectorGUI {
		void DrawInspectorGUI (System.Object theObject, bool theIsPrefab);
	}
