// Stands in for NGUI 2.x UIFont: the component on a font prefab that UILabel.font points at. The
// scripts only compare its name and swap it (src/UIElement.cs). Written from the callers in src/.
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
