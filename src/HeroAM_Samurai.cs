/*
 * Runs a dash-and-slash skill. The hero moves horizontally by attackRange, then a trigger box in
 * front of the body damages everything inside it several times. StartAction leads to StartDash,
 * which starts the iTween move, the camera shift and the slash image. The move's completion calls
 * StartAttack. After the animation, StartSlashing runs the OnSlashing coroutine. On each tick that
 * coroutine rebuilds targetLib from attackBox.hitTargetList, and CountTargetDamage then deals at
 * most one hit per entry. The attack box and the slash image are created on first use and reused
 * afterwards. Gravity is off during the dash and switched back on once slashing starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroAM_Samurai : HeroAttackModule {

    //技能LEVEL對應的攻擊下數
    private int[] actNumList = new int[] { 1, 1, 2, 3, 4, 5 };

    private int actNum;
    private float actInterval;
    private float actTotalTime;
    private Hashtable targetLib;

    private GameObject slashImage;




    // 攻擊判定盒
    private TriggerBox attackBox;

    public HeroAM_Samurai() {
    }

    public override void StartAction() {
        Debug.Log("---------------Samurai Start Attack ------------------------");
        base.StartAction();
        gameObject.rigidbody.Sleep();
        model.isUsingGravity = false;
        // Uses the skillLevel stored by InitModule to set this activation's tick count.
        actNum = actNumList[skillLevel];
        Invoke("StartDash", 0.1f);
    }
    public override void StopAction() {
        base.StopAction();
    }

    protected override void InitModule() {
        moveTime = 0.1f;
        actTotalTime = 0.5f;
        attackRange = 6f;
        skillLevel = model.skillLevel;
        attackRate = model.skillAttackRate;
        // Damage is rounded up and never drops below 1. attackRate 1.2 with attackValue 10 gives
        // 12, and 0.01 × 10 gives ceil(0.1) = 1.
        attackPoint = 
            Mathf.Max(1, Mathf.CeilToInt(attackRate * (float)model.attackValue));
        actNum = actNumList[skillLevel];
        // The ticks share 0.5 s. For example, 4 ticks are spaced 0.125 s apart.
        actInterval = actTotalTime / (float)actNum;

    }

    #region Instatiate Register
    // 產出 - 攻擊判定盒
    private TriggerBox CreateAttackBox() {
        var boxObj = ResourceLoader.Instance.Get(HITBOX_PATH);
        boxObj.name = "AttackBox";
        // The box is attackRange long along local z. Centred at half that distance, it spans from
        // the body out to attackRange in front.
        boxObj.transform.localScale = new Vector3(attackRange, 0.6f, 5f);
        boxObj.transform.parent = model.bodyObject.transform;
        boxObj.transform.localPosition = new Vector3(0f, 0.3f, attackRange * 0.5f);
        var hitBox = boxObj.GetComponent<TriggerBox>();
        return hitBox;
    }

    private SamuraiSkillEffect CreateSkillEffect(Vector3 pos) {
        var effObj = BattleResourceManager.Instance.CreateUnitSkillEffect("SamuraiSkill");
        effObj.name = "SamuraiSkillEffect";
        effObj.transform.parent = model.effectsLayer.transform;
        effObj.transform.position = pos;
        var samuraiSkillEffect = effObj.GetComponent<SamuraiSkillEffect>();
        samuraiSkillEffect.StartEffect(skillLevel);
        return samuraiSkillEffect;
    }
    /// <summary>Create the slash image.</summary>
    private GameObject CreateSlashImage() {
        var imgObj = BattleResourceManager.Instance.CreateUnitSkillEffect("SamuraiSlashImage");
        imgObj.name = "SlashImage";
        imgObj.transform.parent = model.bodyObject.transform;
        return imgObj;
    }

    #endregion

    // ---------斬斬樂-----------
    void StartDash() {
        // The dash target lies attackRange units ahead in the facing direction. It moves only x,
        // linearly, over moveTime.
        float posX = model.x + (bodyDir * attackRange);
        //... 提升高度
        model.y += 0.05f;
        iTween.MoveTo(model.gameObject, iTween.Hash(
                            "x", posX, "time", moveTime,
                            "onComplete", "StartAttack",
                            "onCompleteTarget", gameObject,
                            "easeType", iTween.EaseType.linear
                            ));

        // The slash image is scheduled moveTime - 0.2 seconds after the dash starts.
        Invoke("StartSlashEffect", moveTime - 0.2f);
        SetCameraFollow();
    }

    void StartAttack() {
        //... 確定 Attack Box 存在
        if(attackBox == null) {
            attackBox = CreateAttackBox();
        }

        // PlayAnimation returns the clip length, so damage ticks start 0.1 s after the attack
        // animation ends. The box is already active at that point and collecting targets.
        float animationTime = model.PlayAnimation("SPAttack");
        attackBox.Active = true;
        Invoke("StartSlashing", animationTime + 0.1f);
        PlaySFX ("Heroes/07 Samurai ATK");
    }

    /// <summary>Gets the end position.</summary>
    private void OnGetEndPos() { 
        // Runs right after the coroutine starts. It checks the landing position and then returns
        // the hero to gravity with zero drag.
        model.stateWatcher.ScanAllLandPos();
        if (model.stateWatcher.CheckGroundSink()) {
            Debug.Log(">>>>>>>>>>>>Sink in Ground !!! Fix Position");
        }
        model.isUsingGravity = true;
        model.rigidbody.drag = 0f;
    }






    void StartSlashing() {
        StartCoroutine("OnSlashing");
        OnGetEndPos();
    }
    // 開始揮刀示意
    void StartSlashEffect() {

        if (slashImage == null) {
            slashImage = CreateSlashImage();
        }
        // The image is placed one unit behind the facing direction, flattened to 0.1 height, then
        // grown to full height over 0.16 s.
        slashImage.transform.localPosition = new Vector3(-bodyDir * 1f, 0.1f, 0f); 
        slashImage.transform.localScale = new Vector3(1f, 0.1f, 1f);
        slashImage.SetActive(true);
        iTween.ScaleTo(slashImage, iTween.Hash("y", 1f, "time", 0.16f,
                                            "onCompleteTarget", gameObject,
                                            "onComplete", "SlashEffectOver",
                                            "easeType", iTween.EaseType.linear));


    }
    // 揮刀效果結束
    void SlashEffectOver() {
        StartCoroutine("SlashFadeout");
    }
    IEnumerator SlashFadeout() {
        float targetAlpha = 1f;
        var sprite = slashImage.GetComponent<tk2dSprite>();
        // Alpha drops by 0.15 each frame: 1, 0.85, … down to -0.05 after 7 frames. The colour is
        // then reset to opaque so the reused image shows fully next time.
        while (targetAlpha> 0f) {
            targetAlpha -= 0.15f;
            sprite.color = new Color(1f, 1f, 1f, targetAlpha);
            yield return null;
        }

        StopCoroutine("SlashFadeout");
        slashImage.SetActive(false);
        sprite.color = new Color(1f, 1f, 1f, 1f);
    }

    // 開始揮刀
    IEnumerator OnSlashing() { 

        for (int i = 0; i < actNum; i++) {
        
            // 紀錄受魔物
            targetLib = new Hashtable();

            // 在判定範圍內的所有角色，都會受到攻擊
            foreach (GameObject obj in attackBox.hitTargetList) {
                if (obj != null) {
                    RecordHitTarget(obj);
                }
            }
            CountTargetDamage();
            yield return new WaitForSeconds(actInterval);
        }
        StopCoroutine ("OnSlashEnd");
        AttackEnd();
    }

    // 攻擊結束
    void AttackEnd() {
        attackBox.Active = false;
        if (onActionEnd != null) {
            onActionEnd();
        }
    }

    void OnHitEffect() { 
        
    }

    #region Camera Settings

    // 移動使畫面中，仍可看到攻擊判定範圍
    void SetCameraFollow() {
        GameCamera cam = GameCamera.Instance;
        if (cam == null) { return; }
        Vector3 pos = cam.transform.position;
        float camWidth = GameCamera.ScreenRate * cam.cameraSize; 
        //範圍要抓到攻擊半徑
        float posX = model.x + (bodyDir * attackRange) + 1f - (camWidth);

        if (posX < pos.x ) { return; }

        float y = pos.y;
        float z = pos.z;        
        Hashtable dataObj = new Hashtable();
        dataObj["pos"] = new Vector3(posX, y, z);

        if (model != null) {
            model.onCameraEvent(BattleController.CameraEvent.SetPos, dataObj);
        }
    }

    #endregion
	


    #region Attack Count

    void RecordHitTarget(GameObject target) {
        GameObject modelObj;
        // The hit point takes the target's x, the attack box's y and the target's z minus 1.
        Vector3 hitPos = new Vector3(target.transform.position.x, attackBox.transform.position.y, 
                                     target.transform.position.z - 1f);
        switch (target.tag) {
            case "weakpoint":
                // Weak points are grouped under their monster model's name. Only the first weak
                // point seen for that monster in a tick is kept.
                modelObj = model.GetMonsterModelObject(target);
                Hashtable moData;
                if (modelObj!= null) {
                    if (!targetLib.ContainsKey(modelObj.name)) {
                        targetLib[modelObj.name] = new Hashtable();
                    }
                    moData = targetLib[modelObj.name] as Hashtable;
                    if (!moData.ContainsKey("wp")) {
                        moData["wp"] = target;
                        moData["wpPos"] = hitPos;
                    }
                }

                
                break;
            case "monster":
                modelObj = model.GetMonsterModelObject(target);
                // A monster entry is only created when none exists under that name. If a weak
                // point already made the entry, "mo" is not added, though weakpoint data still
                // merges into an entry made by the monster.
                if (modelObj != null && !targetLib.ContainsKey(modelObj.name)) {
                    targetLib[modelObj.name] = new Hashtable();
                    moData = targetLib[modelObj.name] as Hashtable;
                    moData["mo"] = target;
                    moData["moPos"] = hitPos;
                }
                break;
            case "trap":
                // Traps are keyed by their own name, so traps sharing a name count as one per
                // tick.
                modelObj =  target;
                if (!targetLib.ContainsKey(modelObj.name)) {
                    targetLib[modelObj.name] = new Hashtable();
                    moData = targetLib[modelObj.name] as Hashtable;
                    moData["to"] = target;
                    moData["toPos"] = hitPos;
                }
                break;
            case "item":
                // Items are not recorded. They are passed to OnHitItem immediately, on every tick
                // they are in the box.
                model.OnHitItem(target);
                break;
        }
    }


    void CountTargetDamage() {
        
        GameObject targetObj;
        Vector3 hitPos;
        // Each entry gets a single hit, by priority: weak point, then monster, then trap. A
        // monster with both "wp" and "mo" is hit only through its weak point, with the extra true
        // flag. Every hit also spawns a skill effect at the hit point.
        foreach (DictionaryEntry de in targetLib) {
            var targetData = de.Value as Hashtable;
            if (targetData.ContainsKey("wp") && targetData["wp"] != null) {
                targetObj = targetData["wp"] as GameObject;
                hitPos = (Vector3)targetData["wpPos"];
                model.OnHitMonster(attackPoint, targetObj, hitPos, true);
                CreateSkillEffect(hitPos);

                continue;
            }
            if (targetData.ContainsKey("mo") && targetData["mo"] != null) {
                targetObj = targetData["mo"] as GameObject;
                hitPos = (Vector3)targetData["moPos"];
                model.OnHitMonster(attackPoint, targetObj, hitPos);
                CreateSkillEffect(hitPos);
                continue;
            }
            if (targetData.ContainsKey("to") && targetData["to"] != null) {
                targetObj = targetData["to"] as GameObject;
                hitPos = (Vector3)targetData["toPos"];
                model.OnHitItem(targetObj);
                CreateSkillEffect(hitPos);
                continue;
            }
        }
    }

    #endregion

}
