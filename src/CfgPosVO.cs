using UnityEngine;

/// <summary>
/// A position in a battle layout file (hero start, left and right camera bounds).
/// </summary>
public class CfgPosVO
{
    public double PosX;
    public double PosY;
    public double PosZ;

    public Vector3 GetPosition()
    {
        return new Vector3((float)PosX, (float)PosY, (float)PosZ);
    }

    public void SetPostion(Vector3 pos)
    {
        PosX = pos.x;
        PosY = pos.y;
        PosZ = pos.z;
    }
}
