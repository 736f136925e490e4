using UnityEngine;

/// <summary>
/// Added by UFactory.BindItemAtlas to an item sprite whose weapon atlas is not loaded yet: asks
/// Bundle2DController for the atlas bundle and binds the sprite once that bundle has loaded.
/// </summary>
public class UIItemAutoLoad : UBehaviour
{
    public UISprite sprite;
    public ItemVO vo;

    private string bundleName;

    public override void Init()
    {
        base.Init();
        bundleName = "bundle_ui_weapon_" + vo.AtlasId;
        AddListener("update_ui_item", OnBundleLoaded);
        Bundle2DController.Instance.Add(bundleName);
    }

    void OnBundleLoaded(object obj)
    {
        if ((string)obj == bundleName && UFactory.BindItemAtlas(sprite, vo))
        {
            Destroy(this);
        }
    }
}
