/*
 * Base behaviour for UI windows. Init sets the depth, can put a dimming cover behind the window,
 * wires the close button to OnCloseTap and adds a UIPanel. MoveIn and MoveOut attach tween
 * components for one of three styles. The parameterless overloads animate bodyObject when it is
 * set, except for FadeIn, which always moves the whole window. Finished position and scale tweens
 * remove themselves, and Update keeps the local z on zIndex.
 */
using UnityEngine;

public class UIBase : UIElement {
    /// <summary>
    /// TopBottom slides the window in from a screen height above, Pop grows it from 1% scale, and
    /// FadeIn slides it in from an offset while raising alpha.
    /// </summary>
    public enum AnimationType
    {
        TopBottom = 0,
        Pop,
        FadeIn,
    }
    /// <summary>
    /// Depth applied by Init and reasserted every Update. The tweens also use it as their z.
    /// </summary>
    public float zIndex;
    public bool coverLayer = true;
    /// <summary>
    /// Passed to the cover's CoverView, and used only when coverLayer is true at Init.
    /// </summary>
    public float coverAlpha = 0.5f;

    public GameObject bodyObject;
    public GameObject closeObject;
    public UILabel titleLab;

    public AnimationType animationType;

    public override void Init ()
    {
        base.Init ();
        z = zIndex;
        if (coverLayer)
        {
            CreateCover();
        }
        if (closeObject != null)
        {
            // Tapping closeObject sends OnCloseTap, which does nothing unless a subclass overrides
            // it.
            AddButtonMessage(closeObject,"OnCloseTap");
        }
        this.gameObject.AddComponent<UIPanel>();
    }
    protected virtual void Update()
    {
        // Resets localz whenever it drifts from zIndex, so the window returns to its depth on the
        // next frame.
        if(localz != zIndex)
        {
            localz = zIndex;
        }
    }
    public virtual void MoveIn(GameObject target)
    {
        switch (animationType)
        {
            case AnimationType.TopBottom:
            TweenPosition tpIn = target.AddComponent<TweenPosition>();
            tpIn.animationCurve = new AnimationCurve(new Keyframe(0f,0f,0.098f,0.098f), new Keyframe(1f,1f,-0.886f,-0.886f));
            // Starts Screen.height units above the rest position, e.g. 1080 up on a
            // 1080-pixel-high screen, and ends at the origin at depth zIndex.
            tpIn.from = new Vector3(0f,Screen.height,zIndex);
            tpIn.to = new Vector3(0f,0f,zIndex);
            tpIn.duration = 0.4f;
            tpIn.onFinished += OnMonveInFilish;
            break;
            case AnimationType.Pop:
            TweenScale tsIn = target.AddComponent<TweenScale>();
            tsIn.animationCurve = new AnimationCurve(new Keyframe(0f,0f,0.098f,0.098f), new Keyframe(1f,1f,-0.886f,-0.886f));
            // Grows from 1% to full size in 0.3 s, on the same ease curve as the slide.
            tsIn.from = Vector3.one * 0.01f;
            tsIn.to = Vector3.one;
            tsIn.duration = 0.3f;
            tsIn.onFinished += OnMonveInFilish;
            break;
            case AnimationType.FadeIn:
            TweenPosition tpFadeIn = target.AddComponent<TweenPosition>();
            // No custom curve here: the window slides from 50 left and 200 up to the origin in 0.2
            // s, while its alpha rises over 0.4 s.
            tpFadeIn.from = new Vector3(-50,200,zIndex);
            tpFadeIn.to = new Vector3(0,0,zIndex);
            tpFadeIn.duration = 0.2f;
            tpFadeIn.onFinished+=OnMonveInFilish;

            TweenAlpha taFadeIn = target.AddComponent<TweenAlpha>();
            taFadeIn.from = 0;
            taFadeIn.to = 1;
            taFadeIn.duration = 0.4f;
            // Alpha tweens finish through OnTweenerEnd rather than OnMonveInFilish, so this class
            // does not destroy them.
            taFadeIn.onFinished+=OnTweenerEnd;
            UIPanel panel = null;
            // When a Body/Content child carries a UIPanel, that panel fades in too, over the same
            // 0.4 s.
            Transform content = target.transform.FindChild("Body/Content");
            if(content != null)
            {
                panel = content.GetComponent<UIPanel>();
            }
            
            if(panel != null)
            {
                TweenAlpha ta = panel.gameObject.AddComponent<TweenAlpha>();
                ta.from = 0;
                ta.to = 1;
                ta.duration = 0.4f;
                ta.onFinished+=OnTweenerEnd;
            }
            break;
        }
    }
    public virtual void MoveIn()
    {
        GameObject target = this.gameObject;
        // FadeIn always animates the window itself. The other types prefer bodyObject when one is
        // assigned.
        if (animationType != AnimationType.FadeIn)
        {
            if (bodyObject != null)
            {
                target = bodyObject;
            }
        }
        MoveIn(target);
    }
    protected virtual void OnMonveInFilish(UITweener tweener)
    {
        // Removes only the finished tween component, and the target keeps its final position or
        // scale.
        Destroy(tweener);
    }
    public virtual void MoveOut (GameObject target)
    {
        switch (animationType)
        {
            case AnimationType.TopBottom:
            TweenPosition tpOut = target.AddComponent<TweenPosition>();
            // Reverse of MoveIn: from and to are swapped, and the ease curve uses tangents -1.1
            // and 2.33.
            tpOut.animationCurve = new AnimationCurve(new Keyframe(0f,0f,-1.1f,-1.1f), new Keyframe(1f,1f,2.33f,2.33f));
            tpOut.to = new Vector3(0f,Screen.height,zIndex);
            tpOut.from = new Vector3(0f,0f,zIndex);
            tpOut.duration = 0.4f;
            tpOut.onFinished += OnMoveOutFinish;
            break;
            case AnimationType.Pop:
            TweenScale tsOut = target.AddComponent<TweenScale>();
            tsOut.animationCurve = new AnimationCurve(new Keyframe(0f,0f,-1.1f,-1.1f), new Keyframe(1f,1f,2.33f,2.33f));
            tsOut.to = Vector3.one * 0.01f;
            tsOut.from = Vector3.one;
            tsOut.duration = 0.3f;
            tsOut.onFinished += OnMoveOutFinish;
            break;
            case AnimationType.FadeIn:
            TweenPosition tpFadeOut = target.AddComponent<TweenPosition>();
            tpFadeOut.to = new Vector3(-50,200,zIndex);
            // The fade-out starts from the target's current z but ends at zIndex. The alpha falls
            // in 0.2 s instead of 0.4 s.
            tpFadeOut.from = new Vector3(0,0,target.transform.localPosition.z);
            tpFadeOut.duration = 0.2f;
            tpFadeOut.onFinished+=OnMoveOutFinish;
            
            TweenAlpha taFadeOut = target.AddComponent<TweenAlpha>();
            taFadeOut.to = 0;
            taFadeOut.from = 1;
            taFadeOut.duration = 0.2f;
            taFadeOut.onFinished+=OnTweenerEnd;
            UIPanel panel1 = null;
            Transform content1 = target.transform.FindChild("Body/Content");
            if(content1 != null)
            {
                panel1 = content1.GetComponent<UIPanel>();
            }
            if(panel1 != null)
            {
                TweenAlpha ta1 = panel1.gameObject.AddComponent<TweenAlpha>();
                ta1.from = 1;
                ta1.to = 0;
                ta1.duration = 0.2f;
                ta1.onFinished+=OnTweenerEnd;
            }
            break;
        }
    }
    public virtual void MoveOut ()
    {
        GameObject target = this.gameObject;
        if (animationType != AnimationType.FadeIn)
        {
            if (bodyObject != null)
            {
                target = bodyObject;
            }
        }
        
        MoveOut(target);
    }

