/*
 * Declares setters for an image's integer X and Y dimensions, separately or together.
 */
using UnityEngine;

public interface ITileImage_TK2D {
	void SetDimensionX(int tx);
	void SetDimensionY(int ty);
	void SetDimensions(int tx, int ty);
}
