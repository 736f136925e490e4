/*
 * Pages a clipped panel between the children of its "Grid" child. Run schedules StartToRun, which
 * fills itemList from the grid, shares the list with the UICenterOnScrollList and starts Check
 * every 0.3 s. Check refreshes the previous/next flags and arrow buttons and raises indexChangeDel
 * when the centred index changes. The tap handlers and MoveTo methods start the Move coroutine.
 * Move waits for the panel to settle, then eases clipRange onto the target item while freeze
 * blocks further moves. Update offsets the transform against the clip range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class UIScrollList : UIElement
{
    public GameObject previousObject;
    public GameObject nextObject;
    /// <summary>
    /// When true, stepping past either end wraps to the other end, and Check leaves the arrow
    /// buttons' visibility alone.
    /// </summary>
    public bool isLoop = true;

    public List<GameObject> itemList;

    public UICenterOnScrollList uiCenter;

    UIPanel uiPanel;

    /// <summary>
    /// True for the whole of Move. The tap handlers and both MoveToTarget overloads ignore requests
    /// while it is set; the in-range path of MoveToNext and MoveToPrevious starts Move without
    /// checking it.
    /// </summary>
    bool freeze;

    public bool isPrevious;
    public bool isNext;

    Vector3 initPanelPosition;
    /// <summary>
    /// Index seen by the previous Check, so indexChangeDel fires only on a change. It starts at 0,
    /// so staying on item 0 raises no event.
    /// </summary>
    int lastestIndex;

    public delegate void OnIndexChange(int index);

    public OnIndexChange indexChangeDel;

    void Awake()
    {
        Init();
    }

    public override void Init()
    {
        base.Init();
        itemList = new List<GameObject>();
        uiPanel = GetComponent<UIPanel>();
        uiCenter = transform.FindChild("Grid").GetComponent<UICenterOnScrollList>();
        // Captured once; Update subtracts the clip offset from this origin every frame.
        initPanelPosition = transform.localPosition;

        if (previousObject != null)
        {
            AddButtonMessage(previousObject, "OnPreviousTap");
        }
        if (nextObject != null)
        {
            AddButtonMessage(nextObject, "OnNextTap");
        }
    }

    void Update()
    {
        // Moving the panel opposite to clipRange keeps the visible window at its original spot
        // while the content slides under it. For example, clipRange.x of 800 places the panel 800
        // units left of its start.
        transform.localPosition = initPanelPosition - new Vector3(uiPanel.clipRange.x, uiPanel.clipRange.y, 0);
    }

    void Check()
    {
        if (uiCenter.index > 0)
        {
            isPrevious = true;
        }
        else
        {
            isPrevious = false;
        }

        if (uiCenter.index < itemList.Count - 1)
        {
            isNext = true;
        }
        else
        {
            isNext = false;
        }

        if (!isLoop)
        {
            if (previousObject != null)
            {
                if (isPrevious)
                {
                    previousObject.SetActive(true);
                }
                else
                {
                    previousObject.SetActive(false);
                }
            }

            if (nextObject != null)
            {
                if (isNext)
                {
                    nextObject.SetActive(true);
                }
                else
                {
                    nextObject.SetActive(false);
                }
            }
        }

        // With zero or one item both arrows are hidden, even in loop mode.
        if (itemList.Count <= 1)
        {
            if (previousObject != null)
            {
                previousObject.SetActive(false);
            }
            if (nextObject != null)
            {
                nextObject.SetActive(false);
            }
        }

        if (lastestIndex != uiCenter.index)
        {
            if (indexChangeDel != null)
            {
                indexChangeDel(uiCenter.index);
            }
        }
        lastestIndex = uiCenter.index;
    }

    private void StartToRun()
    {

        // Stops any earlier Check loop, so repeated Run calls do not stack timers.
        CancelInvoke("Check");
        if (reloadItems)
        {
            itemList.Clear();

            int count = transform.FindChild("Grid").childCount;
            if (itemList.Count != count)
            {
                itemList.Clear();
                for (int i = 0; i < count; i++)
                {
                    itemList.Add(transform.FindChild("Grid").GetChild(i).gameObject);
                }
            }
        }

        uiCenter.itemList = itemList;

        InvokeRepeating("Check", 0, 0.3f);
    }

    bool reloadItems;

    public void Run(bool reloadItems = true)
    {
        this.reloadItems = reloadItems;

        // Defers StartToRun by one frame's duration. Unity destroys objects at the end of the
        // frame, so children removed this frame are gone before the grid is counted.
        Invoke("StartToRun", Time.deltaTime);
    }

    public void OnPreviousTap()
    {
        if (!freeze)
        {
            MoveToPrevious(0.2f);
        }
    }
    public void OnNextTap()
    {
        if (!freeze)
        {
            MoveToNext(0.2f);
        }
    }

    public void MoveToNext(float time)
    {
        if (uiCenter.index < itemList.Count - 1)
        {
            int i = uiCenter.index + 1;
            StartCoroutine(Move(i, time));
        }
        else
        {
            if (isLoop)
            {
                // Wrapping jumps to the first item with time 0, so it snaps instead of easing.
                MoveToTarget(0);
            }
        }
    }

    public void MoveToPrevious(float time)
    {
        if (uiCenter.index > 0)
        {
            int i = uiCenter.index - 1;
            StartCoroutine(Move(i, time));
        }
        else
        {
            if (isLoop)
            {
                MoveToTarget(itemList.Count - 1);
            }
        }
    }

    public void MoveToTarget(int index)
    {
        if (!freeze)
        {
            StartCoroutine(Move(index, 0));
        }
    }

    public void MoveToTarget(int index, float time)
    {
        if (!freeze)
        {
            StartCoroutine(Move(index, time));
        }
    }

    public IEnumerator Move(int index, float time)
    {
        freeze = true;

        bool stopMoving = false;
        // Samples clipRange every 0.02 s and continues only once x and y match between two
        // samples, meaning any drag or spring has come to rest.
        while (!stopMoving)
        {
            Vector4 lastVec4 = uiPanel.clipRange;
            yield return new WaitForSeconds(0.02f);
            Vector4 nextVec4 = uiPanel.clipRange;

            if (lastVec4.x == nextVec4.x && lastVec4.y == nextVec4.y)
            {
                stopMoving = true;
            }
        }

        int childCOunt = transform.FindChild("Grid").childCount;
        // Rebuilds itemList if the grid's child count changed. Clear and Add mutate the same list
        // object that uiCenter received in StartToRun.
        if (itemList.Count != childCOunt)
        {
            itemList.Clear();
            for (int i = 0; i < childCOunt; i++)
            {
                itemList.Add(transform.FindChild("Grid").GetChild(i).gameObject);
            }
        }

        // index must lie within 0..itemList.Count-1.
        Vector3 targetPosition = itemList[index].transform.localPosition;

        int nowIndex = uiCenter.index;
        if (time > 0)
        {
            //通常版

            //clipRangeとの差分をとり
            Vector4 difference = new Vector4(targetPosition.x, targetPosition.y, 0.0f, 0.0f) - uiPanel.clipRange;
            float runTimes = time;
            // Steps in 0.03 s increments, each adding the gap divided by time/0.03. With time 0.2
            // the loop runs 7 times (i = 0 to 0.18), each adding the gap divided by about 6.67, so
            // about 105% of the gap is covered before the final assignment below.
            for (float i = 0; i < runTimes; i += 0.03f)
            {
                //差分を徐々に加算していく
                uiPanel.clipRange += new Vector4(difference.x / (runTimes / 0.03f), difference.y / (runTimes / 0.03f), 0, 0);
                //表示画面をずらす場合、画面も徐々に移動
                transform.localPosition -= new Vector3(difference.x, difference.y, 0.0f) / (runTimes / 0.03f);
                yield return new WaitForSeconds(0.03f);
            }
        }
        // Places the clip exactly on the target and keeps its size (z, w). With time 0 this is the
        // only step, so the jump is immediate.
        uiPanel.clipRange = new Vector4(targetPosition.x, targetPosition.y,uiPanel.clipRange.z, uiPanel.clipRange.w);

        freeze = false;
    }
}
