/*
 * Shows a sprite hint that pops in and floats away. ShowHint activates the object and starts a
 * chain of iTween callbacks: the sprite scales from 0.01 up to 1.4, back down to 1, then rises
 * while fading out. A positive duration schedules Dispose to hide and destroy the object. Init
 * must run before Parent or SetPos, since both use TF.
 */
using UnityEngine;

public class ExcellentHint : MonoBehaviour
{
	private const int INSTANCE_DEPTH = -15;	
	public tk2dSprite sprite;	
	public Transform TF;

	public Transform Parent { get { return TF.parent; } set { TF.parent = value; TF.localPosition = Vector3.zero; } }
	public bool Active { get { return gameObject.activeSelf; } set { gameObject.SetActive( value ); } }	

	public void Init()
	{
		TF = transform;
	}
	
	/// <summary>
	/// A duration of zero or less leaves the hint shown until HideHint or Dispose is called.
	/// </summary>
	public void ShowHint( float duration = 2 ) 
	{
        Active = true;
        StartScale();
        if ( duration > 0 )
        {
            Invoke( "Dispose", duration );
        }
	}
	
	public void HideHint()
	{
        Active = false;
        iTween.Stop( sprite.gameObject );
	}
	
	public void Dispose()
	{
		HideHint();
		Destroy( gameObject );
	}
	
	public void SetPos( Vector3 pos )
	{
		TF.localPosition = new Vector3( pos.x, pos.y, INSTANCE_DEPTH );
	}

	/// <summary>
	/// Stops tweens on both objects, because the fade ValueTo runs on this object while the scaling
	/// runs on the sprite.
	/// </summary>
	public void Reset() 
	{
        iTween.Stop( sprite.gameObject );
        iTween.Stop( gameObject );
        sprite.color = new Color( 1, 1, 1, 1 );
        sprite.transform.localPosition = new Vector3( 0, 0, INSTANCE_DEPTH );
		sprite.transform.localScale = Vector3.one;
	}

    private void StartScale()
    {
        sprite.color = new Color( 1, 1, 1, 1 );
        sprite.transform.localScale = Vector3.one * 0.01f;

        iTween.ScaleTo( sprite.gameObject,
        iTween.Hash(
                "scale", Vector3.one * 1.4f,
                "time", 0.4f,
                "onCompleteTarget", gameObject,
                "onComplete", "Rescale" ) );
    }

    /// <summary>
    /// Runs by name as the onComplete callback of the first scale, then ends by calling StartRasing
    /// by name.
    /// </summary>
    private void Rescale()
    {
        iTween.ScaleTo( sprite.gameObject,
        iTween.Hash(
                "scale", Vector3.one,
                "time", 0.15f,
                "onCompleteTarget", gameObject,
                "onComplete", "StartRasing",
                "easetype", iTween.EaseType.linear
        ) );
    }

    private void StartRasing()
    {
        iTween.ValueTo( gameObject,
                iTween.Hash(
                        "delay", 0.1f,
                        "from", (float)0,
                        "to", (float)1,
                        "time", 0.3f,
                        "onupdate", "OnRasing" ) );
    }

    /// <summary>
    /// Over 0.3 seconds, value goes from 0 to 1. At 0.5 the sprite sits 0.5 units up with alpha
    /// 0.5.
    /// </summary>
    private void OnRasing( float value )
    {
        var posX = value * 1;
        var alpha = 1 - value;
        sprite.transform.localPosition = new Vector3( 0, posX, INSTANCE_DEPTH );
        sprite.color = new Color( 1, 1, 1, alpha );
    }
}
