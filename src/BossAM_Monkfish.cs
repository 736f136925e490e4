/*
 * Runs the monkfish boss attacks, chosen in turn from the action list: a jet that hits heroes
 * inside its box several times in quick succession, and a knock and a spinning dash that damage on
 * contact. Each attack stores its box, effect, animation length and box delay in fields. Invoke
 * calls by method name then carry the flow from opening the box to AttackEnd, which closes the box
 * and reports the action finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BossAM_Monkfish : BossAttackModule
{
    // 目前的攻击碰撞盒
    TriggerBox attackBox;
    // 所有的碰撞盒列表
    TriggerBox HBJet; //喷射
    TriggerBox HBKnock; //蹭
    TriggerBox HBDash; //滚

    // 攻击行动采用时间
    float actTime;
    // 激活碰撞盒时间
    float hbActiveTime;
    // 喷射次数
    int actNum;

    MonsterSkillEffect attackEffect1;
    MonsterSkillEffect attackEffect2;
    MonsterSkillEffect attackEffect3;
    MonsterSkillEffect curAttackEffect;

    // 喷射每Hit伤害
    int jetAP;

    #region override 

    protected override void InitModule()
    {
        attackRate = 1f;
        attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

        // Starts at the first action id; the base class cycles through the list from here.
        actionIndex = 0;
        actionIdList = model.specSetting.BossActionIdList;
        actNum = 4;

        // Each jet hit does 30% of attack damage rounded up, e.g. 25 gives 8.
        jetAP = Mathf.CeilToInt(attackPoint * 0.3f);
        Debug.Log("+++++++++++++ MonkFish Jet AP: " + jetAP);

        HBJet = (model.specSetting.GetColliderByName("HBJet")).GetComponent<TriggerBox>();
        HBKnock = (model.specSetting.GetColliderByName("HBKnock")).GetComponent<TriggerBox>();
        HBDash = (model.specSetting.GetColliderByName("HBDash")).GetComponent<TriggerBox>();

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

        // All three boxes are switched off at the start of each action, before the next attack
        // picks one.
        HBJet.gameObject.SetActive(false);
        HBKnock.gameObject.SetActive(false);
        HBDash.gameObject.SetActive(false);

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
                StartJetAttack();
                PlaySFX("Monster/A2 Monkfish Roar");
                break;
            case 2:
                StartKnockAttack();
                PlaySFX("Monster/A2 Monkfish Front");
                break;
            case 3:
                StartDashAttack();
                PlaySFX("Monster/A2 Monkfish spin");
                break;
        }
    }

    #endregion

    // 开始喷射攻击
    void StartJetAttack()
    {
        curAttackEffect = attackEffect1;
        attackBox = HBJet;

        actTime = model.PlayAnimation("Attack1");
        hbActiveTime = 0.85f;

        attackBox.SetDeactiveDelay(0.53f);

        // The jet box opens at 0.85 s through ShowJetAttackBox instead of OnHitboxActived, because
        // it damages by reading the box's target list rather than on contact.
        Invoke("ShowJetAttackBox", hbActiveTime);
    }

    // 开始碰撞攻击
    void StartKnockAttack()
    {
        curAttackEffect = attackEffect2;
        attackBox = HBKnock;

        actTime = model.PlayAnimation("Attack2");
        hbActiveTime = 1f;

        attackBox.SetDeactiveDelay(0.2f);
        // The knock box opens at 1 s, and AttackEnd follows actTime minus 1 s later, so the action
        // ends when the animation does.
        Invoke("OnHitboxActived", hbActiveTime);
    }

    // 滚滚攻击
    void StartDashAttack()
    {
        curAttackEffect = attackEffect3;
        attackBox = HBDash;

        actTime = model.PlayAnimation("Attack3");
        hbActiveTime = 0.3f;

        Invoke("OnHitboxActived", hbActiveTime);
    }

    // 设置碰撞盒启用状态
    void SetHitBox(bool isActive)
    {
        // Switches the box's GameObject, not its Active flag; attackBox must already be set by one
        // of the Start methods.
        if (isActive)
        {
            attackBox.onHitTarget = OnHitTarget;
            attackBox.gameObject.SetActive(true);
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
        curAttackEffect.Active = true;
        curAttackEffect.StartEffect();

        SetHitBox(true);
        Invoke("AttackEnd", actTime - hbActiveTime);
    }

    // 攻击结束
    void AttackEnd()
    {
        SetHitBox(false);

        if (onActionEnd != null) {
            onActionEnd.Invoke();
        }
    }

    // 显示激活喷射攻击碰撞盒
    void ShowJetAttackBox()
    {
        // No contact handler is attached here; damage comes only from the coroutine reading the
        // box's target list.
        attackBox.onHitTarget = null;
        attackBox.gameObject.SetActive(true);

        float attackTime = 0.553f;
        StartCoroutine("OnJetAttacking", attackTime);

        curAttackEffect.Active = true;
        curAttackEffect.StartEffect();
    }

    // 连续攻击碰撞盒内的角色
    IEnumerator OnJetAttacking(float totalTime)
    {
        // With actNum 4 and 0.553 s, heroes inside the box are hit every 0.138 s, four times in
        // all.
        float interval = totalTime / actNum;
        for (int i = 0; i < actNum; i++)
        {
            foreach (GameObject target in attackBox.hitTargetList)
            {
                if (target.tag == "hero")
                {
                    model.OnHitHero(jetAP, target, model.transform.position);
                }
            }
            yield return new WaitForSeconds(interval);
        }

        StopCoroutine("OnContinuousAttack");

        curAttackEffect.StopEffect();
        curAttackEffect.Active = false;

        // Remaining animation time after the jet, e.g. actTime 2 s leaves 2 − 0.85 − 0.553 = 0.597
        // s; a negative result ends the action at once.
        float time = actTime - hbActiveTime - totalTime;
        if (time < 0) time = 0;
        Invoke("AttackEnd", time);
    }

    // 碰撞回调
    void OnHitTarget(GameObject target, GameObject box)
    {
        // Contact hits damage heroes only, with full attack damage from the box position.
        switch (target.tag)
        {
            case "hero":
                model.OnHitHero(attackPoint, target, box.transform.position);
                break;
        }
    }
}
