/*
 * Turns off emission on every particle system in this object and its children during Awake, then
 * one frame later turns emission back on and restarts each system with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {
    ParticleSystem[] systems;

    void Awake() {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach (var ps in systems) {
            ps.enableEmission = false;
        }
        StartCoroutine("WaitFrame");
    }

    IEnumerator WaitFrame() {
        yield return null;
        foreach (var ps in systems) {
            ps.enableEmission = true;
            ps.Play(true);
        }
    }
}
