using UnityEngine;

/// <summary>
/// The summon box on the summon screen: hidden until a summon starts, then shown with its
/// particles played.
/// </summary>
public class UISummonBoxEffect : MonoBehaviour
{
    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void StartEffect()
    {
        gameObject.SetActive(true);
        foreach (ParticleSystem particle in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            particle.Play(true);
        }
    }
}
