/*
 * Runs a skill that fires a volley of daggers outward around a full circle from a spawned gate
 * effect. On the ground the hero first dashes into range; in the air the attack starts at once.
 * InitModule sizes the volley from the skill level and splits it into normal and big daggers.
 * StartShootDaggers picks the shoot point and the per-dagger angles, then moves the gate there.
 * When that move completes, the OnShooting coroutine fires one dagger per interval and schedules
 * OnAttackEnd. Steps are chained through Invoke and iTween by method name, so renaming any of them
 * silently breaks the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// ------------------------
// Ripper 劇魔：魔刀技能
// ------------------------
// 1.向四面八方射出惡魔小刀攻擊
// ------------------------
public class HeroAM_Ripper : HeroAttackModule {

    //----
    private List<float> shootAngleList;
    private Vector3 shootPoint;
    private float shootPower;
    private List<int> bigDaggerIndexList;
    private int daggerTotalNum;
    private int normalDaggerNum;
    private int bigDaggerNum;
    private int daggerAP;
    private int bigDaggerAP;
    private float bigDaggerAPRate;
    private float actInterval;

    // 在空中時
    private float fallingAirdrag;
    private float waitShootingTime;
    private float thrownRangeAir;

    // 在地面時
    private float thrownRangeX;
    private float thrownRangeY;
    //----

    // Ripper - 射出的小刀數
    private List<int> shootNumLeveling = new List<int>() { 5, 9, 15, 22, 30, 40 };
    private float gaintDaggerScale = 1.4f;

    public HeroAM_Ripper() {
    }

    public override void StartAction() {
        base.StartAction();
        model.gameObject.rigidbody.Sleep();
        // A landed hero dashes into range before attacking. An airborne hero skips the dash and
        // attacks directly.
        if (model.isLanding) {
            Invoke("StartMove", 0.01f);
        }
        else {
            Invoke("StartAttack", 0.01f);
        }
        
    }
    public override void StopAction() {
        base.StopAction();
    }

    protected override void InitModule() {
        base.InitModule();
        skillLevel = model.skillLevel;
        attackRate = model.skillAttackRate;
        attackRange = 3f;
        movePowerX = 24f;
        movePowerY = 5f;
        moveTime = 0.6f;

        // Example at level 2: 15 daggers in total, 15 / 3 = 5 big daggers (integer division
        // happens before FloorToInt), which leaves 10 normal daggers.
        daggerTotalNum = shootNumLeveling[skillLevel];
        bigDaggerNum = Mathf.FloorToInt(daggerTotalNum / 3);
        normalDaggerNum = daggerTotalNum - bigDaggerNum;
        bigDaggerAPRate = 1.7f;
        // Both damage values are floored. With attackValue 100 and attackRate 1, a normal dagger
        // deals 50 and a big dagger deals 70.
        daggerAP = Mathf.FloorToInt(model.attackValue * attackRate * 0.5f);
        bigDaggerAP = Mathf.FloorToInt(model.attackValue * attackRate * 0.7f);
        shootPower = 0.06f;
        thrownRangeAir = 1f;
        thrownRangeX = 1.6f;
        thrownRangeY = 2.6f;
        fallingAirdrag = 2.8f;
        waitShootingTime = 1.4f;
        
    }

    #region Daggers

    // 發射小刀
    private HellDagger CreateDagger() {
        var daggerObj = BattleResourceManager.Instance.CreateUnitSkillEffect("Dagger");
        HellDagger dagger = daggerObj.GetComponent<HellDagger>();
        dagger.name = "Dagger";
        dagger.transform.parent = model.effectsLayer.transform;
        return dagger;
    }


    // create 技能 - hellGate 顯示效果
    private RipperSkillEffect CreateHellGate() {
        var effObj = BattleResourceManager.Instance.CreateUnitSkillEffect("RipperSkill");
        var hellGate = effObj.GetComponent<RipperSkillEffect>();
        hellGate.transform.parent = model.effectsLayer.transform;
        hellGate.name = "HellGate";
        return hellGate;
    }

    // 移至攻擊範圍，開始發射小刀
    void StartMove() {
        var fMg = model.forceManager;
        fMg.movePowerX = movePowerX;
        fMg.movePowerY = movePowerY;
        fMg.moveTime = moveTime;
        // StartAttack is passed as the completion callback of the dash. A return value of 1 is the
        // only case that plays the roll animation.
        int moveType =  fMg.StartDashMoveRange(attackRange, StartAttack, true);
        if (moveType == 1) {
            model.PlayAnimation("Roll");
        }
    }

    // 技能開始，開場動畫， 開始發射小刀
    void StartAttack() {
        model.PlayAnimation("SPAttack");
        Invoke("StartShootDaggers", 0.4f);
        PlaySFX("Heroes/03 Sickle ATK");
    }

    // 射出小刀
    void StartShootDaggers() {
        Vector3 hellGatePos = new Vector3(model.x, model.y, model.z - 1f); 

        
        model.rigidbody.Sleep();
        model.rigidbody.WakeUp();

        if (!model.isLanding) {
            model.isUsingGravity = true;
            model.gameObject.rigidbody.drag = fallingAirdrag;
            // In the air the daggers leave from a point forward and below the hero (1 unit each
            // way). On the ground they leave from a point 1.6 forward and 2.6 up.
            shootPoint = hellGatePos + 
                new Vector3(bodyDir * thrownRangeAir, -thrownRangeAir, 0f);
        }
        else {
            model.gameObject.rigidbody.drag = 0f;
            shootPoint = hellGatePos +
                new Vector3(bodyDir * thrownRangeX, thrownRangeY, 0f);
        }

        // Must run before any dagger is shot, because it fills the angle and big-dagger lists that
        // ShootDagger consumes.
        InitShootSettting();
        var hellGate = CreateHellGate();
        float gateDuration = hellGate.duration * 0.8f;
        // Shots are spread over 80% of the gate's life. For example, a 2 s gate with 15 daggers
        // fires one dagger about every 0.107 s.
        actInterval = gateDuration / daggerTotalNum;

        hellGate.gameObject.transform.position = hellGatePos;
        hellGate.StartEffect();

        //... 開場動作
        float openTime = 0.3f;
        // The gate slides from the hero to shootPoint in 0.3 s. oncompletetarget sends the
        // OnHellGateOpen callback to this object, which is what starts the shooting.
        iTween.MoveTo(hellGate.gameObject, iTween.Hash( "time", openTime,
                    "x", shootPoint.x, "y", shootPoint.y,
                    "onComplete", "OnHellGateOpen", "oncompletetarget", gameObject));

        Invoke("SetIdleAction", 0.4f);
    }


    // 初始化射擊的設定
    void InitShootSettting() {
        // Example with 15 daggers: slots sit 24° apart, and each slot is jittered by up to ±4.8°,
        // so neighbouring angles cannot cross.
        float oneAngle = 360f / daggerTotalNum;
        float randomAngleRange = oneAngle * 0.2f;
        var indexList = new List<int>();
        //-----------
        shootAngleList = new List<float>();
        for (int i = 0; i < daggerTotalNum; i++) {
            float angle = oneAngle * i + Random.Range(-randomAngleRange, randomAngleRange);
            shootAngleList.Add(angle);
            indexList.Add(i);
        }

        // 隨機選定大刀
        bigDaggerIndexList = new List<int>();
        for (int i = 0; i < bigDaggerNum; i++) {
            // Each picked index is removed from indexList, so no index can be chosen twice as a
            // big dagger.
            int num = indexList[Random.Range(0, indexList.Count)];
            bigDaggerIndexList.Add(num);
            indexList.Remove(num);
        }
    }
    // ----- 待機
    void SetIdleAction() {
        model.PlayAnimation("Idle");
    }
    // 當門開啟，開始射擊模式
    void OnHellGateOpen() {
        StartCoroutine("OnShooting");
    }

    IEnumerator OnShooting() {

        // i is the shot index. It decides whether this dagger is big, while its angle is drawn at
        // random in ShootDagger.
        for (int i = 0, shootNum = daggerTotalNum; i < shootNum; i++) {
            ShootDagger(i);
            yield return new WaitForSeconds(actInterval);
        }

        // After the last shot the hero is handed back to gravity with zero drag, and the skill
        // ends waitShootingTime (1.4 s) later.
        StopCoroutine("OnShooting");
        Invoke("OnAttackEnd", waitShootingTime);
        model.isUsingGravity = true;
        model.rigidbody.drag = 0f;
    }


    // 射出小刀
    void ShootDagger(int index) {
        // Each angle is picked at random and then removed, so every precomputed angle is used
        // once. The list holds exactly daggerTotalNum entries, one per shot.
        int angleIndex = Random.Range (0, shootAngleList.Count);
        float angle = shootAngleList[angleIndex];
        float scale = 1f;
        if (model.isGaint) {
            scale = gaintDaggerScale;
        }
        shootAngleList.Remove(angle);
        bool isBigDagger = bigDaggerIndexList.Contains(index);
        var dagger = CreateDagger();
        dagger.isBigDagger = isBigDagger;
        dagger.onHitTarget = OnHitTarget;
        dagger.StartMove(shootPower, angle, scale);
        // The position is set after StartMove, so the dagger is placed at shootPoint once its
        // motion has been started.
        dagger.transform.position = shootPoint;
    }


    // 小刀打到人時
    void OnHitTarget(GameObject target, Vector3 hitPos, bool isBigDagger) {
        // Big daggers deal bigDaggerAP against monsters. Weak points always take the normal
        // daggerAP and pass the extra true flag to OnHitMonster.
        int attackAP = daggerAP;
        if (isBigDagger) {
            attackAP = bigDaggerAP;
        }
        switch (target.tag) {
            case "monster":
                model.OnHitMonster(attackAP, target, hitPos);
                break;
            case "weakpoint":
                attackAP = daggerAP;
                model.OnHitMonster(attackAP, target, hitPos, true);
                break;
            case "item":
            case "trap":
                 model.OnHitItem(target);
                break;
        }
        
    }
    // 撿到寶石時
    void OnGetItem(GameObject item) {
        model.OnHitItem(item);
    }






    #endregion



    // 戰鬥模式結束
    void OnAttackEnd() {
        model.gameObject.rigidbody.drag = 0f;
        // Without a registered onActionEnd callback, the end of the skill is only logged.
        if (onActionEnd != null) {
            onActionEnd();
        }
        else {
            Debug.Log("Hero Unit " + gameObject.name+
                        " Can't find 'OnAttackEnd' Callback!!! ");
        }

    }


}
