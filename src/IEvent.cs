/*
 * An event exposes a string name and an untyped info object.
 */
using UnityEngine;

public interface IEvent {
	string GetEventName();
	object GetEventInfo ();
}
