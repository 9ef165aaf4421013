/*
 * Keeps a grid of time-limited global buffs in step with BuffMgr.TimeLimitedGlobalBuffList, using
 * the template item as the first pooled entry. UpdateTimeLimitBuff reuses pooled items, clones the
 * template for extra buffs and hides the surplus. It names items by number so the grid's custom
 * sort keeps list order. Enabling the object, or adding or removing a time-limited buff, triggers
 * that rebuild. The time event only refreshes countdowns on items already shown, spa buff expiry
 * shows a tip, and the work is skipped while the object is inactive in the hierarchy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TimeLimitBuffPanel : MonoBehaviour
{
    private const int NAME_INDEX = 2;  //因为展示对象有名字"Buffs"，所以通过名字排序时是第2个

    public UIGrid buffGrid;
    public TimeLimitBuff templateBuff;

    //用于显示的Buff节点（含模板节点）
    private List<TimeLimitBuff> _timeLimitBuffList = new List<TimeLimitBuff>();


    private void Awake()
    {
        if (buffGrid == null || templateBuff == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TimeLimitBuffPanel component not bind!");
            }
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;

        gameMgr.BuffMgr.OnGlobalBuffChangedEvent += OnGlobalBuffChanged;
        gameMgr.BuffMgr.TemporaryBuffTimeUpdateEvent += OnBuffTimeUpdate;

        gameMgr.HotSpringMgr.OnSpaBuffExpiredEvent += OnSpaBuffExpired;

        // The template itself is used as the first buff item instead of being kept hidden.
        _timeLimitBuffList.Add(templateBuff);

        // The custom sort compares item names as integers, so every child that the grid sorts
        // needs a numeric name.
        buffGrid.sorting = UIGrid.Sorting.Custom;
        buffGrid.onCustomSort += SortItem;
    }


    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (gameMgr != null)
        {
            gameMgr.BuffMgr.OnGlobalBuffChangedEvent -= OnGlobalBuffChanged;
            gameMgr.BuffMgr.TemporaryBuffTimeUpdateEvent -= OnBuffTimeUpdate;

            gameMgr.HotSpringMgr.OnSpaBuffExpiredEvent -= OnSpaBuffExpired;
        }
    }



    /// <summary>
    /// Rebuilding on enable picks up the changes that were skipped while the object was inactive.
    /// </summary>
    private void OnEnable()
    {
        UpdateTimeLimitBuff();
    }


    private void OnSpaBuffExpired(BuffSystemType buffType)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        // Buff types other than the two spa types leave the text index at 0.
        int desIndex = 0;

        if (buffType == BuffSystemType.NormalSpaBuff)
        {
            desIndex = 4012;   //"巴盆春暖到期提示"
        }
        else if (buffType == BuffSystemType.SpecialSpaBuff)
        {
            desIndex = 4010;  //"药浴时光到期提示"
        }

        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        alertMgr.OpenSimpleTips(LanUtil.GetLanStr(desIndex));
    }


    private void OnGlobalBuffChanged(GlobalBuffUpdateType type, bool isTimeLimited)
    {
        // Only additions or removals of time-limited buffs cause a rebuild; other update types and
        // buffs that are not time-limited are ignored.
        bool isEffectOn = isTimeLimited && (
            type == GlobalBuffUpdateType.Remove ||
            type == GlobalBuffUpdateType.Add);

        if (isEffectOn == false)
        {
            return;
        }

        UpdateTimeLimitBuff();
    }


    /// <summary>
    /// Refreshes the countdown of the first N pooled items, where N is the current data count; it
    /// neither adds nor hides items.
    /// </summary>
    private void OnBuffTimeUpdate()
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        List<BuffInfo> timeLimitedGlobalList = Singleton<GameManager>.Instance.BuffMgr.TimeLimitedGlobalBuffList;
        int dataCount = timeLimitedGlobalList.Count;

        for (int i = 0; i < dataCount; ++i)
        {
            TimeLimitBuff timeLimitBuff = _timeLimitBuffList[i];

            timeLimitBuff.UpdateBuffTime();
        }
    }


    //根据buff列表显示buff
    private void UpdateTimeLimitBuff()
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        List<BuffInfo> timeLimitedGlobalList = Singleton<GameManager>.Instance.BuffMgr.TimeLimitedGlobalBuffList;
        int dataCount = timeLimitedGlobalList.Count;
        TimeLimitBuff buffItem;

        // For example, three buffs with one pooled item reuse the template and clone two more,
        // named "2", "3" and "4"; a later rebuild with one buff hides the other two.
        for (int i = 0; i < dataCount; ++i)
        {
            BuffInfo info = timeLimitedGlobalList[i];

            if (i < _timeLimitBuffList.Count)
            {
                buffItem = _timeLimitBuffList[i];
            }
            else
            {
                Transform tf = templateBuff.transform;
                buffItem = (TimeLimitBuff)GameObject.Instantiate(templateBuff, tf.position, tf.rotation);
                buffItem.transform.parent = tf.parent;
                buffItem.transform.localScale = tf.localScale;

                _timeLimitBuffList.Add(buffItem);
            }

            buffItem.SetBuff(info.Id);
            buffItem.gameObject.SetActive(true);
            buffItem.name = (i + NAME_INDEX).ToString();
        }

        dataCount = _timeLimitBuffList.Count;

        for (int i = timeLimitedGlobalList.Count; i < dataCount; ++i)
        {
            _timeLimitBuffList[i].gameObject.SetActive(false);
        }

        buffGrid.Reposition();
    }


    /// <summary>
    /// Parses the numeric names set in UpdateTimeLimitBuff and orders the items ascending.
    /// </summary>
    private static int SortItem(Transform a, Transform b)
    {
        int childIndex1 = Convert.ToInt32(a.name);
        int childIndex2 = Convert.ToInt32(b.name);

        return childIndex1.CompareTo(childIndex2);
    }
}
