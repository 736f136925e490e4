// Stands in for NGUI 2.x UIButtonSound, which plays a clip when its object is clicked. The scripts
// only find it and remove it (src/UIElement.cs), and nothing is heard here.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
}
