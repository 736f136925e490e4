/*
 * Runs a single reward column: it stacks count icons, removes them one at a time by tap or by a
 * timed coroutine, and reports each step through callbacks. Each elimination hides the bottom
 * icon, slides the rest down, plays a star-line effect, calls onRewardCheck at once and calls
 * onReward 0.7 s later; onRewardOver marks the column finished. UpdateData must run after count,
 * value and type are set. isPause, driven by two broadcast events, holds back both the coroutine
 * and the finish report.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class UIBattleOverFunnel : UIElement {
    public delegate void OnGetReward(string type, int value);
    public OnGetReward onReward;
    public OnGetReward onRewardCheck;
    public GUIController.BtnCallBack onBtnTap;
    public GUIController.BtnCallBack onContentTap;
    public GUIController.OnOverDelegate onRewardOver;

	public GameObject content;
	public GameObject btnObject;
	public UILabel countLab;
	public UILabel getLab;
	/// <summary>
	/// Seconds between automatic eliminations; 0 means up to three per frame.
	/// </summary>
	public float autoRuntime;
	public List<GameObject> itemList;
	/// <summary>
	/// Index of the next icon to remove, which is also the number removed so far; UpdateData resets
	/// it to 0.
	/// </summary>
	public int eliminateCount;
	/// <summary>
	/// True once GetAll has started; it decides whether the finish report comes from ContinuousMove
	/// or from each DelayReward.
	/// </summary>
	public bool isContinuous;

	public int count;
	public int value;
	public string type;

	bool isMoving;
	/// <summary>
	/// Flips on every elimination to alternate between the two clips of each pair.
	/// </summary>
	bool rightStarLine;
	bool isPause;

    void Awake() {
        Init();
    }

	public override void Init(){
		base.Init();

		RegistEvents();

		AddButtonMessage(btnObject, "OnBtnTap");
		AddButtonMessage(content, "OnBtnTap");

        isPause = false;

        isContinuous = false;
    }

	public override void UpdateData (){
		base.UpdateData();

		// Refilling resets the speed and the mode, so an earlier GetAll or acceleration does not
		// carry over.
		autoRuntime = 0.2f;
		isContinuous = false;

		itemList = new List<GameObject>();

		for(int i=0; i<count; i++){
			GameObject item = CreateGameObject("UI/UIBattleExpIcon");
			item.transform.parent = content.transform;
			// Icons stack upward 80 units apart from y = -100: with count 3 they sit at -100, -20
			// and 60, and Elimination shifts the remaining ones down by the same 80.
			item.transform.localPosition = new Vector3(0, -100 +(i*80), 0);
			item.transform.localScale = Vector3.one;
			itemList.Add(item);

			// A value of 1 leaves the per-icon label blank; larger values show the number.
			if(value==1){
				item.transform.FindChild("Count").GetComponent<UILabel>().text = string.Empty;
			}else{
				item.transform.FindChild("Count").GetComponent<UILabel>().text = value.ToString();
			}

			string iconName = "BattleExp" + type;
			UISprite iconSprite = item.transform.FindChild("Icon").GetComponent<UISprite>();
			iconSprite.spriteName = iconName;
            iconSprite.MakePixelPerfect();
		}

		countLab.text = count.ToString();

		eliminateCount = 0;

		// The button pulses only when there is something to take; ChargeMaxButton removes the
		// effect once the column is empty.
		if(count > 0) btnObject.AddComponent<UIScaleEffect>();

        ChargeMaxButton();
	}

	//__________________________________________________________________________

	public void GetAll(){
		// Continuous mode is set before the coroutine starts, so DelayReward stops reporting over
		// after each item.
		isContinuous = true;
		StartCoroutine("ContinuousMove");
	}

	void OnBtnTap(){
        if (eliminateCount < itemList.Count) Elimination();
	}


	IEnumerator ContinuousMove(){
		isMoving = true;

		int eCount = 0;
		// With count 0 the loop is skipped and onRewardOver is raised at once, which lets the
		// chain pass through empty columns.
		while(eliminateCount < itemList.Count ){
            while (isPause ) {
                yield return new WaitForSeconds(0.2f);
            }
			Elimination();

			if(autoRuntime == 0f){
				eCount++;
				if(eCount %3 ==0){
					yield return null;
				}
			} else {
            	yield return new WaitForSeconds(autoRuntime);
			}
		}
        while (isPause ) {
            yield return new WaitForSeconds(0.2f);
        }
		// Raised right after the last elimination, while the delayed onReward calls for the final
		// items may still be pending.
		if(onRewardOver!=null) onRewardOver(this.gameObject);

		isMoving = false;
	}

	void Elimination(){
		// Does nothing once every icon is gone, so extra taps are ignored.
		if(itemList.Count>0 && eliminateCount < itemList.Count){
			GameObject item = itemList[eliminateCount];
			item.SetActive(false);

			// Only active icons move, so each removal brings the next icon down into the lowest
			// slot.
			foreach(GameObject i in itemList){
				if(i.activeSelf) {
                    TweenPosition.Begin(i, 0.15f, i.transform.localPosition - new Vector3(0, 80, 0));
				}
			}

			eliminateCount++;
			countLab.text = (count - eliminateCount).ToString();
			
			string animName = string.Empty;
			switch(type){
				case "Weapon":
					// For stat columns whose experience has reached need_exp, the coin variant of
					// the clip is used and Max! is shown; chest columns use the same plain clips
					// as their paired stat.
					if(Global.CurrentStageInfo.tempData.weaponVO.item_exp >= Global.CurrentStageInfo.tempData.weaponVO.need_exp){
						if(rightStarLine){
							animName = "StarLineCoin2";
						}else{
							animName = "StarLineCoin1";
						}
						getLab.text = "Max!";
					} else {
						if(rightStarLine){
							animName = "StarLine2";
						}else{
							animName = "StarLine1";
						}
					}
					break;
				case "Chest1":
					if(rightStarLine){
						animName = "StarLine2";
					}else{
						animName = "StarLine1";
					}
					break;
				case "Crown":
					if(Global.CurrentStageInfo.tempData.acceVO.item_exp >= Global.CurrentStageInfo.tempData.acceVO.need_exp){
						if(rightStarLine){
							animName = "StarLineCoin4";
						}else{
							animName = "StarLineCoin3";
						}
						getLab.text = "Max!";
					} else {
						if(rightStarLine){
							animName = "StarLine4";
						}else{
							animName = "StarLine3";
						}
					}
					break;
				case "Chest2":
					if(rightStarLine){
						animName = "StarLine4";
					}else{
						animName = "StarLine3";
					}
					break;
				case "Follower":
					if(Global.CurrentStageInfo.tempData.princessVO.item_exp >= Global.CurrentStageInfo.tempData.princessVO.need_exp){
						if(rightStarLine){
							animName = "StarLineCoin6";
						}else{
							animName = "StarLineCoin5";
						}
						getLab.text = "Max!";
					} else {
						if(rightStarLine){
							animName = "StarLine6";
						}else{
							animName = "StarLine5";
						}
					}
					break;
				case "Chest3":
					if(rightStarLine){
						animName = "StarLine6";
					}else{
						animName = "StarLine5";
					}
					break;
				default:
					break;
			}

			ChargeMaxButton();

			if(!string.IsNullOrEmpty(animName)){
                ParticleEffect("StarRunLine").GetComponent<Animation>().Play(animName);
                AudioController.Instance.AddSound("UI/06 Comet sparkle");
			}
			rightStarLine = !rightStarLine;

			// The check call is immediate; the reward itself is delivered through DelayReward 0.7
			// s later.
			onRewardCheck(type, value);

			Invoke("DelayReward", 0.7f);
		}
	}

	void DelayReward(){
		if( onReward!=null ) onReward(type, value);
		// In tap mode every delivered reward reports over, and the owner decides whether all
		// columns are done.
		if(!isContinuous) {
			StartCoroutine("DelayOver");
		}
	}

	IEnumerator DelayOver(){
        while (isPause ) {
            yield return new WaitForSeconds(0.2f);
        }
		if(onRewardOver!=null) onRewardOver(this.gameObject);
	}

	//________________________________________ event
	void RegistEvents(){
		AddListener("play_animation", _OnPlayAnimation);
		AddListener("pause_animation", _OnPauseAnimation);
	}

	void _OnPlayAnimation(object obj){
		isPause = false;
	}

	void _OnPauseAnimation(object obj){
		isPause = true;
	}

    void ChargeMaxButton() {
        bool isMax = false;
		switch(type){
            case "Weapon":
                if(Global.CurrentStageInfo.tempData.weaponVO.item_exp >= Global.CurrentStageInfo.tempData.weaponVO.need_exp){
                    isMax = true;
                }
                break;
            case "Crown":
                if(Global.CurrentStageInfo.tempData.acceVO.item_exp >= Global.CurrentStageInfo.tempData.acceVO.need_exp){
                    isMax = true;
                }
				break;
			case "Follower":
                if(Global.CurrentStageInfo.tempData.princessVO.item_exp >= Global.CurrentStageInfo.tempData.princessVO.need_exp){
                    isMax = true;
                }
				break;
			default:
				break;
		}

        if(isMax){
            getLab.text = "Max!";
		}else{
            getLab.text = "Get!";
        }

		// Once the last icon is gone, the pulse and scale tweens are removed and the button
		// returns to normal size.
		if(count>0 && eliminateCount == count){
			Destroy(btnObject.GetComponent<UIScaleEffect>());
			Destroy(btnObject.GetComponent<TweenScale>());
			btnObject.transform.localScale = Vector3.one;
		}
		
		// Empty! overrides Max! or Get!, including for a column filled with count 0.
		if(count == eliminateCount){
			getLab.text = "Empty!";
		}
    }

}
