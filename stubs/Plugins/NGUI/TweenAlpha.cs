// Stands in for NGUI 2.x TweenAlpha: tweens an alpha from `from` to `to` (see UITweener): that of
// the UIPanel on its object if there is one, else that of the widgets on its object and below.
// Written from the callers in src/ (src/UIBase.cs fades a panel and its nested content panel).
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    public float alpha
    {
        get
        {
            UIPanel panel = NGUIFind.On<UIPanel>(gameObject);
            if (panel != null)
            {
                return panel.alpha;
            }
            UIWidget[] widgets = gameObject.GetComponentsInChildren<UIWidget>();
            return widgets.Length > 0 ? widgets[0].alpha : 1f;
        }
        set
        {
            UIPanel panel = NGUIFind.On<UIPanel>(gameObject);
            if (panel != null)
            {
                panel.alpha = value;
                return;
            }
            foreach (UIWidget w in gameObject.GetComponentsInChildren<UIWidget>())
            {
                w.alpha = value;
            }
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        FinishAtOnce(comp);
        return comp;
    }
}
