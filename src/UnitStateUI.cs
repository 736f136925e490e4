/*
 * Drives a unit's floating HP bar, title and boss or rare tag. The Show overloads set stayTime
 * before Show(bool) starts an optional auto-hide timer, which Hide cancels.
 */
using UnityEngine;
using Kingdom;

public class UnitStateUI : UBehaviour
{
    public GameObject hpBar;
    public tk2dTextMesh titleLabel;
    public tk2dTextMesh bossTag;
    public tk2dTextMesh rareTag;
    public float hpPercent;
    public bool isBossMonster;
    public bool isRareMonster;
    public float defaultStayTime = 3;
    public float stayTime = 3.0f;

    void Start()
    {

    }

    public void Show() {
        stayTime = defaultStayTime;
        Show(true);
    }

    public void Show(float time) {
        stayTime = time;
        Show(true);
    }

    public void Show(bool isAutoHide) {
        Active = true;

        // Show only turns tags on and never off, and a unit flagged both ways gets only the boss
        // tag.
        if (isBossMonster)
            bossTag.gameObject.SetActive(isBossMonster);
        else if (isRareMonster)
            rareTag.gameObject.SetActive(isRareMonster);

        if (isAutoHide) {
            // Drops any pending Hide, so the timer restarts from the new stayTime.
            CancelInvoke();
            Invoke("Hide", stayTime);
        }
    }

    public void Hide()
    {
        CancelInvoke();
        Active = false;
    }

    public void SetHP(float percent)
    {
        // A NaN input passes through Mathf.Max and Mathf.Min unchanged, so the next check catches
        // it.
        hpPercent = Mathf.Min(1, Mathf.Max(0, percent));

        if (float.IsNaN(hpPercent) || float.IsInfinity(hpPercent))
            hpPercent = 0;

        // The x scale is the fraction itself, so 0.25 gives a quarter-width bar.
        hpBar.transform.localScale = new Vector3(hpPercent, 1, 1);
    }

    public void SetTitleText(string text)
    {
        titleLabel.text = text;
        titleLabel.Commit();
    }

    public void SetTitleColor(Color tcolor)
    {

        titleLabel.color = tcolor;
        titleLabel.Commit();
    }

}
