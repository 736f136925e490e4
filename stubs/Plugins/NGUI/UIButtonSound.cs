// Stands in for NGUI 2.x UIButtonSound: plays its clip when its object is clicked. The scripts
// only find it and remove it (src/UIElement.cs). Written from the callers in src/.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
    public AudioClip audioClip;
    public float volume = 1f;

    void OnClick()
    {
        if (enabled && audioClip != null)
        {
            AudioSource source = gameObject.GetComponent<AudioSource>();
            if (source == null)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            source.clip = audioClip;
            source.volume = volume;
            source.Play();
        }
    }
}
