/*
 * Tags a scene object with a Type; Start and Update are empty.
 */
using UnityEngine;

public class StartPoint : MonoBehaviour {

	public Type type;
	
	public enum Type
	{
		Hero = 0,
		BindL,
		BindR,
	}

    private void Start()
    {
    }

    private void Update()
    {
    }
}
