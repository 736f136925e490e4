using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ninja's dart: a copy of the thrower's weapon flies out flyingDistance, may stay there
/// spinning for dartStayTime (hitting what is inside every STAY_HIT_INTERVAL), then flies back to
/// the weapon it came from. Hits are reported to onHitTarget; the thrower itself only on the way
/// back. Reaching the weapon again calls onDartOver.
/// </summary>
public class Dart : MotionBoxBase
{
	public delegate void OnHitTargetDelegate(GameObject target, Vector3 pos);
	public OnHitTargetDelegate onHitTarget;

	public delegate void OnDartOverDelegate();
	public OnDartOverDelegate onDartOver;

	private const float GAINT_SCALE = 1.4f;
	private const float STAY_HIT_INTERVAL = 0.2f;
	private const float SPIN_SPEED = 20f;

	public float flyingDistance;
	public float dartStayTime;

	/// <summary>
	/// The weapon the dart is thrown from: it is shown on the dart and is where the dart returns.
	/// </summary>
	public Object weaponSource;

	private bool _isStay = false;
	public bool isStay
	{
		get { return _isStay; }
	}

	private bool _isBack = false;
	public bool isBack
	{
		get { return _isBack; }
	}

	public bool isGaint
	{
		set
		{
			if(value)
			{
				transform.localScale *= GAINT_SCALE;
			}
		}
	}

	private float speed;
	private Vector3 startPos;
	private GameObject bodyObject;
	private List<GameObject> insideList = new List<GameObject>();

	void Awake()
	{
		if(collider == null)
		{
			gameObject.AddComponent<BoxCollider>();
		}
		collider.isTrigger = true;
	}

	/// <summary>
	/// Throws the dart in dir (1 right, -1 left), power units a frame (at 60 fps).
	/// </summary>
	public void StartMove(float power, int dir)
	{
		speed = power;
		startPos = transform.position;

		GameObject source = weaponSource as GameObject;
		if(source != null)
		{
			bodyObject = Instantiate(source) as GameObject;
			bodyObject.SetActive(true);
			bodyObject.transform.parent = transform;
			bodyObject.transform.localPosition = Vector3.zero;
		}

		StartMove(new Vector3(power * dir, 0, 0));
	}

	/// <summary>
	/// Stops the dart and removes it.
	/// </summary>
	public override void StopMove()
	{
		base.StopMove();
		CancelInvoke();
		StopAllCoroutines();
		Destroy(gameObject);
	}

	protected override void OnMovingUpdate()
	{
		base.OnMovingUpdate();

		if(bodyObject != null)
		{
			bodyObject.transform.Rotate(new Vector3(0, 0, -SPIN_SPEED * Time.deltaTime * 60f));
		}

		if(_isBack)
		{
			GameObject source = weaponSource as GameObject;
			if(source == null)
			{
				OnBackOver();
				return;
			}
			Vector3 d = source.transform.position - transform.position;
			d.z = 0;
			if(d.magnitude <= speed * Time.deltaTime * 60f)
			{
				OnBackOver();
				return;
			}
			moveInc = d.normalized * speed;
		}
		else if(!_isStay)
		{
			Vector3 d = transform.position - startPos;
			if(Mathf.Abs(d.x) >= flyingDistance)
			{
				moveInc = Vector3.zero;
				if(dartStayTime > 0)
				{
					_isStay = true;
					InvokeRepeating("OnStayHit", STAY_HIT_INTERVAL, STAY_HIT_INTERVAL);
					Invoke("StartBack", dartStayTime);
				}
				else
				{
					StartBack();
				}
			}
		}
	}

	private void OnStayHit()
	{
		for(int i = 0; i < insideList.Count; i++)
		{
			GameObject target = insideList[i];
			if(target != null && target.tag != "hero" && onHitTarget != null)
			{
				onHitTarget(target, transform.position);
			}
		}
	}

	private void StartBack()
	{
		CancelInvoke("OnStayHit");
		_isStay = false;
		_isBack = true;
	}

	private void OnBackOver()
	{
		if(onDartOver != null)
		{
			onDartOver();
		}
		if(isMoving)
		{
			StopMove();
		}
	}

	void OnTriggerEnter(Collider other)
	{
		GameObject target = other.gameObject;
		if(!insideList.Contains(target))
		{
			insideList.Add(target);
		}

		if(target.tag == "hero" && !_isBack)
		{
			return;
		}
		if(isMoving && onHitTarget != null)
		{
			onHitTarget(target, transform.position);
		}
	}

	void OnTriggerExit(Collider other)
	{
		insideList.Remove(other.gameObject);
	}
}
