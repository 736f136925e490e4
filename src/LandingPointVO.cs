using UnityEngine;

/// <summary>
/// 踏上地面的檢查值物件
/// </summary>
public class LandingPointVO {
	/// <summary>
	/// 接觸點資訊
	/// </summary>
	public RaycastHit hitInfo;
	/// <summary>
	/// 碰撞點
	/// </summary>
	public Vector3 point;
	/// <summary>
	/// 碰撞面法線
	/// </summary>
	public Vector3 normal;
	/// <summary>
	/// 地板名稱
	/// </summary>
	public string tag;
	/// <summary>
	/// 碰撞到的物件
	/// </summary>
	public GameObject targetObject;

	/// <summary>
	/// 物件名稱
	/// </summary>
	public string targetName;

	public LandingPointVO (RaycastHit hit) {
		// A hit at exactly the origin leaves every field default, tag included, so GetLandPos
		// matches no branch for it.
		if(hit.point != Vector3.zero){
			hitInfo = hit;
			point = hitInfo.point;
			normal = hitInfo.normal;
			
			targetObject = hitInfo.transform.gameObject;
			targetName = targetObject.name;
			tag = targetObject.tag;
		}
	}

	/// <summary>
	/// Keeps point and normal; only the object reference and names are cleared.
	/// </summary>
	public void Dispose(){
		targetObject = null;
		targetName = string.Empty;
		tag = string.Empty;
	}
}
