/*
 * Implementers validate themselves and return their findings as a KGFMessageList.
 */
using UnityEngine;

	public interface KGFIValidator {
		KGFMessageList Validate();
	}
