/*
 * Implementers expose their tags as a string array.
 */
using UnityEngine;

	public interface KGFITaggable {
		string[] GetTags();
	}
