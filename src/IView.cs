/*
 * View contract: show, and hide with a flag that also destroys the view.
 */
using UnityEngine;

public interface IView {
	void Show();
	void Hide(bool destroy);
}
