// Stands in for NGUI 2.x UIAtlas: the component on an atlas prefab that UISprite.atlas points at.
// The scripts only fetch it and hand it to sprites; no sprite data is read. Written from the
// callers in src/.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
