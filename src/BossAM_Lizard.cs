/*
 * Runs one attack per action for the lizard boss, and picks that attack from the monster id rather
 * than from an action list: shock, spout, or a knock that alternates between diving underground
 * and bursting out. Each attack plays an animation and uses its returned length to schedule, by
 * method name through Invoke, when the shared hit box and effect turn on and off and when
 * AttackEnd reports the action finished. The attackBox and attackEffect fields hold the pair the
 * current attack picked, so the show and hide callbacks act on that attack's assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// 野人蜥蜴技能
public class BossAM_Lizard : BossAttackModule
{
    /// <summary>
    /// Hit box of the attack now running; it stays null until an attack picks one, which SetHitBox
    /// checks for.
    /// </summary>
    TriggerBox attackBox;

    MonsterSkillEffect attackEffect;

    // 受攻击的碰撞盒
    TriggerBox HBShock;
    TriggerBox HBSpout;
    TriggerBox HBKnock;

    MonsterSkillEffect attackEffect1;
    MonsterSkillEffect attackEffect2;
    MonsterSkillEffect attackEffect3;

    // 跳入地下前后的效果
    MonsterSkillEffect diveEffect;

    // 是否潜地
    public bool isUnderGroud;

    // 身体碰撞列表
    List<GameObject> bodyColliderList;

    /// <summary>
    /// Hit rounds for OnContinuousAttack; at 1, every target in the list is hit once and then the
    /// loop waits the full given time.
    /// </summary>
    int actNum = 1;

    #region override

    public override void StartAction()
    {
        base.StartAction();
        StartAttack();
    }

    public override void StopAction()
    {
        base.StopAction();
    }

    // 初始化模块
    protected override void InitModule()
    {
        attackRate = 1f;
        // Damage is the model's attack value rounded up, e.g. 12.2 gives 13.
        attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);

        isUnderGroud = false;

        HBShock = (model.specSetting.GetColliderByName("HB1")).GetComponent<TriggerBox>();
        HBSpout = (model.specSetting.GetColliderByName("HB2")).GetComponent<TriggerBox>();
        HBKnock = (model.specSetting.GetColliderByName("HB3")).GetComponent<TriggerBox>();

        HBShock.Active = false;
        HBSpout.Active = false;
        HBKnock.Active = false;

        attackEffect1 = (model.specSetting.GetPartByName("AttackEffect1")).GetComponent<MonsterSkillEffect>();
        attackEffect2 = (model.specSetting.GetPartByName("AttackEffect2")).GetComponent<MonsterSkillEffect>();
        attackEffect3 = (model.specSetting.GetPartByName("AttackEffect3")).GetComponent<MonsterSkillEffect>();

        if(attackEffect1 != null) {
            attackEffect1.Active = false;
        }
        if (attackEffect2 != null) {
            attackEffect2.Active = false;
        }
        if (attackEffect3 != null) {
            attackEffect3.Active = false;
        }

        // Colliders that are hidden while the knock attack runs; null entries are kept and skipped
        // later.
        bodyColliderList = new List<GameObject>();
        bodyColliderList.Add(model.specSetting.GetColliderByName("CHead"));
        bodyColliderList.Add(model.specSetting.GetColliderByName("CBody"));
        bodyColliderList.Add(model.specSetting.GetColliderByName("CTail"));
        bodyColliderList.Add(model.specSetting.GetWeakpointByName("WPBody"));
    }

    // 开始攻击
    protected override void StartAttack()
    {
        model.specSetting.SetEyeXActive(false);

        // Each boss id maps to one attack; an id that is not listed starts nothing.
        switch (model.monsterId)
        {
            case (int)Role.MonsterId.Boss_SLizard_Shock:
                Debug.Log("---------- Start Shock Attack");
                StartShockAttack();
                PlaySFX("Monster/E2 Lizard Electricity");
                break;
            case (int)Role.MonsterId.Boss_SLizard_Spout:
                Debug.Log("---------- Start Spout Attack");
                StartSpoutAttack();
                PlaySFX("Monster/E2 Lizard Roar",0.1f);
                break;
            case (int)Role.MonsterId.Boss_SLizard_Knock:
                Debug.Log("---------- Start Knock Attack");
                StartKnockAttack();
                break;
        }
    }

    #endregion

    // 显示攻击效果
    void ShowAttackAssets()
    {
        SetHitBox(true);
        attackEffect.Active = true;
        attackEffect.StartEffect();
    }

    // 隐藏攻击效果
    void HideAttackAssets()
    {
        SetHitBox(false);
        attackEffect.StopEffect();
        attackEffect.Active = false;
    }

    // 设置攻击流程
    void SetAttackSchedule(float startDelay, float length)
    {
        // Both delays count from this call, so length is the moment the assets hide, not how long
        // they stay up.
        Invoke("ShowAttackAssets", startDelay);
        Invoke("HideAttackAssets", length);
    }

    // 设置攻击碰撞盒
    void SetHitBox(bool isActive)
    {
        if (attackBox != null)
        {
            if (isActive)
            {
                // The handler is attached only while the box is on and is removed when it turns
                // off, so touches outside that window do no damage.
                attackBox.onHitTarget = OnHitTarget;
                attackBox.Active = true;
            }
            else
            {
                attackBox.Active = false;
                attackBox.onHitTarget = null;
            }
        }
    }

    // 开始放雷击
    void StartShockAttack()
    {
        attackBox = HBShock;
        attackEffect = attackEffect1;
        
        // With a 2 s animation the box and effect show at 0.4 s, hide at 1.8 s, and the action
        // ends at 2.6 s.
        float duration = model.PlayAnimation("Attack1");
        SetAttackSchedule(0.4f, duration - 0.2f);

        Invoke("AttackEnd", duration + 0.6f);
    }

    // 开始放喷射
    void StartSpoutAttack()
    {
        attackBox = HBSpout;
        attackEffect = attackEffect2;

        float duration = model.PlayAnimation("Attack2");
        // Spout opens later: with a 2 s animation it shows at 1.2 s, hides at 1.5 s and ends at
        // 2.6 s.
        SetAttackSchedule(1.2f, duration - 0.5f);

        Invoke("AttackEnd", duration + 0.6f);
    }

    // 开始放滚击
    void StartKnockAttack()
    {
        attackBox = HBKnock;
        attackEffect = attackEffect3;

        // Body colliders stay off for the whole knock and come back through OnKnockOver 0.2 s
        // before the action ends.
        SetBodyColliderEnable(false);

        float duration;
        // 潜入地下后攻击, 或者正常攻击
        if (isUnderGroud)
        {
            isUnderGroud = false;
            duration = model.PlayAnimation("Attack3");
            // Emerging with a 3 s Attack3 shows the box at 2 s and hides it at 2.2 s.
            SetAttackSchedule(2f, duration - 0.8f);

            Invoke("ShowDiveEffect", 0.1f);
            PlaySFX("Monster/E2 Lizard jump", 0.2f);
        }
        else
        {
            isUnderGroud = true;
            duration = model.PlayAnimation("Dive");
            // During the dive the box opens at duration - 1 and its hide is queued 0.2s after
            // that, at duration - 0.8.
            SetAttackSchedule(duration - 1f, duration - 1f + 0.2f);

            Invoke("ShowDiveEffect", duration - 0.9f);
            PlaySFX("Monster/E2 Lizard step", duration - 0.9f);
        }

        Invoke("OnKnockOver", duration - 0.2f);
        Invoke("AttackEnd", duration);
    }

    // 显示潜行以上出地面时的特效
    void ShowDiveEffect()
    {
        // The dive effect part is looked up on first use and cached; if it is missing, nothing
        // shows and the lookup repeats on the next call.
        if (diveEffect == null)
        {
            GameObject partObj = model.specSetting.GetPartByName("DiveEffect");
            if (partObj != null)
            {
                diveEffect = partObj.GetComponent<MonsterSkillEffect>();
            }
        }

        if (diveEffect != null)
        {
            diveEffect.Active = true;
            diveEffect.StartEffect(1f);
        }
    }

    // 结束滚击后身体碰撞又恢复
    void OnKnockOver()
    {
        SetBodyColliderEnable(true);
    }

    void SetBodyColliderEnable(bool flag)
    {
        // Toggles the GameObjects themselves, which hides the head, body, tail and weak point
        // colliders together.
        for (int i = 0, n = bodyColliderList.Count; i < n; i++)
        {
            GameObject colliderObj = bodyColliderList[i];
            if(colliderObj != null) {
                colliderObj.SetActive(flag);
            }
        }
    }

    // 攻击结束回调
    void AttackEnd()
    {
        // Turns the box off once more and drops its handler before telling the owner the action is
        // over.
        SetHitBox(false);

        if (onActionEnd != null) {
            onActionEnd.Invoke();
        }
    }

    // 显示喷射攻击范围碰撞盒
    void ShowSpoutAttackBox()
    {
        attackBox.onHitTarget = null;
        attackBox.gameObject.SetActive(true);

        float attackTime = 0.6f;
        StartCoroutine("OnContinuousAttack", attackTime);

        attackEffect3.Active = true;
        attackEffect3.StartEffect(1.5f);
    }

    // 连续攻击碰撞盒内的角色
    IEnumerator OnContinuousAttack(float totalTime)
    {
        float interval = totalTime / actNum;
        for(int i = 0; i < actNum; i++) {
            // Hits every hero currently inside the box, using the boss position as the hit origin.
            foreach (GameObject target in attackBox.hitTargetList)
            {
                if (target.tag == "hero") {
                    model.OnHitHero(attackPoint, target, model.transform.position);
                }
            }
            yield return new WaitForSeconds(interval);
        }

        StopCoroutine("OnContinuousAttack");

        float time = 1.2f;
        Invoke("AttackEnd", time);
    }

    // 碰撞回调
    void OnHitTarget(GameObject target, GameObject box)
    {
        // Only targets tagged hero take damage, hit from the box position; other tags are ignored.
        switch (target.tag)
        {
            case "hero":
                model.OnHitHero(attackPoint, target, box.transform.position);
                break;
        }
    }
}
