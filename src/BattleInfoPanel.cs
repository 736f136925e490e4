/*
 * Shows one battle's info and resource id, lets the user type a replacement id, and on the edit
 * button passes the panel itself to OnEditBattle. InitBattleInfo fills the fields, and the
 * checkbox decides whether the typed id overrides resourceId.
 */
using System;
using UnityEngine;

public class BattleInfoPanel : GUIBasePanel {

    public UIInput inputCustomId;
    public UILabel labelInfo;
    public UILabel labelResId;
    public GameObject ButtonEdit;
    public UICheckbox useCustomIdCB;

    public int battleId;
    public int resourceId;
    public int customId;
    private bool isUseCustomID = false;

    public delegate void OnEditBattleDelegate(BattleInfoPanel panel);
    public OnEditBattleDelegate OnEditBattle;


    void Awake()
    {
        InitAssets();
    }

    private void InitAssets()
    {
        BindButtonEvent(ButtonEdit, "OnClickButton");
        inputCustomId.onSubmit = OnCustomIdSubmit;

        isUseCustomID = false;
        useCustomIdCB.startsChecked = false;
        useCustomIdCB.onStateChange = OnUseCustomIdCBChange;
    }


    void OnClickButton(GameObject btn)
    {
        if (btn == ButtonEdit)
        {
            // TryParse leaves customId at 0 when the text is not an integer, so with the checkbox
            // on, text such as "abc" sets resourceId to 0.
            Int32.TryParse(inputCustomId.text, out customId);
            if (isUseCustomID)
            {
                this.resourceId = customId;
            }

            if (OnEditBattle != null)
            {
                OnEditBattle(this);
            }
        }
    }

    void OnCustomIdSubmit(string value)
    {
        Int32.TryParse(value, out customId);
        // Writes the parsed value back, so "007" shows as "7" and non-numeric text shows as "0".
        inputCustomId.text = customId.ToString();
    }
    void OnUseCustomIdCBChange(bool state)
    {
        isUseCustomID = state;
    }

    public void InitBattleInfo(string Info, int BattleId, int ResourceId)
    {
        labelInfo.text = Info;
        battleId = BattleId;
        resourceId = ResourceId;
        customId = ResourceId;
        inputCustomId.text = customId.ToString();
        labelResId.text = "Res Id:\n" + resourceId;
    }
}
