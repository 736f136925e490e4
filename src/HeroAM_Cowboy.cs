/*
 * Fires the gunman's skill as a spread of bullets, one per entry of an angle list built around an
 * aim direction. When landed, a scan picks the nearest monster inside an angle window (or another
 * nearer one as fallback), turns the hero to face it, clamps the aim, and dashes first if the
 * target is beyond shooting range. In the air, the aim goes toward the first listed monster to the
 * right, or else a fixed -10 degrees, and firing adds a backward recoil impulse. The OnShooting
 * coroutine spends the angle list one random entry per shot, each bullet routes hits to
 * OnHitTarget, and AttacEnd raises onActionEnd.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Hero牛仔射擊攻擊模組
/// </summary>
public class HeroAM_Cowboy : HeroAttackModule
{
	//新版
	List<int> actNumList = new List<int>{1, 4, 5, 6, 7, 8};
	int actNum;					//發射數
	float actTotalTime;		//時間
	float actInterval = 0;		//間隔
	
	float inAirAngle;		//空中向前射(發射角度)
	
	float landAngleMax;	//事件起因點
	float landAngleMin;		//事件結束點
	float shootAngleRange;				//	60度
	
	
	List<float> shootAngleList;	//發射角度列	(由設定總數平均分割範圍)
	float shootPower;		//基本威力
	float shootRangeX;	//橫向射擊範圍
	float shootBackPower;	//後座力
	int bulletAp = 0;				//每一發子彈攻擊力
	float fallingAirdrag;		//Model下墜時的摩擦力
	
	EffectShell fireEffect = null;


    #region Module LifeCycle

    public override void StartAction()
    {
        base.StartAction();

        //model側的發動攻擊判斷
        if (model.isLanding)
        {
            Invoke("StartLandScanTarget", 0.1f);
        }
        else
        {
            model.rigidbody.Sleep();

            //--
            TargetScanner.Instance.ScanTargetByTag(this.model.gameObject, "monster", OnFindTargetOnAir
                                                   , TargetScanner.PickMode.Nearest);

        }
    }

    public override void StopAction()
    {

        base.StopAction();
    }

    protected override void InitModule()
    {

        // Overwritten by the later moveTime assignment in this same method.
        moveTime = 0.04f;

        actTotalTime = 0.8f;


        attackRange = 5;

        shootPower = 0.3f;
        // Used both as each bullet's flying distance and, minus 0.5, as the horizontal range
        // beyond which the hero dashes before shooting.
        shootRangeX = 7.2f;			//射擊時最大dash距離..(A)
        // In degrees, matching the offsets passed in.
        shootAngleRange = 60f;				//	60度
        inAirAngle = -10f;				//空中射擊角度

        //落地射...
        landAngleMax = 60f;
        landAngleMin = -5f;

        shootBackPower = 25f;
        fallingAirdrag = 4f;


        movePowerX = 24f;			//甩出力道
        movePowerY = 4f;
        moveTime = 0.6f;			//落地時間

        skillLevel = model.skillLevel;
        attackRate = model.skillAttackRate;

        // Attack is at least 1, then split across bullets rounded up, with shots spread evenly
        // over actTotalTime: attackPoint 10 at level 2 gives 5 bullets, bulletAp 2 and 0.16 s
        // between shots.
        attackPoint = Mathf.Max(1, Mathf.CeilToInt(attackRate * model.attackValue));

        actNum = actNumList[skillLevel];
        actInterval = actTotalTime / (float)actNum;
        bulletAp = Mathf.CeilToInt((float)attackPoint / actNum);

    }
    #endregion


    /// <summary>
    /// 初始化角度群
    /// </summary>
    /// <param name="angleOffset"></param>
    private void InitShootAngleList(float angleOffset)
    {
        shootAngleList = new List<float>();			//由大到小(左到右)

        // Evenly spaces actNum angles centred on the offset, each half a step inside the edges
        // of the range.
        float angle = shootAngleRange / (float)(actNum);
        string log = "";
        for (int i = 0; i < actNum; i++)
        {
            float ang = angle * i + angleOffset - (shootAngleRange - angle) * 0.5f;			//單個角度增量
            shootAngleList.Add(ang);

            log += ang + ", ";
        }

    }

    #region starAttack



    private void StartLandScanTarget()
    {
        TargetScanner.Instance.ScanTargetByTag(this.model.gameObject, "monster",
                                               OnLandScanOver
                                               , TargetScanner.PickMode.Nearest);
    }
    private void OnLandScanOver(GameObject obj)
    {
        float angle = 0;
        GameObject target = null;
        GameObject keepTarget = null;
        float distance = 1000;

        // The scan callback's argument is not used; the full monster list is read again from the
        // scanner.
        List<GameObject> targetList = TargetScanner.Instance.GetTargetListByTag("monster");
        if (targetList != null)
        {
            for (int i = 0, Max = targetList.Count; i < Max; i++)
            {
                GameObject tar = targetList[i];
                angle = GetTargetAngle(tar);

                // Folds left-side angles onto the right side, e.g. 120 becomes 60, so a single
                // window test serves both facings.
                if (angle > 90)
                {
                    angle = 180 - angle;
                }

                float dist = Mathf.Abs(tar.transform.position.x - model.x);

                Debug.Log("==== Target: [" + tar.name + "] Angle: " + angle + "\nDistance: " + dist);
                // Only monsters nearer horizontally than the best match so far, and more than 0.3
                // away, are considered. The fallback keepTarget can be one outside the angle
                // window, but only target inside the window tightens the distance bound.
                if (dist < distance && dist > 0.3f)
                {
                    keepTarget = tar;
                    if (angle < landAngleMax && angle > landAngleMin)
                    {
                        target = tar;
                        distance = dist;
                        Debug.Log("---- Target[" + tar.name + "] match==> dis:" + dist + " a: " + angle);
                    }
                }

            }
        }
        else
        {
            Debug.Log("TargetList was null");
        }

        if (target == null)
        {
            target = keepTarget;
        }
        if (target != null)
        {
            if (target.transform.position.x < this.model.transform.position.x)
            {
                model.SetBodyDirection(Role.Direction.Left);
            }
            else
            {
                model.SetBodyDirection(Role.Direction.Right);
            }
            OnFindShootTarget(target);
        }
        else
        {
            // With no target at all, the spread centres straight ahead: 0 degrees facing right or
            // 180 facing left.
            angle = 0;
            if (bodyDir == -1)
            {
                angle = 180;
            }

            this.InitShootAngleList(angle);

            StartAttack();
        }

    }

    private void OnFindShootTarget(GameObject target)
    {
        // This local variable hides the model field, so the rest of this method uses this.model to
        // reach the hero.
        GameObject model = this.model.GetMonsterModelObject(target);
        Debug.Log(">>>>>>>>>> Find Shoot Target: " + model.name);

        this.model.scanTarget = target;

        float dx = target.transform.position.x - this.model.x;
        if (dx < 0)
        {
            this.model.SetBodyDirection(Role.Direction.Left);
        }
        else
        {
            this.model.SetBodyDirection(Role.Direction.Right);
        }

        float angle = GetShootAngle(target);
        this.InitShootAngleList(angle);

        // With shootRangeX 7.2, a target more than 6.7 units away horizontally triggers a dash
        // before shooting.
        if (Mathf.Abs(dx) > shootRangeX - 0.5f)
        {
            StartMove();
        }
        else
        {
            StartAttack();
        }
    }

    /// <summary>
    /// 取得目標物角度
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private float GetTargetAngle(GameObject target)
    {
        Vector3 targetVec = target.transform.position - this.model.gameObject.transform.position;
        // Degrees measured from +x, in the range -180..180.
        float angle = Mathf.Atan2(targetVec.y, targetVec.x) * 180f / Mathf.PI;
        return angle;
    }
    /// <summary>
    /// 取得射擊角度(目標物不為可射擊角度時用最大值)
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private float GetShootAngle(GameObject target)
    {
        float angle = GetTargetAngle(target);

        float max = landAngleMax;
        // Facing right, the aim is clamped to -60..60.
        if (bodyDir == 1)
        {
            if (angle > max)
            {
                angle = max;
            }
            else if (angle < -max)
            {
                angle = -max;
            }
        }
        else
        {
            // Facing left, the limit is 120, so angles between 0 and 120 become 120 and angles
            // between -120 and 0 become -120; e.g. a target at 100 degrees is aimed at 120.
            max = 180 - landAngleMax;
            if (angle > 0)
            {
                if (angle < (max))
                {
                    angle = (max);
                }
            }
            else if (angle < 0)
            {
                if (angle > -(max))
                {
                    angle = -(max);
                }
            }
        }
        return angle;
    }


    //空中攻擊		//傳入目標物名稱
    private void OnFindTargetOnAir(GameObject obj)
    {

        float angle = 0;

        List<GameObject> targetList = TargetScanner.Instance.GetTargetListByTag("monster");
        if (targetList != null && targetList.Count > 0)
        {
            for (int i = 0, Max = targetList.Count; i < Max; i++)
            {
                GameObject tar = targetList[i];

                // Takes the first monster in list order whose x is greater than the hero's, not
                // the nearest one, and returns once it is found.
                if (tar.transform.position.x > this.model.transform.position.x)
                {
                    angle = GetShootAngle(tar);
                    InitShootAngleList(angle);
                    StartAttack();
                    return;
                }

            }
        }

        InitShootAngleList(inAirAngle);

        StartAttack();
    }

    //建立子彈
    private Bullet CreateBullet()
    {
        GameObject obj = BattleResourceManager.Instance.CreateUnitSkillEffect("Bullet");
        obj.name = "Bullet";
        Bullet bullet = obj.GetComponent<Bullet>();
        // Bullets travel at most the same shootRangeX used to decide whether to dash.
        bullet.flyingDistance = shootRangeX;
        bullet.transform.parent = this.model.effectsLayer.transform;

        return bullet;
    }

    //子彈煙硝
    private EffectShell CreateFireEffect()
    {
        GameObject effObj = BattleResourceManager.Instance.CreateUnitSkillEffect("GunFire");
        effObj.name = "FireEffect";
        EffectShell effect = effObj.AddComponent<EffectShell>();
        effect.transform.parent = this.gameObject.transform;
        effect.isAutoDestroy = false;

        return effect;
    }



    //準備移動
    private void StartMove()
    {
        model.PlayAnimation("Roll");
        HeroForceManager mng = model.forceManager;
        mng.movePowerX = movePowerX;
        mng.movePowerY = movePowerY;
        mng.moveTime = moveTime;

        // The dash ends within attackRange of the target and then calls StartAttack; the angle
        // list was already built for the target.
        mng.StartDashMoveRange(attackRange, new HeroForceManager.OnMoveEndDelegate(StartAttack));
    }

    //開始攻擊
    private void StartAttack()
    {
        if (!model.isLanding)
        {
            // In the air, the recoil pushes opposite to facing with an impulse of 25 units along
            // x, and the higher drag then damps the fall.
            Vector3 bf = new Vector3(-bodyDir * shootBackPower, 0, 0);
            model.isUsingGravity = true;
            model.rigidbody.AddForce(bf, ForceMode.Impulse);
            model.rigidbody.drag = fallingAirdrag;
        }

        float animationTime = model.PlayAnimation("SPAttack");
        StartCoroutine("OnShooting");

        StartFireEffect();
    }

    /// <summary>
    /// 顯示射擊特效
    /// </summary>
    private void StartFireEffect()
    {
        if (fireEffect == null)
        {
            fireEffect = CreateFireEffect();
        }
        fireEffect.Active = true;
        // The particle burst is delayed by 1 s, while placement and rotation below are applied at
        // once.
        Invoke("ShowFireEffect", 1);
        // Yaw of 90 degrees facing right and 270 facing left, so the muzzle effect points the way
        // the hero faces.
        float ang = 180 - bodyDir * 90;
        //粒子座標..
        fireEffect.transform.localPosition = new Vector3(bodyDir * 0.54f, 0.28f, -bodyDir * 0.2f);
        fireEffect.transform.localRotation = Quaternion.Euler(new Vector3(0f, ang, 0.0f));
        fireEffect.Active = true;
    }
    private void ShowFireEffect()
    {
        fireEffect.ShowParticleEffect(2f);
    }

    //射擊
    private IEnumerator OnShooting()
    {
        for (int i = 0; i < actNum; i++)
        {
            PlaySFX("Heroes/01 Gunman ATK");

            int id = Random.Range(0, shootAngleList.Count - 1);

            float angle = shootAngleList[id];

            // Removing the used angle shrinks the list by one per shot, so the actNum shots use
            // the actNum angles built by InitShootAngleList, in random order.
            shootAngleList.Remove(angle);			//刪除!
            Vector3 pos = this.model.transform.position + new Vector3(bodyDir * 0.7f, 0.4f, 0);
            Bullet bullet = CreateBullet();
            bullet.transform.position = pos;
            bullet.StartMove(shootPower, angle);
            bullet.onHitTarget = OnHitTarget;

            yield return new WaitForSeconds(actInterval);
        }

        StopCoroutine("OnShooting");

        AttacEnd();
    }
    
    //一般攻擊-打到目標物取得目標，記下錄istarget(){打到了})
	private void OnHitTarget(GameObject target, Vector3 pos)
	{
        switch (target.tag)
        {
        // Bullets that reach bounds or ground only log the position and deal no damage.
        case "bound":
        case "ground":
            Debug.Log("Bullet Hit Ground: " + pos);
            break;
		case "monster":
			model.OnHitMonster(bulletAp, target, pos);
			break;
		case "weakpoint":
            model.OnHitMonster(bulletAp, target, pos, true);
			break;
        case "item":
		case "trap":
			model.OnHitItem(target);
			break;
		}
	}


    private void AttacEnd()
    {
        // The fire effect is reused across attacks, since it is created with isAutoDestroy false,
        // so it is only deactivated here.
        fireEffect.Active = false;
        model.rigidbody.drag = 0;
        if (onActionEnd != null)
        {
            onActionEnd();
        }
    }
    #endregion
}