    protected virtual void OnMoveOutFinish (UITweener tweener)
    {
        // Only the tween is destroyed, and the window object itself stays.
        Destroy (tweener);
    }
    /// <summary>
    /// Empty hook bound to closeObject in Init. A subclass must override it for the button to do
    /// anything.
    /// </summary>
    public virtual void OnCloseTap()
    {
    }
    void CreateCover()
    {
        // The cover sits at local z 5 under the window, scaled 2048 in x and y, and takes the
        // window's layer so it is drawn with the window.
        GameObject cover = ResourceLoader.Instance.Get ("UI/UIBackCover");
        cover.name = "Cover";
        cover.transform.parent = transform;
        cover.transform.localPosition = new Vector3 (0f, 0f, 5f);
        cover.transform.localScale = new Vector3 (2048f, 2048f, 0f);
        cover.layer = gameObject.layer;
        CoverView coverView = cover.AddComponent<CoverView> ();
        coverView.SetAlpha (coverAlpha);
    }

    protected void InitCashBar ()
    {
        // Parents a new UI/UICashBar object under this window at unit scale, keeping its local
        // position.
        GameObject cashBar = CreateGameObject ("UI/UICashBar");
        cashBar.transform.parent = gameObject.transform;
        cashBar.transform.localScale = Vector3.one;
    }
}
