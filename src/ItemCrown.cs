/*
 * Crown item with a price that can be boosted and shown as floating text.
 */
using UnityEngine;

public class ItemCrown : ItemModuleBase {

	bool _isBigCrown;
	public int crownPrice;

	public float bigCrownPriceRate = 5f;
	public float bigCrownScaleRate = 1.5f;

	public bool isBigCrown {
		set {
			_isBigCrown = value;

			if (_isBigCrown) {
				// Each true assignment multiplies again: 7 becomes 35, then 175; setting false
				// reverts neither price nor scale.
				crownPrice = Mathf.CeilToInt(bigCrownPriceRate * crownPrice);
				if (model.bodyObject != null) {
					model.bodyObject.transform.localScale *= bigCrownScaleRate;
				}
			}
		}
		get { return _isBigCrown; }
	}

	public void ShowPriceTxt() {
		SceneText obj				= BattleResourceManager.Instance.GetCoinNumText();
		obj.onActionEnd				= BattleResourceManager.Instance.SaveCoinNumText;

		obj.text					= crownPrice.ToString();
		obj.transform.position		= new Vector3(x, y, -16);
		obj.ShowAniamtion();
	}
}
