// Stands in for NGUI 2.x UIGrid: lays its children out in cells of cellWidth x cellHeight, along x
// (Horizontal) or down y (Vertical), starting a new line after maxPerLine children (0: one line),
// sorted by name when sorted is set, skipping inactive children when hideInactive is set. It lays
// out at Start and whenever repositionNow is set. Written from the callers in src/.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow = false;
    public bool sorted = false;
    public bool hideInactive = true;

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
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform child = transform.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf)
            {
                list.Add(child);
            }
        }
        if (sorted)
        {
            list.Sort(delegate(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); });
        }
        int x = 0;
        int y = 0;
        foreach (Transform child in list)
        {
            float z = child.localPosition.z;
            if (arrangement == Arrangement.Horizontal)
            {
                child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            }
            else
            {
                child.localPosition = new Vector3(cellWidth * y, -cellHeight * x, z);
            }
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
