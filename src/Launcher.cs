using UnityEngine;

/// <summary>
/// The slingshot at the hero's start spot. A drag that begins on it (the touch manager decides)
/// pulls it: the pull, measured on the screen from where the finger went down, gives the launch
/// angle (opposite the pull) and a scale from 0 to 1 reported to onScale. Letting go launches with
/// onLaunch(angle, force), or cancels (onCanceled) when the pull is too short. In a tutorial launch
/// the angle and force are fixed.
/// </summary>
public class Launcher : UBehaviour
{
	public enum State
	{
		Idle,
		Draging,
		Launched,
		Canceled
	}

	public delegate void OnScaleHandler(float scale);
	public delegate void OnLaunchHandler(float angle, Vector3 force);
	public delegate void OnCanceledHandler();
	public delegate void OnTutorialTouchedHandler();
	public delegate void OnTutorialLaunchedHandler();
	public delegate void OnTutorialCanceledHandler();

	public OnScaleHandler onScale;
	public OnLaunchHandler onLaunch;
	public OnCanceledHandler onCanceled;

	/// <summary>
	/// The longest pull, as a share of the screen height; a pull under MIN_SCALE of it cancels.
	/// </summary>
	public const float PULL_MAX_RATE = 0.25f;
	public const float MIN_SCALE = 0.2f;

	/// <summary>
	/// The touch area's radius in world units per unit of camera size.
	/// </summary>
	public const float HIT_AREA_RATE = 0.3f;

	public State state = State.Idle;

	// Tuning (the stage editor's launcher panel edits these): the force at full pull, an offset
	// added to the launch angle, the largest force on each axis, and a rate for each axis.
	public float powerValue = 95f;
	public float deltaAngle = 5f;
	public float powerXMax = 95f;
	public float powerYMax = 95f;
	public float pxRate = 1f;
	public float pyRate = 1f;

	public LauncherPointHint pointHint;

	private float hitRadius = 1.5f;
	private Vector2 touchStartPos;
	private float angle;
	private float scale;

	private bool isTutorial = false;
	private float tutorialAngle;
	private Vector3 tutorialForce;
	private OnTutorialTouchedHandler onTutorialTouched;
	private OnTutorialLaunchedHandler onTutorialLaunched;
	private OnTutorialCanceledHandler onTutorialCanceled;

	public override void Init()
	{
		state = State.Idle;
		if(pointHint != null)
		{
			pointHint.Init();
		}
	}

	public void BindTouchManager(BattleTouchManager tm)
	{
		tm.launcher = this;
	}

	/// <summary>
	/// Keeps the touch area the same size on the screen at any camera size.
	/// </summary>
	public void SetHitAreaSize(float cameraSize)
	{
		hitRadius = cameraSize * HIT_AREA_RATE;
	}

	public void ShowPointerHint(float angle, float scale)
	{
		if(pointHint != null)
		{
			pointHint.Active = true;
			pointHint.Angle = angle;
			pointHint.Scale = scale;
			pointHint.StartFlashEffect();
		}
	}

	public void HidePointHinter()
	{
		if(pointHint != null)
		{
			pointHint.StopEffect();
			pointHint.Active = false;
		}
	}

	/// <summary>
	/// Fixes the next launches to angle and force until StopTutorialLaunch, and reports the touch,
	/// the launch and the cancel to the tutorial.
	/// </summary>
	public void SetTutorialLaunch(float angle, Vector3 force, OnTutorialTouchedHandler touched, OnTutorialLaunchedHandler launched, OnTutorialCanceledHandler canceled)
	{
		isTutorial = true;
		tutorialAngle = angle;
		tutorialForce = force;
		onTutorialTouched = touched;
		onTutorialLaunched = launched;
		onTutorialCanceled = canceled;
	}

	public void StopTutorialLaunch()
	{
		isTutorial = false;
		onTutorialTouched = null;
		onTutorialLaunched = null;
		onTutorialCanceled = null;
	}

	#region touch, called by BattleTouchManager
	/// <summary>
	/// A new pull can start when the launcher is shown and neither pulled nor just launched.
	/// </summary>
	public bool IsTouchable(Vector3 worldPos)
	{
		if(!Active || state == State.Draging || state == State.Launched)
		{
			return false;
		}
		Vector3 d = worldPos - transform.position;
		return d.x * d.x + d.y * d.y <= hitRadius * hitRadius;
	}

	public void OnTouchBegin(Vector2 fingerPos)
	{
		state = State.Draging;
		touchStartPos = fingerPos;
		angle = 0;
		scale = 0;

		if(isTutorial && onTutorialTouched != null)
		{
			onTutorialTouched();
		}
	}

	public void OnTouchMove(Vector2 fingerPos)
	{
		if(state != State.Draging)
		{
			return;
		}

		Vector2 pull = touchStartPos - fingerPos;
		angle = Mathf.Atan2(pull.y, pull.x) * Mathf.Rad2Deg;
		scale = Mathf.Clamp01(pull.magnitude / (Screen.height * PULL_MAX_RATE));

		if(onScale != null)
		{
			onScale(scale);
		}
	}

	public void OnTouchEnd()
	{
		if(state != State.Draging)
		{
			return;
		}

		if(scale < MIN_SCALE)
		{
			state = State.Canceled;
			if(onCanceled != null)
			{
				onCanceled();
			}
			if(isTutorial && onTutorialCanceled != null)
			{
				onTutorialCanceled();
			}
			return;
		}

		state = State.Launched;
		float launchAngle = angle;
		Vector3 force = GetForce(angle, scale);
		if(isTutorial)
		{
			launchAngle = tutorialAngle;
			force = tutorialForce;
		}

		if(onLaunch != null)
		{
			onLaunch(launchAngle, force);
		}
		if(isTutorial && onTutorialLaunched != null)
		{
			onTutorialLaunched();
		}
	}

	/// <summary>
	/// A second finger during a pull: the pull is dropped without a launch; the touch manager
	/// reports the conflict.
	/// </summary>
	public void CancelByConflict()
	{
		state = State.Canceled;
	}
	#endregion

	private Vector3 GetForce(float angle, float scale)
	{
		float power = scale * powerValue;
		float ag = (angle + deltaAngle) * Mathf.Deg2Rad;
		float fx = Mathf.Clamp(Mathf.Cos(ag) * power * pxRate, -powerXMax, powerXMax);
		float fy = Mathf.Clamp(Mathf.Sin(ag) * power * pyRate, -powerYMax, powerYMax);
		return new Vector3(fx, fy, 0);
	}
}
