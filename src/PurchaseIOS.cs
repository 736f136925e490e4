/*
 * Subclass of Purchase that adds no members, so every hook keeps the base class's empty behavior.
 */
using UnityEngine;

public class PurchaseIOS : Purchase {
}
