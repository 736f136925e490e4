using UnityEngine;

/// <summary>
/// Added to penguin monsters: when the penguin dies it drops the item it holds (the Peng_Item
/// part is hidden), so the held item does not stay on the falling body.
/// </summary>
public class StateWatcher_Penguin : MonoBehaviour
{
	private Monster model;
	private bool isDead = false;

	void Start()
	{
		model = GetComponent<Monster>();
	}

	void Update()
	{
		if(isDead || model == null || model.actFSM == null || model.specSetting == null)
		{
			return;
		}

		if(model.GetState() == MonsterActFSM.States.Die)
		{
			isDead = true;
			GameObject item = model.specSetting.GetPartByName("Peng_Item");
			if(item != null)
			{
				item.SetActive(false);
			}
		}
	}
}
