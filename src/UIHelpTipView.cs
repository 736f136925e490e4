/*
 * Polls HelpController once a second and, when new tips are waiting, slides a tip icon in from the
 * left. Tapping the icon opens help for the newest tip.
 */
using UnityEngine;
using System.Collections;

public class UIHelpTipView : UIElement
{
	public GameObject iconObject;
	
	void Awake()
	{
		Init();	
	}
	
	public override void Init ()
	{
		base.Init ();

		AddButtonMessage(iconObject, "OnTap");
		iconObject.SetActive(false);
		
		InvokeRepeating("Check", 1f, 1f);
	}
	
	void Check()
	{
		// Polling stops while the slide-in runs, and Move restarts it once the icon is shown.
		if(HelpController.Instance.tipsList.Count > 0)
		{
			if(!iconObject.activeSelf)
			{
				CancelInvoke("Check");
				StartCoroutine("Move");
			}
		}
		else
		{
			iconObject.SetActive(false);
		}
	}
	
	void OnTap()
	{
		// A value of zero or below means there is no tip to open, but the icon is hidden either
		// way.
		int helpTypeId = HelpController.Instance.GetNewTips();
		if(helpTypeId > 0)
		{
			GUIController.Instance.OnHelpChildOpen(helpTypeId, false, null, true);
		}
		iconObject.SetActive(false);
	}
	
	IEnumerator Move()
	{
		yield return new WaitForSeconds(2.1f);
		Vector3 initPosition = transform.localPosition;
		// Starts 600 units left of the resting position and tweens back over 0.3 seconds.
		Vector3 beginPosition = initPosition - new Vector3(600, 0, 0);
		transform.localPosition = beginPosition;
		TweenPosition.Begin(gameObject, 0.3f, initPosition);
		yield return .5f;
		iconObject.SetActive(true);
		if(!IsInvoking("Check"))
		{
			InvokeRepeating("Check", 1f, 1f);
		}
	}
}
