using UnityEngine;
using System.Collections;

/// <summary>
/// A number floating up in the battle scene (hit, heal, coin): it rises and fades, then hands
/// itself to onActionEnd to go back to its pool.
/// </summary>
public class SceneText : MonoBehaviour
{
	public enum TextColor
	{
		Red,
		White
	}

	public delegate void OnActionEndDelegate(GameObject obj);
	public OnActionEndDelegate onActionEnd;

	private const float RISE_HEIGHT = 1f;
	private const float RISE_TIME = 0.8f;
	private const float FADE_TIME = 0.3f;

	public tk2dTextMesh textMesh;

	public string text
	{
		set
		{
			textMesh.text = value;
			textMesh.Commit();
		}
	}

	public Transform Parent
	{
		set { transform.parent = value; }
	}

	public void SetPosition(Vector3 pos)
	{
		transform.localPosition = pos;
	}

	public void SetColor(TextColor color)
	{
		Color c = (color == TextColor.Red) ? Color.red : Color.white;
		c.a = textMesh.color.a;
		textMesh.color = c;
		textMesh.Commit();
	}

	public void ResetTextAlpha()
	{
		SetAlpha(1f);
	}

	public void ShowAniamtion()
	{
		ShowAniamtion(0);
	}

	/// <summary>
	/// The text stays hidden for delay seconds, then rises and fades out.
	/// </summary>
	public void ShowAniamtion(float delay)
	{
		StopCoroutine("OnAnimation");
		StartCoroutine("OnAnimation", delay);
	}

	private IEnumerator OnAnimation(float delay)
	{
		if(delay > 0)
		{
			SetAlpha(0);
			yield return new WaitForSeconds(delay);
		}
		SetAlpha(1f);

		Vector3 from = transform.localPosition;
		float t = 0;
		while(t < RISE_TIME)
		{
			t += Time.deltaTime;
			transform.localPosition = from + new Vector3(0, RISE_HEIGHT * Mathf.Clamp01(t / RISE_TIME), 0);
			if(t > RISE_TIME - FADE_TIME)
			{
				SetAlpha(Mathf.Clamp01((RISE_TIME - t) / FADE_TIME));
			}
			yield return null;
		}

		if(onActionEnd != null)
		{
			onActionEnd(gameObject);
		}
	}

	private void SetAlpha(float alpha)
	{
		Color c = textMesh.color;
		textMesh.color = new Color(c.r, c.g, c.b, alpha);
		textMesh.Commit();
	}
}
