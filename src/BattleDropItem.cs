/*
 * Shows one of six drop sprites, three experience and three chest, picked by type, and can fling
 * the drop and remove it later. Setting type goes through SetItemType, which hides all six sprites
 * before activating the one for the new value, so None leaves none visible.
 */
using UnityEngine;

public class BattleDropItem : UBehaviour {
	public enum Type {
		None,
		Exp1,
		Exp2,
		Exp3,
		Chest1,
		Chest2,
		Chest3,
	}

	Type _type;

	public GameObject SpriteExp1;
	public GameObject SpriteExp2;
	public GameObject SpriteExp3;

	public GameObject SpriteBox1;
	public GameObject SpriteBox2;
	public GameObject SpriteBox3;

	public Vector3 dropFroce 	= Vector3.zero;
	public float stayTime 		= 4.0f;

	public Type type {
		get { return _type; }
		set {
			SetItemType(value);
		}
	}

	public void SetItemType(Type itemType) {
		HideAll();
		_type = itemType;

		switch(_type) {
			case Type.Exp1:		SpriteExp1.SetActive(true); 		break;
			case Type.Exp2:		SpriteExp2.SetActive(true); 		break;
			case Type.Exp3:		SpriteExp3.SetActive(true); 		break;
			case Type.Chest1:	SpriteBox1.SetActive(true); 		break;
			case Type.Chest2:	SpriteBox2.SetActive(true); 		break;
			case Type.Chest3:	SpriteBox3.SetActive(true); 		break;
		}
	}

	public void HideAll() {
		SpriteExp1.SetActive(false);
		SpriteExp2.SetActive(false);
		SpriteExp3.SetActive(false);
		SpriteBox1.SetActive(false);
		SpriteBox2.SetActive(false);
		SpriteBox3.SetActive(false);
	}

	void Start () {
		if (dropFroce != Vector3.zero) {
			gameObject.rigidbody.AddForce(dropFroce, ForceMode.Impulse);
			// Destruction is scheduled only inside this branch, so a drop with zero force stays
			// until something else removes it.
			Invoke("AutoDestroy", stayTime);
		}
	}

	void AutoDestroy() {
		Destroy(gameObject);
	}
}
