using UnityEngine;

/// <summary>
/// Plays its clip when the button is tapped; UIElement.AddButtonMessage puts it on every button in
/// place of NGUI's UIButtonSound, so the sound follows the game's sound-effect setting.
/// </summary>
public class UIButtonAudio : MonoBehaviour
{
    public AudioClip audioClip;

    void OnClick()
    {
        if (audioClip != null)
        {
            AudioController.Instance.AddSound(audioClip);
        }
    }
}
