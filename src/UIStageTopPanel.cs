/*
 * On Start, loads "UI/UIRank" through ResourceLoader and parents it here at unit scale, slightly
 * below the origin.
 */
using UnityEngine;

public class UIStageTopPanel : UBehaviour 
{
    private void Start()
    {
        GameObject UIRank = ResourceLoader.Instance.Get("UI/UIRank");
        UIRank.transform.parent = this.transform;
        UIRank.transform.localScale = new Vector3(1, 1, 1);
        UIRank.transform.localPosition = new Vector3(0, -0.93f, 0);
    }

    private void Update()
    {

    }
}
