/*
 * Destroys its GameObject once the attached particle system is no longer playing, checked every
 * frame.
 */
using UnityEngine;

public class CFX_Autodestruct : MonoBehaviour {
    private ParticleSystem ps;

    void Awake() {
        ps = GetComponent<ParticleSystem>();
    }

    void Update() {
        if (!ps.isPlaying) Destroy(gameObject);
    }
}
