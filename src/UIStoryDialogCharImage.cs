/*
 * Controls one dialog character sprite: shows or hides it, tweens its position, and dims or
 * restores its color.
 */
using UnityEngine;

public class UIStoryDialogCharImage : MonoBehaviour
{
	public UISprite sprite;

	public bool Active{
		get{ return gameObject.activeSelf; }
		set{ gameObject.SetActive(value); }
	}

	void Start ()
	{
	
	}

	public void MoveTo (Vector3 toPos, float moveTime)
	{
		TweenPosition.Begin(gameObject, moveTime, toPos);
	}

	public void SetColorGray(){
		this.sprite.color = new Color (0.3f, 0.3f, 0.3f);
	}
	public void SetColorInit(){
		this.sprite.color = new Color (1.0f, 1.0f, 1.0f);
	}

	/// <summary>
	/// Restores color before hiding, so a grayed image reappears at full brightness.
	/// </summary>
	public void Reset(){
		this.SetColorInit ();
		this.Active = false;
	}
}
