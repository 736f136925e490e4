/*
 * Model contract with an initialise step plus pause and play controls.
 */
using UnityEngine;

public interface IModel {
	void Init();
	void Pause();
	void Play();
}
