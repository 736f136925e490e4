/*
 * A single button on the role wheel, placed on a circle of radius 280 at angle w. UpdateData
 * positions it; when w is within 0.2 of -0.75 it enlarges the button to 0.85 and fires onChoose
 * once, and outside that range it shrinks it to 0.55. Change advances w by a frame-scaled step
 * clamped to ±0.2 and then scaled by power. Taps report the index only after tutorial step 7.
 */
using UnityEngine;

public class UIRoleChooseChild : UIElement {
	public OnChooseRole onChoose;
	public OnTapRole onTap;

	public int index;
	public Hero hero;
	
	public GameObject btnObject;

	public float w;
	
	private float speed;

	private float x, y;
	private float r;

	public bool isChoose;

	void Awake(){
		Init();
	}
	
	public override void Init ()
	{
		base.Init();
		r = 280;
		AddButtonMessage(btnObject, "OnRoleTap");
	}
	
	public override void UpdateData ()
	{
		base.UpdateData();

		float x = Mathf.Cos(w) * r;
		float y = Mathf.Sin(w) * r;
		transform.localPosition = new Vector3(x, y, 0);
		
		// Positive angles are shifted down by 2π before the slot test, so w = 5.5 becomes about
		// -0.78 and counts as in the slot.
		float tempW = w>0?w-Mathf.PI*2:w;	
		if( Mathf.Abs(tempW + 0.75f) < 0.2f){
			if(isChoose == false){
				transform.localScale = Vector3.one * 0.85f;
				if(onChoose != null && hero != null){
					isChoose = true;
					onChoose(hero);
				}
			}
		}else{
			if(isChoose == true || transform.localScale == Vector3.one * 0.85f){
				transform.localScale = Vector3.one * 0.55f;
				isChoose = false;
			}			
		}

	}
	
	public void Change(float offset, float power){
		float tempOffset = offset * Time.deltaTime;
		if(tempOffset>0.2f){
			tempOffset = 0.2f;
		}else if(tempOffset<-0.2f){
			tempOffset = -0.2f;
		}
						
		tempOffset *= power;
					
		w = w + tempOffset;
		// The remainder keeps the sign of w, so w stays between -2π and 2π.
		w = w % (Mathf.PI*2);
	
		UpdateData();		
	}
	
	void OnRoleTap(){
		if(Global.UserData.tutorial > 7){
			if(onTap !=null){
				onTap(index);
			}
		}
	}
		
	public delegate void OnChooseRole(Hero hero);
	public delegate void OnTapRole(int index);
}
