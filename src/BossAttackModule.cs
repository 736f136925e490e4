/*
 * Cycles boss attacks through an action id list and passes each id to OnAttackAction for
 * subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

// Boss攻击模块, 按行动列表依次进行攻击
public class BossAttackModule : MonsterAttackModule
{
    // 当前行动序号
    protected int actionIndex;
    // 行动ID列表
    protected List<int> actionIdList;

    // 开始攻击
    protected virtual void StartAttack()
    {
        // Wraps past the end, so [1, 3] yields 1, 3, 1, 3; an empty list makes the lookup throw.
        if (actionIndex > actionIdList.Count - 1)
        {
            actionIndex = 0;
        }

        int actionId = actionIdList[actionIndex];
        OnAttackAction(actionId);
        actionIndex++;
    }

    // 执行对应的攻击行动
    protected virtual void OnAttackAction(int actionId)
    {
    }
}
