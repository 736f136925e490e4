/*
 * Wraps a GameObject's active flag and transform, caching the transform; reparenting snaps the
 * object to its parent's origin at a fixed depth.
 */
using UnityEngine;

public class HeroTombStone : MonoBehaviour
{
	private static int INSTANCE_DEPTH = 1;

	public bool Active
	{
		get
		{
			return base.gameObject.activeSelf;
		}
		set
		{
			base.gameObject.SetActive(value);
		}
	}

	public Transform TF
	{
		get
		{
			if (this.tf == null)
			{
				this.tf = base.gameObject.transform;
			}
			return this.tf;
		}
	}

	public Transform Parent
	{
		get
		{
			return this.TF.parent;
		}
		set
		{
			this.TF.parent = value;
			this.SetLocalPos(Vector3.zero);
		}
	}

	private Transform tf;

	private void Start()
	{
	}

	public void SetLocalPos(Vector3 pos)
	{
		// The z of pos is ignored, so (3, 4, 9) becomes (3, 4, 1).
		this.TF.transform.localPosition = new Vector3(pos.x, pos.y, (float)HeroTombStone.INSTANCE_DEPTH);
	}
}
