/*
 * Base scene with game, background and UI containers; InitScene does nothing here and RemoveScene
 * destroys the scene object.
 */
using UnityEngine;

public class Scene : UBehaviour
{	
	public GameObject gameContainer;
	
	public GameObject backgroundContainer;

	public GameObject uiContainer;

	public virtual void InitScene()
	{
	
	}

	public virtual void RemoveScene()
	{
		Destroy(gameObject);
	}
}
