/// <summary>
/// A UI element carrying only a public integer atlasId, with no behavior of its own.
/// </summary>
public class UIWeaponDrag : UIElement {
    public int atlasId;
}
