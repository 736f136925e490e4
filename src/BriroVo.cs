/*
 * Draws an IMGUI button sized by the static width and height fields and returns true on the frame
 * it is clicked.
 */
using System;
using UnityEngine;

public static class BriroVo
{

	public static int BUTTON_WIDTH  = 240;
	public static int BUTTON_HEIGHT = 100;
	public static int SPACE_HEIGHT  = 20;

	public static bool GUIButtonWithName(String name) 
	{
		return GUILayout.Button(name, GUILayout.Width(BUTTON_WIDTH), GUILayout.Height(BUTTON_HEIGHT));
	}

}
