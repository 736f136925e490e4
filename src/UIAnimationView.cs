/*
 * Base for the scripted animation screens. Open binds each object in objList to a sprite from the
 * bundle's atlas, hides every object and layer, and starts the subclass's BeginAnimation
 * coroutine, which reveals objects through the Move, Scale and Rotate helpers. Each helper adds a
 * one-shot tween component that removes itself when finished. Setting isComplete schedules
 * AutoClose after 2 s, and taps on btnObject close a finished view or skip an unfinished one on a
 * double tap.
 */
using UnityEngine;
using System.Collections;

public class UIAnimationView : UIContainer
{
	public AssetBundle bundle;
	public GameObject btnObject;// 点击播放动画区域
	public GameObject[] layerList;// 底图、阴影层
	public GameObject[] objList;// 动画物体列表
	public GUIController.OnOverDelegate onOver;
	public int index;

	protected AnimationCurve defaultCurve;
	private bool bComplete;
	protected float lastTapTime;

	/// <summary>
	/// Only a true value schedules AutoClose, 2 s later.
	/// </summary>
	protected bool isComplete
	{
		get{return bComplete;}
		set
		{
			bComplete = value;
			if(value)
				Invoke("AutoClose", 2.0f);
		}
	}

	private void Awake()
	{
		Init();
	}

	public override void Init()
	{
		base.Init();
		AddButtonMessage(btnObject, "OnTap");
	}

	public override void Open()
	{
		base.Open();
		foreach(GameObject iter in objList)
		{
			// The atlas name comes from index, so index 5 gives "Animation5", and each sprite is
			// looked up by the object's own name.
			UFactory.BindAnimationAtlas(iter.GetComponent<UISprite>(), "Animation" + index.ToString(), iter.name.ToString(), bundle);
			iter.SetActive(false);
		}	
		
		// Unload(false) releases the bundle but keeps the assets already bound above, so the
		// bundle cannot serve another Open.
		bundle.Unload(false);

		foreach(GameObject iter in layerList)
		{
			iter.SetActive(false);
		}

		StartCoroutine("BeginAnimation");
	}

	public override void Closed()
	{
		base.Closed();
		if(onOver != null)
			onOver(null);
		GUIController.Instance.OnAnimationClose(index);
	}

	protected virtual IEnumerator BeginAnimation()
	{
		yield return null;
	}

	protected void Move(GameObject targetObject, Vector3 targetPosition)
	{
		Vector3 selfPosition = targetObject.transform.localPosition;
		Move(targetObject, selfPosition, targetPosition);
	}
	
	protected void Move(GameObject targetObject, Vector3 selfPosition, Vector3 targetPosition)
	{
		Move(targetObject, selfPosition, targetPosition, 0.5f);
	}

	protected void Move(GameObject targetObject, Vector3 selfPosition, Vector3 targetPosition, float duration)
	{
		Move (targetObject, selfPosition, targetPosition, duration, 0f);
	}

	protected void Move(GameObject targetObject, Vector3 selfPosition, Vector3 targetPosition, float duration, float delayTime)
	{
		// A new TweenPosition is added on every call; DestroyTweener removes it when it finishes,
		// so components do not pile up.
		TweenPosition move = targetObject.AddComponent<TweenPosition>();
		move.from = selfPosition;
		move.to = targetPosition;
		move.duration = duration;
		move.delay = delayTime;
		
		move.onFinished += DestroyTweener;
	}

	protected void Scale(GameObject targetObject, float duration, float delayTime)
	{
		AnimationCurve oldCurve = null;
		TweenScale oldScale = targetObject.GetComponent<TweenScale>();
		if(oldScale != null)
		{
			oldCurve = oldScale.animationCurve;
		}
		else
		{
			oldCurve = defaultCurve;
		}
		
		UnityEngine.Object.Destroy(oldScale);
		
		TweenScale scale = targetObject.AddComponent<TweenScale>();
		// Grows from a tenth of the current scale to the current scale; for example, (2,2,1)
		// starts at (0.2,0.2,0.1).
		scale.from = targetObject.transform.localScale * 0.1f;
		scale.to = targetObject.transform.localScale;
		scale.duration = duration;
		scale.delay = delayTime;
		scale.animationCurve = oldCurve;
		
		scale.onFinished += DestroyTweener;
	}

	protected void Rotate(GameObject targetObject, float duration, float delayTime)
	{
		AnimationCurve oldCurve = null;
		TweenRotation oldScale = targetObject.GetComponent<TweenRotation>();
		if(oldScale != null)
		{
			oldCurve = oldScale.animationCurve;
		}
		else
		{
			oldCurve = defaultCurve;
		}
		
		UnityEngine.Object.Destroy(oldScale);
		
		TweenRotation scale = targetObject.AddComponent<TweenRotation>();
		scale.from = new Vector3(0, -90, 0);
		scale.to = Vector3.zero;
		scale.duration = duration;
		scale.delay = delayTime;
		scale.animationCurve = oldCurve;
		
		scale.onFinished += DestroyTweener;
	}

	void DestroyTweener(UITweener tweener)
	{
		UnityEngine.Object.Destroy(tweener);
	}

	private void OnTap()
	{
		if(isComplete)
		{
			Closed();
		}
		else
		{
			// Double-tap skip: a tap at 3.0 s is recorded, and a second tap at 3.6 s (0.6 < 1.0)
			// calls Skip, while a tap at 4.5 s just becomes the new reference.
			if(Time.time - lastTapTime < 1.0f)
			{
				Skip();
			}
			else
			{
				lastTapTime = Time.time;
			}
		}
	}

	public virtual void Skip()
	{
		Closed();
	}

	protected void AutoClose()
	{
		Closed();
	}
}
