/*
 * Base class for menu panels. Init can add a cover, wires the close button and attaches a UIPanel;
 * Open opens the title bar and sets the depth. MoveIn and MoveOut play entry and exit tweens
 * chosen by animationType. Tapping close calls MoveOut, and when the exit tween that reports to
 * OnMoveOutFinish ends, Closed runs; the subclasses shown override Closed to destroy themselves or
 * notify a controller. Helpers build the shared title bar, backgrounds and tips from prefabs.
 */
using UnityEngine;
using System.Timers;

public class UIContainer : UIElement {
	/// <summary>
	/// Selects the tween pair used by MoveIn and MoveOut. None skips tweening entirely.
	/// </summary>
	public enum AnimationType {
		TopBottom,
		Pop,
		FadeIn,
		LeftTopPop,
		BothSide,
		RightLeft,
		None
	}
	
	/// <summary>
	/// Depth passed to localz in Init, Open, MoveIn and OnMoveInFinish. The FadeIn and LeftTopPop
	/// tweens also use it as a z coordinate.
	/// </summary>
	public float zIndex = 0;
	/// <summary>
	/// Read only in CreateCover, which runs from Init, so changing it after Init has no effect on
	/// the cover.
	/// </summary>
	public float coverAlpha = 0;
	
	#region GameObjects
	protected GameObject coverObject;

	/// <summary>
	/// When set, MoveIn and MoveOut animate this child instead of the whole object, except for
	/// FadeIn.
	/// </summary>
	public GameObject bodyObject;
	public GameObject closeObject;
	public GameObject titleObject;
	
	public UITitle title;
	public AnimationType animationType = AnimationType.TopBottom;
	/// <summary>
	/// Checked once in Init to decide whether a cover is created.
	/// </summary>
	public bool coverLayer = true;
	#endregion
	
	#region Init UIContainer
	public override void Init() {
		base.Init();
		
		if (coverLayer) {
			CreateCover();
		}
	
		if (closeObject != null) {
			AddButtonMessage(closeObject, "OnCloseTap");
		}
		
		// Init adds a new UIPanel each time it runs, so it is meant to run once; every subclass
		// shown calls it from Awake.
		gameObject.AddComponent<UIPanel>();
		localz = zIndex;
	}
	#endregion

	#region Open/Close GameObject
	/// <summary>
	/// Each case adds fresh tween components to target. Exactly one primary tween per case reports
	/// to OnMoveInFinish, which destroys it; any extra tweens report to OnTweenerEnd. The
	/// positional cases keep target's current z unless noted.
	/// </summary>
	public virtual void MoveIn(GameObject target) {
		localz = zIndex;
		switch (animationType) {
		case AnimationType.TopBottom:
			TweenPosition tweenPositionTop2Bottom = target.AddComponent<TweenPosition>();
			tweenPositionTop2Bottom.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0.098f, 0.098f), new Keyframe(1, 1, -0.886f, -0.886f));
			// Example: if iScreenHeight is 768, the target slides from y=768 to y=0 over 0.4 s
			// along the curve above.
			tweenPositionTop2Bottom.from = new Vector3(0f, iScreenHeight, target.transform.localPosition.z);
			tweenPositionTop2Bottom.to = new Vector3(0f, 0f, target.transform.localPosition.z);
			tweenPositionTop2Bottom.duration = 0.4f;
			tweenPositionTop2Bottom.onFinished += OnMoveInFinish;

			break;

