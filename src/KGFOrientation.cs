/*
 * Two layout orientations, horizontal and vertical, with the default value being Horizontal.
 */
using UnityEngine;

	public enum KGFOrientation
	{
		Horizontal,
		Vertical
	}
