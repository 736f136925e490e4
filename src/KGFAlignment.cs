/*
 * Horizontal (left, middle, right) and vertical (top, middle, bottom) alignment choices as two
 * separate enums.
 */
using UnityEngine;

	public enum KGFAlignmentHorizontal
	{
		Left,
		Middle,
		Right
	}

	public enum KGFAlignmentVertical
	{
		Top,
		Middle,
		Bottom
	}
