/*
 * Panel that offers to refill energy with premium tickets. It shows the cost, the balance and a
 * message filled in from the label's original template. On OK it sends a buy request, opens the
 * shop when tickets are short, or alerts that energy is already full. The buy callback restores
 * the OK button and then closes the panel, opens the shop, or reports a server error.
 */
using UnityEngine;

public class UIEnergyView : UIContainer
{
    public GameObject okObject;
    public UILabel infoLab;
    public UILabel costLab;
    public UILabel balanceLab;

    private string infoStr;

    public int cost;
	
	private void Awake() 
    {
        Init();
	}

    public override void Init()
    {
        base.Init();
        cost = GameConfigDataVO.RecoveryEnergyTicket;
        // The label's authored text is kept as a template, so UpdateData can fill its placeholders
        // again on each open.
        infoStr = infoLab.text;
        AddButtonMessage(okObject, "OnOKTap");
    }

    public override void Open()
    {
        base.Open();
        UpdateData();
        MoveIn();
    }

    public override void UpdateData()
    {
        base.UpdateData();
        costLab.text = cost.ToString();
        balanceLab.text = Global.UserData.premium_ticket.ToString();
        // With max_energy 50 and energy 40, %num% becomes 10 and %time% becomes 20; %count% and
        // %ticket% both come from the ticket cost.
        infoLab.text = infoStr.Replace("%count%", cost.ToString())
                             .Replace("%time%", (2 * (Global.UserData.max_energy - Global.UserData.energy)).ToString())
                             .Replace("%num%", (Global.UserData.max_energy - Global.UserData.energy).ToString())
                             .Replace("%ticket%", GameConfigDataVO.RecoveryEnergyTicket.ToString());
    }

    public override void Closed()
    {
        base.Closed();
        GUIController.Instance.OnEnergyClose();
    }

    private void OnOKTap()
    {
        if (Global.UserData.energy < Global.UserData.max_energy)
        {
            // The button is disabled before the request and enabled again in the callback; on the
            // shop path it stays enabled, and the balance is shown anew when the shop closes.
            if (Global.UserData.premium_ticket >= GameConfigDataVO.RecoveryEnergyTicket)
            {
                RemoveButtonMessage(okObject);
                GameAPI.BuyEnergy(OnEnergyFill_CallBack);
                GUIController.Instance.OnLoadingOpen();
            }
            else
            {
                GUIController.Instance.OnShopOpen(OnShopClose);
            }
        }
        else
        {
            Alert(L("alertEnergyFull"));
        }
    }

    private void OnEnergyFill_CallBack(APIInfo info)
    {
        AddButtonMessage(okObject, "OnOKTap");
        GUIController.Instance.OnLoadingClose();

        if (info.code == 0)
        {
            Alert(L("alertEnergyBuySuccess"));
            MoveOut();
        }
        else if (info.code == 1106)
        {
            // For code 1106 the shop is opened instead of an error alert, and the panel stays
            // open.
            GUIController.Instance.OnShopOpen(OnShopClose);

        }
        else
        {
            Alert(AlertType.ServerError, info);
        }
    }

    private void OnShopClose(object obj)
    {
        UpdateData();
    }
}
