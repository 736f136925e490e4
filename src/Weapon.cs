/*
 * Shows or hides child objects named "W" plus an id; for example, id 7 finds child "W7". The
 * weaponId property only wraps wid.
 */
using UnityEngine;

public class Weapon : UBehaviour
{
	int wid;

	public int weaponName;

	public string type;

	public Weapon ()
	{
	
	}
	
	public int weaponId { 
		get {
			return wid;
		}
		
		set {
			wid = value;
		}
	}
	
	void HideAllTransform ()
	{
		foreach (Transform tf in gameObject.transform) {
			tf.gameObject.SetActive (false);		
		}
	}
	
	public void SetWeaponById (int id, bool enabled)
	{
		string weaponName = "W" + id.ToString ();
		
		// Transform.Find looks up a child by name or path below this transform.
		Transform tf = transform.Find (weaponName);
		
		if (tf != null) {
			tf.gameObject.SetActive (enabled);
		} else {
			Debug.Log ("Can't Find Weapon: " + weaponName);
		}
	}
}
