/*
 * Chest monsters do not die. The chest hides its state UI, forces the turn state to Standby and
 * the act state to Idle, disables its colliders and plays the Open clip. OnActionEnd is invoked
 * once the clip length has passed.
 */
using UnityEngine;

/// <summary>
/// 箱子死亡动作
/// </summary>
public class MonsterDM_Chest : MonsterDeathModule
{
    public const int DROP_COIN_NUM = 8;

    private void InitModule()
    {
        ShowBoxOpen();
    }

    private void ShowBoxOpen()
    {
        model.HideStateUI();
        Debug.Log(">>>>>>> Show Treasure Box OPen ");
        model.turnFSM.CurrentState = UnitTurnFSM.States.Standby;
        model.SetState(MonsterActFSM.States.Idle);
        model.DisableAllColliders();

        model.z++; //重绘 , 遮挡物品

        float time = model.PlayAnimation("Open");
        Invoke("OnActionEnd", time);
    }

    public override void StartAction(UnitDeathModuleBase.OnDeathActionOverDelegate callback)
    {
        base.StartAction(callback);
        InitModule();
    }
}
