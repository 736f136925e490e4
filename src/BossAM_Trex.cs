/*
 * Runs the dinosaur boss attacks, picked in turn from the action list: a tail spin, a head dash
 * and a roar, each with its own hit box and effect. Every attack plays its animation and opens its
 * box and effect after a fixed delay through OnHitboxActived. They stay open until AttackEnd,
 * which closes the box and reports the action finished half a second after the animation's length.
 */
using UnityEngine;

// 迅猛龙技能
public class BossAM_Trex : BossAttackModule
{
    // 目前的攻击碰撞盒
    TriggerBox attackBox;
    // 所有的碰撞盒列表
    TriggerBox HBTail;
    TriggerBox HBHead;
    TriggerBox HBRoar;

    // 攻击行动采用时间
    float actTime;
    // 激活碰撞盒时间
    float hbActiveTime;

    MonsterSkillEffect attackEffect1;
    MonsterSkillEffect attackEffect2;
    MonsterSkillEffect attackEffect3;
    MonsterSkillEffect curAttackEffect;

    #region override 

    protected override void InitModule()
    {
        attackRate = 1f;
        attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

        actionIndex = 0;
        actionIdList = model.specSetting.BossActionIdList;

        HBTail = (model.specSetting.GetColliderByName("HBTail")).GetComponent<TriggerBox>();
        HBHead = (model.specSetting.GetColliderByName("HBHead")).GetComponent<TriggerBox>();
        HBRoar = (model.specSetting.GetColliderByName("HBRoar")).GetComponent<TriggerBox>();

        // Boxes start inactive; during attacks, SetHitBox switches their GameObjects instead.
        HBTail.Active = false;
        HBHead.Active = false;
        HBRoar.Active = false;

        attackEffect1 = (model.specSetting.GetPartByName("AttackEffect1")).GetComponent<MonsterSkillEffect>();
        attackEffect2 = (model.specSetting.GetPartByName("AttackEffect2")).GetComponent<MonsterSkillEffect>();
        attackEffect3 = (model.specSetting.GetPartByName("AttackEffect3")).GetComponent<MonsterSkillEffect>();

        attackEffect1.Active = false;
        attackEffect2.Active = false;
        attackEffect3.Active = false;
    }

    // 开始进行动作
    public override void StartAction()
    {
        base.StartAction();
        StartAttack();
    }

    public override void StopAction()
    {
        base.StopAction();
    }

    protected override void OnAttackAction(int actionId)
    {
        // Ids other than 1 to 3 start no attack.
        switch (actionId)
        {
            case 1:
                StartTailAttack();
                PlaySFX("Monster/A1 Dinosaur Spin");
                break;
            case 2:
                StartDashAttack();
                PlaySFX("Monster/A1 Dinosaur jump");
                break;
            case 3:
                StartRoarAttack();
                PlaySFX("Monster/A1 Dinosaur Roar");
                break;
        }
    }

    #endregion

    void StartTailAttack()
    {
        attackBox = HBTail;
        curAttackEffect = attackEffect1;

        // With a 1.5 s animation the tail box is live from 0.4 s until AttackEnd at 2 s.
        actTime = model.PlayAnimation("Attack1");
        hbActiveTime = 0.4f;

        Invoke("OnHitboxActived", hbActiveTime);
        Invoke("AttackEnd", actTime + 0.5f);
    }

    void StartDashAttack()
    {
        attackBox = HBHead;
        curAttackEffect = attackEffect2;

        actTime = model.PlayAnimation("Attack2");
        // The dash box opens later, at 0.67 s, and closes like the others at actTime + 0.5 s.
        hbActiveTime = 0.67f;

        Invoke("OnHitboxActived", hbActiveTime);
        Invoke("AttackEnd", actTime + 0.5f);
    }

    void StartRoarAttack()
    {
        attackBox = HBRoar;
        curAttackEffect = attackEffect3;

        actTime = model.PlayAnimation("Attack3");
        hbActiveTime = 0.4f;

        Invoke("OnHitboxActived", hbActiveTime);
        Invoke("AttackEnd", actTime + 0.5f);
    }

    // 设置碰撞盒启用状态
    void SetHitBox(bool isActive)
    {
        if (isActive)
        {
            // The GameObject is turned on before the handler is attached; both steps are reversed
            // on close.
            attackBox.gameObject.SetActive(true);
            attackBox.onHitTarget = new TriggerBox.OnHitTargetDelegate(OnHitTarget);
        }
        else
        {
            attackBox.gameObject.SetActive(false);
            attackBox.onHitTarget = null;
        }
    }

    // 碰撞盒激活
    void OnHitboxActived()
    {
        SetHitBox(true);

        curAttackEffect.Active = true;
        curAttackEffect.StartEffect();
    }

    // 攻击结束
    void AttackEnd()
    {
        SetHitBox(false);

        if (onActionEnd != null) {
            onActionEnd.Invoke();
        }
    }

    // 碰撞回调
    void OnHitTarget(GameObject target, GameObject box)
    {
        // Only heroes take damage: full attack damage, hit from the box position.
        switch (target.tag)
        {
            case "hero":
                model.OnHitHero(attackPoint, target, box.transform.position);
                break;
        }
    }
}
