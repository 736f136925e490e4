using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws a launched hero's flight trail: while the hero flies it drops a point every POINT_GAP of
/// distance under this object. Trails stay until CleanTrack.
/// </summary>
public class FlyingTracker : MonoBehaviour
{
	public const string POINT_PATH = "Prefab/BattleAssets/TrackPoint";

	private const float POINT_GAP = 0.5f;
	private const int POINT_MAX = 200;

	private Object pointSource;
	private List<GameObject> pointList = new List<GameObject>();
	private Hero target;
	private Vector3 lastPos;

	public void Init()
	{
		pointSource = Resources.Load(POINT_PATH);
	}

	public void StartTracking(GameObject hero)
	{
		StopCoroutine("OnTracking");
		target = hero.GetComponent<Hero>();
		lastPos = hero.transform.position;
		AddPoint(lastPos);
		StartCoroutine("OnTracking");
	}

	public void CleanTrack()
	{
		StopCoroutine("OnTracking");
		target = null;
		foreach(GameObject p in pointList)
		{
			if(p != null)
			{
				Destroy(p);
			}
		}
		pointList.Clear();
	}

	private IEnumerator OnTracking()
	{
		// Hero.GetLaunchForce has put the hero in Fly before tracking starts.
		while(target != null && target.actFSM.currentState == HeroActFSM.States.Fly && pointList.Count < POINT_MAX)
		{
			Vector3 pos = target.transform.position;
			if(Vector3.Distance(pos, lastPos) >= POINT_GAP)
			{
				AddPoint(pos);
				lastPos = pos;
			}
			yield return null;
		}
	}

	private void AddPoint(Vector3 pos)
	{
		GameObject p = (pointSource != null) ? Instantiate(pointSource) as GameObject : new GameObject();
		p.name = "Point_" + pointList.Count;
		p.transform.parent = transform;
		p.transform.position = pos;
		pointList.Add(p);
	}
}
