// Stands in for NGUI 2.x UIGrid: lays its active children out in one row of cells 200 wide (NGUI's
// default cell; no grid here is given another). It lays out at Start and whenever repositionNow is
// set. Written from the callers in src/.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public bool repositionNow = false;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        int x = 0;
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                child.localPosition = new Vector3(200f * x++, 0f, child.localPosition.z);
            }
        }
    }
}
