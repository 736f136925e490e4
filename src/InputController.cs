using UnityEngine;

/// <summary>
/// 输入控制器
/// </summary>

public class InputController : UBehaviour
{
	/// <summary>
	/// 获取世界坐标. 
	/// </summary>
	/// <returns>The world position.</returns>
	/// <param name="screenPos">Screen position.</param>
	public static Vector3 GetWorldPos (Vector2 screenPos)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		// Distance along the ray to the plane z = 0; a ray parallel to that plane divides by zero.
		float z = -ray.origin.z / ray.direction.z;
		return ray.GetPoint(z);
	}

	/// <summary>
	/// 获取世界坐标.
	/// </summary>
	/// <returns>The world position.</returns>
	/// <param name="screenPos">Screen position.</param>
	/// <param name="z">Depth.</param>.
	public static Vector3 GetWorldPos (Vector2 screenPos,float z)
	{
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		float d = -ray.origin.z / ray.direction.z;
		Vector3 point = ray.GetPoint(d);
		return new Vector3(point.x,point.y,z);
	}

	/// <summary>
	/// 获取选中目标对象.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="screenPos">Screen position.</param>
	public static GameObject PickObject(Vector2 screenPos)
	{
		return PickObject(screenPos,CameraType.Game);
	}
	/// <summary>
	/// 获取选中目标对象.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="screenPos">Screen position.</param>
	/// <param name="type">Type.</param>
	public static GameObject PickObject(Vector2 screenPos,CameraType type)
	{
		Ray ray;
		ray = new Ray();
		switch(type){
			case CameraType.Game:
				ray = Global.GameCamera.ScreenPointToRay(screenPos);
			break;
			case CameraType.Area:
				ray = Global.AreaCamera.ScreenPointToRay(screenPos);
			break;
			case CameraType.UI:
				ray = Global.GUICamera.ScreenPointToRay(screenPos);
			break;
		}
		RaycastHit hit;
		if(Physics.Raycast(ray,out hit))
		{
			return hit.collider.gameObject;
		}
		return null;
	}
	
	/// <summary>
	/// 相机类型。
	/// </summary>
	public enum CameraType{
		Game,
		Area,
		UI
	}
		
}
