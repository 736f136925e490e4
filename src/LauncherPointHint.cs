/*
 * Pointer sprite whose angle, scale and alpha setters write straight to its transform and sprite
 * color. StartFlashEffect begins an endless fade loop: SetFlashEffect runs one iTween fade and
 * names itself as the completion callback. It flips flashEffectFlag each time, so the fades
 * alternate between in and out. StopEffect ends the loop by stopping the tweens on this object.
 */
using UnityEngine;

public class LauncherPointHint : MonoBehaviour
{
    public tk2dSprite sprite;

    private Transform tf;
    public Transform TF
    {
        get
        {
            if (tf == null)
            {
                tf = gameObject.transform;
            }

            return tf;
        }
    }

    private bool active = false;
    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            gameObject.SetActive(active);
        }
    }

    private float alpha = 0f;
    public float Alpha
    {
        get
        {
            return alpha;
        }
        set
        {
            // Keeps the sprite's RGB and replaces only alpha.
            alpha = value;
            Color c = new Color(sprite.color.r, sprite.color.g, sprite.color.b, alpha);
            sprite.color = c;
        }
    }

    private float angle = 0;
    public float Angle
    {
        get
        {
            return angle;
        }
        set
        {
            angle = value;
            TF.localRotation = Quaternion.Euler(0, 0, angle);
        }
    }


    // 현재 scale
    private float scale = 1;
    public float Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
            TF.localScale = new Vector3(scale, scale, 1);
        }
    }

    /// <summary>
    /// 1 means the next fade is in and -1 means it is out; the value is 0 until a flash starts.
    /// </summary>
    private int flashEffectFlag = 0;
    private float flashEffectTime = 0f;
    private float setAlphaTo = 0.5f;


    public void Init()
    {
        Active = false;
        tf = gameObject.transform;
    }

    /// <summary>
    /// Example with maxAlpha 0.5: wait 1.4 s and fade 0 to 0.5 over 0.5 s, then wait 0.6 s and fade
    /// 0.5 to 0 over 1 s, and repeat.
    /// </summary>
    public void StartFlashEffect(float time = 1.5f, float maxAlpha = 0.5f)
    {
        alpha = 0;
        flashEffectFlag = 1;
        setAlphaTo = maxAlpha;
        flashEffectTime = time;
        SetFlashEffect();
    }

    public void StopEffect()
    {
        iTween.Stop(gameObject);
    }

    // 알파 관련 효과

    private void StartFadeEffect(float fromValue, float toValue, float time, string callback, float delayTime = 0)
    {
        // Alpha is set at once, so the sprite shows the start value during the delay.
        Alpha = fromValue;
        // Without onCompleteTarget, iTween calls the callback on the tweened object, which here is
        // this one.
        iTween.ValueTo(gameObject, iTween.Hash("delay", delayTime, "from", fromValue, "to", toValue, "time", time, "easeType", iTween.EaseType.linear, "onupdate", "OnUpdateAlpha", "onComplete", callback));
    }

    private void OnUpdateAlpha(float value)
    {
        Alpha = value;
    }


    // 플래쉬
    private void SetFlashEffect()
    {
        float fromValue = 0;
        float toValue = setAlphaTo;
        float delayTime = 1.4f;
        float effectTime = 0.5f;
        if (flashEffectFlag == -1)
        {
            fromValue = setAlphaTo;
            toValue = 0f;
            delayTime = 0.6f;
            effectTime = 1f;
        }

        StartFadeEffect(fromValue, toValue, effectTime, "SetFlashEffect", delayTime);

        flashEffectFlag *= -1;
    }
}
