/*
 * Shows type-1 system messages as a horizontal strip of UINewsChild cards inside a scroll list.
 * Open builds the cards, then a coroutine downloads each missing picture in turn and refreshes its
 * card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UINewsView : UIContainer
{
	public UILabel messageLab;
	public GameObject contentObject;
	public GameObject gridObject;
	
	private List<UINewsChild> itemListContent;
	private UIScrollList scrollList;
	
	void Awake()
	{
		Init();
	}
	
	public override void Init()
	{
		base.Init();
	}
	
	public override void Open()
	{
		base.Open ();
		itemListContent = new List<UINewsChild>();
		List<SystemMessageVO> voList = GameConfig.GetSystemMessageByType(1);
		// With no message list the view closes straight away and builds nothing.
		if(voList == null){
			Closed();
			return;
		}
		for(int i = 0; i < voList.Count; i++){
			SystemMessageVO vo = voList[i];
			GameObject go = CreateGameObject("UI/UINewsChild");
			go.transform.parent = gridObject.transform;
			// Cards are spaced 580 units apart along x, in list order.
			go.transform.localPosition = new Vector3(580 * i,0,-1);
			go.transform.localScale = Vector3.one;
			
			UINewsChild child = go.GetComponent<UINewsChild>();
			child.vo = vo;
			child.UpdateData();
			itemListContent.Add(child);
		}
		
		scrollList = contentObject.GetComponent<UIScrollList>();
		scrollList.Run(true);
		MoveIn();
		StartCoroutine("StartLoadTexture");
	}
	
	public override void Closed()
	{
		base.Closed ();
		GUIController.Instance.OnNewsClose();
	}
	
	IEnumerator StartLoadTexture()
	{
		foreach(UINewsChild child in itemListContent){
			if(child.vo.PicTex == null){
				WWW www = new WWW(child.vo.ImgUrl);
				// Downloads run one at a time. A failed download or missing texture leaves that
				// card without a picture and moves on to the next.
				yield return www;
				if(string.IsNullOrEmpty(www.error) && www.texture != null){
					child.vo.PicTex = www.texture;
					child.UpdateData();
				}
			}
		}
	}
}
