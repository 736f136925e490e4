/*
 * Runs one attack per action for the turtle boss, and picks it from the monster id. The attack is
 * a roar with a hit box, a cannon that lifts a main shell and then fans out smaller ones, or a
 * spinning roll that pulses its hit box. The roar uses Invoke timers, while the cannon and the
 * roll use an iTween callback and coroutines. Each path ends in AttackEnd, which closes any box
 * and tells the owner the action is done. The shared attackBox and attackEffect fields hold the
 * current attack's assets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class BossAM_Turtle : BossAttackModule
{
    const string BULLET_PATH = "Prefab/Effect/UnitSkill/TurtleBullet";

    // 射击攻击角度列表
    List<int> shootAngleList = new List<int> { -110, -100, -90, -80, -70 };

    TriggerBox attackBox;

    MonsterSkillEffect attackEffect;

    // 啸叫技能碰撞盒
    TriggerBox HBRoar;
    // 滚动技能碰撞盒
    TriggerBox HBRolling;

    // 炮弹攻击力
    int bulletAP;
    // 滚动技能滚动次数
    int rollingNum;

    MonsterSkillEffect attackEffect1;
    MonsterSkillEffect attackEffect2;
    MonsterSkillEffect attackEffect3;

    // 主炮弹
    TurtleBullet mainBullet;

    // 旋转用组件
    GameObject rotateObject;

    #region override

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

    // 初始数据
    protected override void InitModule()
    {
        attackRate = 1f;
        attackPoint = Mathf.CeilToInt(model.attackValue * attackRate);
        // Shells do half of attack damage rounded up, e.g. attack 25 gives 13.
        bulletAP = Mathf.CeilToInt(attackPoint * 0.5f);

        rotateObject = model.specSetting.GetPartByName("Rotate");
        HBRoar = (model.specSetting.GetColliderByName("HB1")).GetComponent<TriggerBox>();
        HBRolling = (model.specSetting.GetColliderByName("HB2")).GetComponent<TriggerBox>();

        HBRoar.Active = false;
        HBRolling.Active = false;

        attackEffect1 = (model.specSetting.GetPartByName("AttackEffect1")).GetComponent<MonsterSkillEffect>();
        attackEffect2 = (model.specSetting.GetPartByName("AttackEffect2")).GetComponent<MonsterSkillEffect>();
        attackEffect3 = (model.specSetting.GetPartByName("AttackEffect3")).GetComponent<MonsterSkillEffect>();
        if (attackEffect1 != null) {
            attackEffect1.Active = false;
        }
        if (attackEffect2 != null)
        {
            attackEffect2.Active = false;
        }
        if (attackEffect3 != null)
        {
            attackEffect3.Active = false;
        }

        // The roll attack pulses its box this many times.
        rollingNum = 3;
    }

    protected override void StartAttack()
    {
        model.specSetting.SetEyeXActive(false);

        switch (model.monsterId)
        {
            case (int)Role.MonsterId.Boss_SAgaras_Hammer_Bash:
                Debug.Log("---------- Start Roar Attack");
                StartRoarAttack();
                break;
            case (int)Role.MonsterId.Boss_SAgaras_Cannon_Barrage:
                Debug.Log("---------- Start Cannon Attack");
                StartCannonAttack();
                break;
            case (int)Role.MonsterId.Boss_SAgaras_Wreaking_Roulette:
                Debug.Log("---------- Start Rolling Attack");
                StartRollingAttack();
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
        Invoke("ShowAttackAssets", startDelay);
        Invoke("HideAttackAssets", length);
    }

    // 设置攻击碰撞盒
    void SetHitBox(bool isActive)
    {
        // The cannon attack never assigns attackBox, so before any roar or roll has run it is
        // still null here when AttackEnd calls this.
        if (attackBox != null)
        {
            if (isActive)
            {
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

    // 开启啸叫
    void StartRoarAttack()
    {
        attackBox = HBRoar;
        attackEffect = attackEffect1;

        float actTime = model.PlayAnimation("Attack2");

        // These times are fixed and not tied to the animation: the box and effect show at 1 s and
        // hide at 2 s after the start.
        SetAttackSchedule(1f, 2f);

        Invoke("AttackEnd", actTime + 0.4f);

        PlaySFX("Monster/E304 Turtle Roar",0.4f);
    }

    // 开始发射大炮弹
    void StartCannonAttack()
    {
        float actTime = model.PlayAnimation("Attack1");

        // Charge effect at 1 s and launch at 1.2 s; the idle pose at actTime does not end the
        // action, which waits for the sub-shells.
        Invoke("ShowCannonEffect", 1f);
        Invoke("LaunchMainCannon", 1.2f);

        Invoke("ReturnIdle", actTime);
    }

    // 显示发射炮弹前特效
    void ShowCannonEffect()
    {
        attackEffect3.Active = true;
        attackEffect3.StartEffect(0.8f);
    }

    // 休闲动作
    void ReturnIdle()
    {
        model.PlayAnimation("Idle");
    }

    // 发射主炮弹
    void LaunchMainCannon()
    {
        Debug.Log(">>>>>>>>>> Shoot Main Cannon");
        PlaySFX("Monster/E304 Turtle Fire");

        // The main shell is created once and reused; its hit boxes stay off, so it deals no hits
        // through them.
        if (mainBullet == null)
        {
            mainBullet = CreateBullet();
            mainBullet.bulletHB.Active = false;
            mainBullet.bombHB.Active = false;
        }

        mainBullet.Active = true;
        mainBullet.SetBulletRotation(-90);

        mainBullet.transform.position = new Vector3(x, y + 6, z);
        // iTween calls OnMainBulletGetPos on this object by name after the one-second rise to y +
        // 15.
        iTween.MoveTo(mainBullet.gameObject, iTween.Hash("y", y + 15f, 
                                                         "time", 1f,
                                                         "onComplete", "OnMainBulletGetPos",
                                                         "onCompleteTarget", gameObject));
    }

    // 主炮弹到达高处
    void OnMainBulletGetPos()
    {
        mainBullet.Active = false;
        StartCoroutine("ShootingSubBullets");
    }

    // 发射子炮弹
    IEnumerator ShootingSubBullets()
    {
        float launchPower = 0.3f;

        // Five shells leave 0.1 s apart from the main shell's peak; AttackEnd runs 2 s after the
        // last one, about 2.5 s after the peak.
        for (int i = 0, ln = shootAngleList.Count; i < ln; i++)
        {
            float angle = shootAngleList[i];

            TurtleBullet bullet = CreateBullet();
            bullet.transform.position = new Vector3(x, y + 15, z);

            bullet.name = "Bullet_" + i;
            bullet.StartMove(launchPower, angle);
            bullet.SetBulletSacle(0.72f);

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(2f);
        AttackEnd();
    }

    // 滚动攻击
    void StartRollingAttack()
    {
        attackBox = HBRolling;
        attackEffect = attackEffect2;

        // The roll toggles Active directly instead of going through SetHitBox, so the handler is
        // attached once here.
        attackBox.onHitTarget = OnHitTarget;
        StartCoroutine("OnRollingAttack");
    }

    // 滚动攻击循环
    IEnumerator OnRollingAttack()
    {
        int rollTime = 0;

        float time = model.PlayAnimation("RollStart");
        yield return new WaitForSeconds(time);

        attackEffect.Active = true;

        model.PlayAnimation("Rolling");
        // Each roll keeps the box on for 0.1 s and then waits 0.5 s with the effect running, so
        // three rolls take about 1.8 s.
        while (rollTime < rollingNum)
        {
            rollTime++;
            PlaySFX("Monster/E304 Turtle Spin");
            attackBox.Active = true;
            yield return new WaitForSeconds(0.1f);

            attackBox.Active = false;

            attackEffect.StartEffect(4f);

            yield return new WaitForSeconds(0.5f);

            attackEffect.StopEffect();
        }

        attackEffect.StopEffect();
        attackEffect.Active = false;

        // Resets the rotating part to its rest orientation before the end animation plays.
        if (rotateObject != null) {
            rotateObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }

        time = model.PlayAnimation("RollEnd");
        yield return new WaitForSeconds(time);

        AttackEnd();
    }

    // 攻击结束回调
    void AttackEnd()
    {
        SetHitBox(false);

        if (onActionEnd != null) {
            onActionEnd.Invoke();
        }
    }

    // 创建炮弹
    TurtleBullet CreateBullet()
    {
        // Each shell is a fresh instance placed under the effects layer; when the prefab is not
        // found, this logs and returns null.
        Object obj = BattleResourceManager.Instance.GetResourceObject(BULLET_PATH);
        if (obj != null)
        {
            GameObject bulletObj = Instantiate(obj) as GameObject;

            TurtleBullet script = bulletObj.GetComponent<TurtleBullet>();
            script.transform.parent = model.effectsLayer.transform;

            // Shells report hits here rather than to OnHitTarget, so they use the lower shell
            // damage.
            script.onHitTarget = OnBulletHitTarget;

            return script;
        }

        Debug.Log(">>>>>>>>>> Can't Find Bullet by Path: " + BULLET_PATH);
        return null;
    }

    // 碰撞回调
    void OnHitTarget(GameObject target, GameObject box)
    {
        switch (target.tag)
        {
            case "hero":
                model.OnHitHero(attackPoint, target, box.transform.position);
                break;
        }
    }

    // 炮弹碰撞回调
    void OnBulletHitTarget(GameObject target, GameObject bullet)
    {
        Debug.Log("---- Bullet[" + bullet.name + "] Hit Target: " + target);

        switch (target.tag)
        {
            case "hero":
                // Heroes take shell damage from the shell's position; other tags are ignored.
                model.OnHitHero(bulletAP, target, bullet.transform.position);
                break;
        }
    }
}
