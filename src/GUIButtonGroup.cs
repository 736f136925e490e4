/*
 * Attaches click forwarding to named children of a panel and pops them in with a scale tween.
 * BindButtonList must run before Show, because Show walks the list it builds. Each child that is
 * found gets a UIButtonMessage aimed at the given target and method name, and Show restarts the
 * grow animation of every bound child.
 */
using UnityEngine;
using System.Collections.Generic;

//按钮组基类：负责多个按钮的绑定、交互

public class GUIButtonGroup : GUIBasePanel {
    private List<GameObject> _btnList;

	public GUIButtonGroup()
	{

	}

	/// <summary>
	/// 绑定按钮列表
	/// </summary>
	/// <param name="list">List.</param>
	/// <param name="target">Target.</param>
	/// <param name="functionName">Function name.</param>
	public void BindButtonList(List<string> list, GameObject target, string functionName)
	{
		_btnList = new List<GameObject>();

		for(int i = 0 ; i < list.Count ; i++)
		{
            string name = list[i];
            // 寻找子对象，挂载脚本
            Transform subTrans = gameObject.transform.Find(name);
			// Names with no matching child are skipped, so the list can end up shorter than the
			// input.
			if(subTrans != null)
			{
				GameObject subNode = subTrans.gameObject;
				UIButtonMessage btn = subNode.AddComponent<UIButtonMessage>();
				btn.target = target;
				btn.functionName = functionName;
				
				_btnList.Add(subNode);
			}
		}
	}

    public override void Show()
    {
        Debug.Log("GameObject["+gameObject.name+"]Show. List:["+ _btnList.Count +"]");

        base.Show();
        for (int i = 0, j = _btnList.Count; i < j; i++)
        {
            GameObject child = _btnList[i];
            SetItemScaleEnlarge(child);
        }
    }
	

    //初始化界面....
	protected virtual void Init()
	{

    }

    //按钮动效：放大
    protected void SetItemScaleEnlarge(GameObject item)
    {
        // Starting from zero scale, the tween grows the item to full size over 0.2 seconds with
        // ease-out.
        item.transform.localScale = Vector3.zero;
        
        Debug.Log("Set Scale: " +item.name);

        TweenScale ts = TweenScale.Begin(item, 0.2f, Vector3.one);
        ts.method = UITweener.Method.EaseOut;
    }

}
