/*
 * Every fifteenth frame, finds which entry of itemList lies horizontally closest to the parent
 * panel's clip centre, stores its index and object, and reports the index through onMoveEnd. Start
 * fetches the parent and its UIPanel, which Update needs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICenterOnScrollList : MonoBehaviour {
	public delegate void MoveEnd(int index);
	
	public int index;
	public UnityEngine.GameObject targetObject;
	public object parameter;
	public List<UnityEngine.GameObject> itemList;
	
	private UIPanel parentPanel;
	private UnityEngine.Transform parent;
	private float targetX;
	public MoveEnd onMoveEnd;
	
	private void Start () {
		parent = transform.parent;
		parentPanel = parent.GetComponent<UIPanel>();
	}
	
	private void Update () {//每隔15帧进行一次处理
		if(Time.frameCount % 15 == 0) {
			if(parent != null && itemList != null) {
				targetX = parentPanel.clipRange.x;
				
				float minDist = 9999;
				// onMoveEnd fires each time a closer item is found during the scan, not once at
				// the end, so the last call holds the final index. Example: items at x 0 and 800
				// with clip x 700 report 0, then 1.
				for(int i = 0; i < itemList.Count; i ++) {
					Transform child = itemList[i].transform;
					if(Mathf.Abs(child.localPosition.x - targetX) < minDist) {
						index = i;
						targetObject = child.gameObject;
						minDist = Mathf.Abs(child.localPosition.x - targetX);
						
						if(onMoveEnd != null) {
							onMoveEnd(index);
						}
					}
				}
			}
		}
	}
}
