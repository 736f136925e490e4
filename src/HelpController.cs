/*
 * Keeps tutorial tip ids in a queue on the Main object. AddNewTips stores an id, and GetNewTips
 * hands each stored id back once, returning 0 when none is waiting.
 */
using UnityEngine;
using System.Collections;

public class HelpController : UBehaviour
{
	public GameObject newAchObject;
	public Queue tipsList;

	private static HelpController instance;

	public static HelpController Instance{
		get{
			if(instance == null){
				instance = GameObject.Find("Main").AddComponent<HelpController>();
				// The queue is also created here, so it is ready even before Awake runs.
				instance.tipsList = new Queue();
			}
			return instance;
		}
	}

	void Awake(){
		tipsList = new Queue();
	}
	/// <summary>
	/// 加入新手指引.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void AddNewTips(int id)
	{
		if(tipsList == null)
		{
			tipsList = new Queue();
		}
		tipsList = new Queue();	
		tipsList.Enqueue(id);
	}

	public int GetNewTips()
	{
		if(tipsList!=null && tipsList.Count>0)
		{
			return (int)tipsList.Dequeue();
		}
		return 0;
	}

}
