/*
 * Sizes a tiled cloud sprite from the item's tile count, and lets callers resize it later in whole
 * tiles.
 */
using UnityEngine;

public class BlockCloud : ItemModuleBase, ITileImage_TK2D {
	
	public const int CLOUD_WIDTH_1 = 83;
	public const int CLOUD_WIDTH_2 = 83;
	public const int CLOUD_WIDTH_3 = 161;

	public const int CLOUD_HEIGHT_1 = 20;

	tk2dTiledSprite tiledSprite;

	int tileW;
	int tileH;

	void Start () {
		tiledSprite	= model.bodyObject.GetComponent<tk2dTiledSprite>();
		
		if (tiledSprite != null) {
			tileW	= CLOUD_WIDTH_1;
			tileH	= CLOUD_HEIGHT_1;			
			int tx	= model.cfgItemVO.TileX;
			
			// A TileX of 0 is treated as one tile, so a 0 never yields a zero-width sprite.
			if (tx == 0)
				tx = 1;
			
			// Ids 305 to 307 set the size from their tile width, e.g. 307 with TileX 3 gives 161 ×
			// 3 = 483 by 20; other ids keep the sprite's size but still leave tileW 83 and tileH
			// 20 for later resizes.
			switch(itemId) {
				case 305:
					tileW	= CLOUD_WIDTH_1; 	tileH = CLOUD_HEIGHT_1;
					tiledSprite.dimensions	= new Vector2(tileW * tx, tileH);
					break;
				case 306:
					tileW	= CLOUD_WIDTH_2; 	tileH = CLOUD_HEIGHT_1;
					tiledSprite.dimensions	= new Vector2(tileW * tx, tileH);
					break;
				case 307:
					tileW	= CLOUD_WIDTH_3; 	tileH = CLOUD_HEIGHT_1;
					tiledSprite.dimensions	= new Vector2(tileW * tx, tileH);
					break;
				case 308:
					break;
				case 309:
					break;
			}
		}
	}

	// 水平長度
	public void SetDimensionX(int dx) {
		// Always one tile high, so 4 on a 305 cloud gives 332 by 20.
		SetDimensions(dx, 1);
	}

	// 垂直長度
	public void SetDimensionY(int ty) {

	}

	// tk2dTiledSprite.SetDimensions
	public void SetDimensions(int tx, int ty) {
		// tileW is the width of a single tile, so these counts give the total size.
		int bodyW = tileW * tx;
		int bodyH = tileH * ty;
		tiledSprite.dimensions	= new Vector2(bodyW, bodyH);
	}
}