		case AnimationType.RightLeft:
			TweenPosition tweenPositionRight2Left = target.AddComponent<TweenPosition>();
			tweenPositionRight2Left.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0.098f, 0.098f), new Keyframe(1, 1, -0.886f, -0.886f));
			tweenPositionRight2Left.from = new Vector3(iScreenWidth, 0f, target.transform.localPosition.z);
			tweenPositionRight2Left.to = new Vector3(0f, 0f, target.transform.localPosition.z);
			tweenPositionRight2Left.duration = 0.4f;
			tweenPositionRight2Left.onFinished += OnMoveInFinish;

			break;
			
		case AnimationType.Pop:
			TweenScale tweenScalePop = target.AddComponent<TweenScale>();
			tweenScalePop.animationCurve = new AnimationCurve(new Keyframe(0, 0, 0.098f, 0.098f), new Keyframe(1, 1, -0.886f, -0.886f));
			// Grows from 1% of full size to full size in 0.3 s.
			tweenScalePop.from = Vector3.one * 0.01f;
			tweenScalePop.to = Vector3.one;
			tweenScalePop.duration = 0.3f;
			tweenScalePop.onFinished += OnMoveInFinish;

			break;
			
		case AnimationType.FadeIn:
			// FadeIn always runs on the whole object, because MoveIn() never substitutes
			// bodyObject for it. The object drifts from (-50, 50) to the origin in 0.2 s while its
			// alpha rises over 0.4 s, so the fade is still running when OnMoveInFinish fires.
			TweenPosition tFadeIn = target.AddComponent<TweenPosition>();
			tFadeIn.from = new Vector3(-50, 50, zIndex);
			tFadeIn.to = new Vector3(0, 0, zIndex);
			tFadeIn.duration = 0.2f;
			tFadeIn.onFinished += OnMoveInFinish;
			
			TweenAlpha tlAlpha = target.AddComponent<TweenAlpha>();
			tlAlpha.from = 0;
			tlAlpha.to = 1;
			tlAlpha.duration = 0.4f;
			tlAlpha.onFinished += OnTweenerEnd;
			
			UIPanel panel = null;
			
			// An optional Body/Content child with its own UIPanel is faded in as well. If that
			// child or its panel is missing, this step is skipped.
			Transform v = target.transform.FindChild("Body/Content");
			if (v != null) {
				panel = v.GetComponent<UIPanel>();
			}
			
			if (panel != null) {
				TweenAlpha t2Alpha = panel.gameObject.AddComponent<TweenAlpha>();
				t2Alpha.from = 0;
				t2Alpha.to = 1;
				t2Alpha.duration = 0.4f;
				t2Alpha.onFinished += OnTweenerEnd;
			}

			break;

		case AnimationType.LeftTopPop:
			TweenPosition lt = target.AddComponent<TweenPosition>();
			// Starts 75 units in from the top-left corner. For example, with a 1024x768 screen the
			// start is (-512+75, 384-75) = (-437, 309); the target then moves to the centre while
			// scaling from 0.1 to 1 over 0.2 s.
			lt.from = new Vector3(-iScreenWidth / 2 + 75, iScreenHeight / 2 - 75, zIndex);
			lt.to = new Vector3(0, 0, target.transform.localPosition.z);
			lt.duration = 0.2f;
			lt.onFinished += OnMoveInFinish;

			TweenScale tScale = target.AddComponent<TweenScale>();
			tScale.from = Vector3.one * 0.1f;
			tScale.to = Vector3.one;
			tScale.duration = 0.2f;
			tScale.onFinished += OnTweenerEnd;
			
			break;
			
		case AnimationType.BothSide:
			// The title bar must contain Left/Title and Right/Info children, because .gameObject
			// is read on each FindChild result. Each child slides 600 units in from outside to its
			// fixed resting position, (347, -36) or (-226, -39).
			if (titleObject != null) {
				GameObject title1 = titleObject.transform.FindChild("Left/Title").gameObject;
				TweenPosition tLeft = title1.AddComponent<TweenPosition>();
				tLeft.from = new Vector3(347, -36, 0) - new Vector3(600, 0, 0);
				tLeft.to = new Vector3(347, -36, 0);
				tLeft.duration = 0.2f;
				tLeft.onFinished = OnTweenerEnd;

				GameObject title2 = titleObject.transform.FindChild("Right/Info").gameObject;
				TweenPosition tRight = title2.AddComponent<TweenPosition>();
				tRight.from = new Vector3(-226, -39, 0) + new Vector3(600, 0, 0);
				tRight.to = new Vector3(-226, -39, 0);
				tRight.duration = 0.2f;
				tRight.onFinished = OnTweenerEnd;
			}

			// The body enters from one screen width to the right and stops at y=-35. MoveOut
			// starts from and leaves toward that same height.
			TweenPosition t3Position = target.AddComponent<TweenPosition>();
			t3Position.from = new Vector3(iScreenWidth, -35, target.transform.localPosition.z);
			t3Position.to = new Vector3(0, -35, target.transform.localPosition.z);
			t3Position.duration = 0.2f;
			t3Position.onFinished += OnMoveInFinish;

			break;
		}
	}

	/// <summary>
	/// Animates bodyObject when it is set, first activating it so that a hidden body is visible
	/// during the tween; otherwise it animates the whole object. With None, nothing is animated and
	/// OnMoveInFinish never runs.
	/// </summary>
	public virtual void MoveIn() {
		GameObject target = gameObject;
		if (animationType != AnimationType.FadeIn) {
			if (bodyObject != null) {
				target = bodyObject;

				if (bodyObject.activeSelf == false) {
					bodyObject.SetActive(true);
				}
			}
		}
		
		if (animationType != AnimationType.None) {
			MoveIn(target);
		}
	}
	
	/// <summary>
	/// Reapplies the depth after the entry, then removes the finished tween so repeated opens do
	/// not pile up tween components on the target.
	/// </summary>
	protected virtual void OnMoveInFinish(UITweener tweener) {
		localz = zIndex;
		Destroy(tweener);
	}
	
	#region 动画
	/// <summary>
	/// Mirrors MoveIn with from and to swapped and a curve whose end tangent is steep. Each case
	/// subscribes exactly one tween to OnMoveOutFinish, so Closed runs once per exit. Note that
	/// RightLeft leaves toward -iScreenWidth, while BothSide returns to +iScreenWidth.
	/// </summary>
	public virtual void MoveOut(GameObject target) {
		switch (animationType) {
		case AnimationType.TopBottom:
			TweenPosition tweenPositionTop2Bottom = target.AddComponent<TweenPosition>();
			tweenPositionTop2Bottom.animationCurve = new AnimationCurve(new Keyframe(0, 0, -1.1f, -1.1f), new Keyframe(1, 1, 2.33f, 2.33f));
			tweenPositionTop2Bottom.to = new Vector3(0f, iScreenHeight, target.transform.localPosition.z);
			tweenPositionTop2Bottom.from = new Vector3(0f, 0, target.transform.localPosition.z);
			tweenPositionTop2Bottom.duration = 0.4f;
			tweenPositionTop2Bottom.onFinished += OnMoveOutFinish;

			break;

		case AnimationType.RightLeft:
			TweenPosition tweenPositionRight2Left = target.AddComponent<TweenPosition>();
			tweenPositionRight2Left.animationCurve = new AnimationCurve(new Keyframe(0, 0, -1.1f, -1.1f), new Keyframe(1, 1, 2.33f, 2.33f));
			tweenPositionRight2Left.to = new Vector3(-iScreenWidth, 0f, target.transform.localPosition.z);
			tweenPositionRight2Left.from = new Vector3(0f, 0, target.transform.localPosition.z);
			tweenPositionRight2Left.duration = 0.4f;
			tweenPositionRight2Left.onFinished += OnMoveOutFinish;

			break;

		case AnimationType.Pop:
			TweenScale tweenScalePop = target.AddComponent<TweenScale>();
			tweenScalePop.animationCurve = new AnimationCurve(new Keyframe(0, 0, -1.1f, -1.1f), new Keyframe(1, 1, 2.33f, 2.33f));
			tweenScalePop.to = Vector3.one * 0.01f;
			tweenScalePop.from = Vector3.one;
			tweenScalePop.duration = 0.3f;
			tweenScalePop.onFinished += OnMoveOutFinish;

			break;

		case AnimationType.FadeIn:
			TweenPosition tFadeIn = target.AddComponent<TweenPosition>();
			tFadeIn.to = new Vector3(-50, 50, zIndex);
			tFadeIn.from = new Vector3(0, 0, zIndex);
			tFadeIn.duration = 0.2f;
			tFadeIn.onFinished += OnMoveOutFinish;

			TweenAlpha tlAlpha = target.AddComponent<TweenAlpha>();
			tlAlpha.to = 0;
			tlAlpha.from = 1;
			// Here the fade lasts 0.2 s, the same as the position tween, so it ends together with
			// the tween that triggers Closed.
			tlAlpha.duration = 0.2f;
			tlAlpha.onFinished += OnTweenerEnd;
			
			UIPanel seesion = null;
			
			Transform v = target.transform.FindChild("Body/Content");
			if (v != null) {
				seesion = v.GetComponent<UIPanel>();
			}
			
			if (seesion != null) {
				TweenAlpha t2Alpha = seesion.gameObject.AddComponent<TweenAlpha>();
				t2Alpha.from = 1;
				t2Alpha.to = 0;
				t2Alpha.duration = 0.2f;
				t2Alpha.onFinished += OnTweenerEnd;
			}

			break;

		case AnimationType.LeftTopPop:
			TweenPosition lt = target.AddComponent<TweenPosition>();
			lt.to = new Vector3(-iScreenWidth / 2 + 75, iScreenHeight / 2 - 75, zIndex);
			lt.from = new Vector3(0, 0, target.transform.localPosition.z);
			lt.duration = 0.2f;
			lt.onFinished += OnMoveOutFinish;

			TweenScale tScale = target.AddComponent<TweenScale>();
			tScale.to = Vector3.one * 0.1f;
			tScale.from = Vector3.one;
			tScale.duration = 0.2f;
			tScale.onFinished += OnTweenerEnd;

			break;

		case AnimationType.BothSide:
			if (titleObject != null) {
				GameObject title1 = titleObject.transform.FindChild("Left/Title").gameObject;
				TweenPosition tLeft = title1.AddComponent<TweenPosition>();
				tLeft.to = new Vector3(347, -36, 0) - new Vector3(600, 0, 0);
				tLeft.from = new Vector3(347, -36, 0);
				tLeft.duration = 0.2f;
				tLeft.onFinished = OnTweenerEnd;

				GameObject title2 = titleObject.transform.FindChild("Right/Info").gameObject;
				TweenPosition tRight = title2.AddComponent<TweenPosition>();
				tRight.to = new Vector3(-226, -39, 0) + new Vector3(600, 0, 0);
				tRight.from = new Vector3(-226, -39, 0);
				tRight.duration = 0.2f;
				tRight.onFinished = OnTweenerEnd;
			}

			TweenPosition t3Position = target.AddComponent<TweenPosition>();
			t3Position.to = new Vector3(iScreenWidth, -35, target.transform.localPosition.z);
			t3Position.from = new Vector3(0, -35, target.transform.localPosition.z);
			t3Position.duration = 0.2f;
			t3Position.onFinished += OnMoveOutFinish;

			break;
		}
	}
	#endregion

	/// <summary>
	/// Picks the same target as MoveIn() but does not change bodyObject's active state. With None,
	/// no tween is added, so neither OnMoveOutFinish nor Closed is reached through this path.
	/// </summary>
	public virtual void MoveOut() {
		GameObject target = gameObject;
		if (animationType != AnimationType.FadeIn && bodyObject != null) {
			target = bodyObject;
		}
		
		if (animationType != AnimationType.None) {
			MoveOut(target);
		}
	}

	/// <summary>
	/// For containers that close through MoveOut, this is the only place Closed is called.
	/// UIDemonstrate instead calls Closed directly from OnCloseTap and so skips the exit tween.
	/// </summary>
	protected virtual void OnMoveOutFinish(UITweener tweener) {
		Destroy(tweener);
		Closed(); // 应该避免重写Open/Close方法
	}
	#endregion

	#region overit ui events
	/// <summary>
	/// Wired to closeObject in Init. Subclasses override it to run callbacks or to bypass the
	/// animation.
	/// </summary>
	public virtual void OnCloseTap() {
		MoveOut();
	}
	#endregion

	#region Open/Close MenuElement
	/// <summary>
	/// Loads the cover prefab only if none exists yet, parents it at local z 5 under this object,
	/// and attaches a CoverView set to coverAlpha.
	/// </summary>
	private void CreateCover() {
		if (coverObject == null) {
			coverObject = ResourceLoader.Instance.Get("UI/UIBackCover");
			coverObject.name = "Cover";
			coverObject.transform.parent = transform;
			coverObject.transform.localPosition = new Vector3(0, 0, 5);
		}
		
		CoverView coverView = coverObject.AddComponent<CoverView>();
		coverView.SetAlpha(coverAlpha);
		
		// Toggling the active state fires OnDisable and then OnEnable again on the cover's
		// components, after CoverView has received its alpha.
		coverObject.SetActive(false);
		coverObject.SetActive(true);
	}

	/// <summary>
	/// Plays no animation; the subclasses shown call this first and then call MoveIn themselves. A
	/// non-null titleObject is expected to carry a UITitle.
	/// </summary>
	public virtual void Open() {
		base.Open();

		if (titleObject != null) {
			UITitle title = titleObject.GetComponent<UITitle>();
			title.Open();
		}
		
		localz = zIndex;
	}

	public override void Closed() {
		base.Closed();
	}
	#endregion

	#region Control Children
	/// <summary>
	/// The shorter overloads default to a coin-type title with the close button shown, background
	/// type 1 and the left section visible.
	/// </summary>
	protected UITitle AddTitle(string titleName) {
		return AddTitle(titleName, UITitle.TitleType.Coin);
	}
	
	protected UITitle AddTitle(string titleName, UITitle.TitleType type) {
		return AddTitle(titleName, type, false);
	}
	
	protected UITitle AddTitle(string titleName, UITitle.TitleType type, bool hideCloseBtn) {
		return AddTitle(titleName, type, hideCloseBtn, 1, false);
	}

	/// <summary>
	/// The title bar and its label text are created only on the first call; later calls update only
	/// the type, the options and the visibility of the left section. If closeObject is unassigned,
	/// the title's close button is adopted, so call this before base.Init for that button to get
	/// wired.
	/// </summary>
	protected UITitle AddTitle(string titleName, UITitle.TitleType type, bool hideCloseBtn, int titleBGType, bool hideLeftTitle = false) {
		if (titleObject == null) {
			titleObject = CreateGameObject("UI/UITitle");
			titleObject.transform.parent = transform;
			titleObject.transform.localScale = Vector3.one;
			
			SetLocalZ(titleObject, 0);
			titleObject.transform.FindChild("Left/Title/Label").GetComponent<UILabel>().text = titleName;

			if (closeObject == null) {
				closeObject = titleObject.transform.FindChild("Left/Title/Close").gameObject;
			}
		}
		
		titleObject.transform.FindChild("Left").gameObject.SetActive(!hideLeftTitle);

		title = titleObject.GetComponent<UITitle>();
		title.type = type;
		title.hideBack = hideCloseBtn;
		title.titleBGType = titleBGType;
		title.UpdateData();
		
		return title;
	}
	
	/// <summary>
	/// AddBackground and AddBackground2 stretch their prefab to 1600x768 at z 0. AddBackground3
	/// keeps its prefab's scale and sits at z 2.
	/// </summary>
	protected void AddBackground() {
		GameObject bgObject = CreateGameObject("UI/UIBackground");
		bgObject.name = "Background";
		bgObject.transform.parent = transform;
		bgObject.transform.localPosition = Vector3.zero;
		bgObject.transform.localScale = new Vector3(1600, 768, 1);
	}

	protected void AddBackground2() {
		GameObject bgObject = CreateGameObject("UI/UIBackground2");
		bgObject.name = "Background";
		bgObject.transform.parent = transform;
		bgObject.transform.localPosition = Vector3.zero;
		bgObject.transform.localScale = new Vector3(1600, 768, 1);
	}

	protected void AddBackground3() {
		GameObject bgObject = CreateGameObject("UI/UIBackground3");
		bgObject.name = "Background";
		bgObject.transform.parent = transform;
		bgObject.transform.localPosition = new Vector3(0, 0, 2);
	}
	#endregion
	
	#region Create SubList
	/// <summary>
	/// Places a tip under parent at the given local position with unit scale and pushes content
	/// into its UITip.
	/// </summary>
	protected void AddTip(string content, GameObject parent, Vector3 position) {
		GameObject normal = CreateGameObject("UI/UITip");
		normal.transform.parent = parent.transform;
		normal.transform.localPosition = position;
		normal.transform.localScale = Vector3.one;
		
		UITip tip = normal.GetComponent<UITip>();
		tip.tipStr = content;
		tip.UpdateData();
	}
	#endregion
}
