// Stands in for NGUI 2.x UIButton. In NGUI it tints the button's widget on hover and press; nothing
// is drawn here, so it is a plain component the scripts switch on and off (enabled). Written from
// the callers in src/.
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
