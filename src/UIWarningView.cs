/*
 * Timed warning overlay: Open starts a pulsing center sprite, shows and slides a set of line
 * objects chosen by type, plays the warning sound and schedules Closed after 2.8 seconds. The fade
 * and move coroutines loop without end and stop when Closed destroys the GameObject.
 */
using System.Collections;
using System.Collections.Generic;

public class UIWarningView : UIContainer {
    public enum Type {
        BOSS,
        RNBOSS,
    }

    public UISprite centerSprite;

    public UnityEngine.GameObject line1Object;
    public UnityEngine.GameObject line2Object;
    public UnityEngine.GameObject line3Object;
    public UnityEngine.GameObject line4Object;
    public UnityEngine.GameObject line5Object;
    public UnityEngine.GameObject line6Object;

    public Type type;

    private void Awake() {
        Init();
    }

    public override void Init() {
        base.Init();
    }

    public override void Open() {
        base.Open();
        StartCoroutine( FadeTo() );

        switch (this.type) {
        case Type.BOSS:
            this.line1Object.SetActive( true );
            this.line2Object.SetActive( true );

            this.line3Object.SetActive( false );
            this.line4Object.SetActive( false );
            this.line5Object.SetActive( false );
            this.line6Object.SetActive( false );
            line1Object.SetActive( true );
            StartCoroutine( Move( this.line1Object , new UnityEngine.Vector3(164f, 0, 0) ) );
            StartCoroutine( Move( this.line2Object , new UnityEngine.Vector3( -164f , 0 , 0 ) ) );
            break;
        case Type.RNBOSS:
            this.line1Object.SetActive( false );
            this.line2Object.SetActive( false );

            this.line3Object.SetActive( true );
            this.line4Object.SetActive( true );
            this.line5Object.SetActive( true );
            this.line6Object.SetActive( true );

            // Angles are degrees converted to radians; line3's z angle sets every x offset and
            // each line's own angle sets its y. E.g. at z 30°, x = 164 / 0.5 = 328 and y = 164 /
            // 0.866 ≈ 189.
            StartCoroutine( Move( this.line3Object , new UnityEngine.Vector3( 164f / UnityEngine.Mathf.Sin( this.line3Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI) , 164f / UnityEngine.Mathf.Cos( line3Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI ) , 0 ) ) );
            // Negating the angle flips the sine, so line4's x offset has the opposite sign of
            // line3's.
            StartCoroutine( Move( this.line4Object , new UnityEngine.Vector3( 164f / UnityEngine.Mathf.Sin( -this.line3Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI ) , 164f / UnityEngine.Mathf.Cos( line4Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI ) , 0 ) ) );
            StartCoroutine( Move( this.line5Object , new UnityEngine.Vector3( 164f / UnityEngine.Mathf.Sin( this.line3Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI ) , -164f / UnityEngine.Mathf.Cos( line5Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI ) , 0 ) ) );
            StartCoroutine( Move( this.line6Object , new UnityEngine.Vector3( -164f / UnityEngine.Mathf.Sin( this.line3Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI )  , -164f / UnityEngine.Mathf.Cos( line6Object.transform.localRotation.eulerAngles.z / 180f * UnityEngine.Mathf.PI ) , 0 ) ) );
            break;
        }

        AudioController.Instance.AddSound( "Battle/03 Warning loop" , true , 0f , 2.8f  );

        // Changing this delay changes how long the looping animations run.
        Invoke( "Closed" , 2.8f );
    }

    public override void Closed() {
        base.Closed();
        UnityEngine.GameObject.Destroy( this.gameObject );
    }

    private IEnumerator FadeTo() {
        centerSprite.color = new UnityEngine.Color( 1 , 1 , 1 , 1 );

        // Alpha drops by 0.1 every 0.1 s from 1 until it is no longer above 0.5, about five steps,
        // then FadeBack takes over.
        while ( centerSprite.color.a > 0.5f ) {
            centerSprite.color = new UnityEngine.Color( 1 , 1 , 1 , centerSprite.color.a - 0.1f );
            yield return new UnityEngine.WaitForSeconds( 0.1f );
        }

        // FadeTo and FadeBack start each other, giving an endless pulse of roughly one second.
        StartCoroutine( FadeBack() );
    }

    private IEnumerator FadeBack() {
        centerSprite.color = new UnityEngine.Color( 1 , 1 , 1 , 0.5f );

        while ( centerSprite.color.a < 1.0f ) {
            centerSprite.color = new UnityEngine.Color( 1 , 1 , 1 , centerSprite.color.a + 0.1f );
            yield return new UnityEngine.WaitForSeconds( 0.1f );
        }

        StartCoroutine( FadeTo() );
    }

    private IEnumerator Move( UnityEngine.GameObject target , UnityEngine.Vector3 position ) {
        // Captured once so each cycle returns to the same start.
        UnityEngine.Vector3 initPosition = target.transform.localPosition;

        while ( true ) {
            // Each loop tweens to start plus offset over 1 s, waits that second, then snaps back,
            // so the line repeats a one-way slide.
            TweenPosition.Begin( target , 1.0f , initPosition + position );
            yield return new UnityEngine.WaitForSeconds( 1.0f );
            target.transform.localPosition = initPosition;
        }
    }
}
