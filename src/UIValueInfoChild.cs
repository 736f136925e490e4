/// <summary>
/// One row of the stats breakdown: callers fill title, info, ap and hp, then UpdateData copies them
/// into the four labels.
/// </summary>
public class UIValueInfoChild : UIElement {
    public UILabel titleLab;
    public UILabel infoLab;
    public UILabel apLab;
    public UILabel hpLab;

    public string title;
    public string info;
    public int ap;
    public int hp;

    private void Awake() {
        Init();
    }

    public override void UpdateData() {
        base.UpdateData();
        titleLab.text = title;
        infoLab.text = info;
        apLab.text = ap.ToString();
        hpLab.text = hp.ToString();
    }
}
