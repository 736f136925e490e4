/*
 * Listener contract: handle a given IEvent and return a bool.
 */
using UnityEngine;

public interface IEventListener {
	bool HandleEvent(IEvent evt);
}
