/*
 * Pulsing skill hint: ShowHint starts a loop in which the sprite grows to 1.2 after 0.8 s and
 * shrinks back, each tween naming the other as its callback. HideHint stops it, and Dispose also
 * destroys the object.
 */
using UnityEngine;

public class SkillHint : MonoBehaviour
{
    public tk2dSprite sprite;
    public Transform TF;

    public void Init()
    {
        TF = transform;
    }

    public void ShowHint()
    {
        StartScale();
        gameObject.SetActive(true);
    }

    public void HideHint()
    {
        iTween.Stop(sprite.gameObject);
        gameObject.SetActive(false);
    }

    public void Dispose()
    {
        HideHint();
        Destroy(gameObject);
    }

    // 커졌다 작아졌다 반복
    private void StartScale()
    {
        iTween.ScaleTo(sprite.gameObject, iTween.Hash("delay", 0.8f, "scale", new Vector3(1.2f, 1.2f, 1f), "time", 0.4f,
            "onCompleteTarget", gameObject, "onComplete", "ReScale"));
    }

    private void ReScale()
    {
        iTween.ScaleTo(sprite.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.4f,
            "onCompleteTarget", gameObject, "onComplete", "StartScale"));
    }

}
