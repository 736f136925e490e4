using UnityEngine;

/// <summary>
/// Put by AudioController on each sound object: plays the object's AudioSource after delayTime
/// and, when destroyAt is above 0, removes the object that many seconds after it was made.
/// </summary>
public class SoundView : MonoBehaviour
{
    public float delayTime;
    public float destroyAt;

    void Start()
    {
        Invoke("Play", delayTime);
        if (destroyAt > 0)
        {
            Destroy(gameObject, destroyAt);
        }
    }

    public void RePlay()
    {
        CancelInvoke("Play");
        Invoke("Play", delayTime);
    }

    void Play()
    {
        GetComponent<AudioSource>().Play();
    }
}
