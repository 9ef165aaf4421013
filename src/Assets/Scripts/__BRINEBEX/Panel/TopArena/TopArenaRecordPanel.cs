/*
 * Shows the player's arena fight records in a recycled scroll list and opens a detail panel for
 * the record a row reports. Row components are collected whenever the wrap content builds or adds
 * item objects, and each row's CheckEvent is hooked up to open the detail panel with its record
 * id. The list is rebuilt when the panel starts opening, and again when the manager reports
 * changed records while the panel is open. Rows read the manager's FightRecords list directly and
 * are filled only while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class TopArenaRecordPanel : MonoBehaviour
{
    public UIWrapContent wrapRecord;
    public UIScrollView scrollView;
    public UILabel labelNoRecord;

    /// <summary>
    /// Row components in the order the wrap content reported them. OnUpdateItem indexes this list
    /// by wrapIndex.
    /// </summary>
    List<TopArenaRecordItem> _recordList = new List<TopArenaRecordItem>();
    private OpenClosePanel _openClosePanel;

    void Awake()
    {
        if (wrapRecord == null || scrollView == null || labelNoRecord == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TopArenaRecordPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        wrapRecord.onInitializeItem += OnUpdateItem;
        wrapRecord.OnInitItemList += OnInitItemList;
        wrapRecord.OnAddItemEvent += OnAddItem;

        Singleton<GameManager>.Instance.TopArenaMgr.FightRecordsChangedEvent += OnFightRecordsChanged;
    }

    void OnDestroy()
    {
        if (wrapRecord != null)
        {
            wrapRecord.onInitializeItem -= OnUpdateItem;
            wrapRecord.OnInitItemList -= OnInitItemList;
            wrapRecord.OnAddItemEvent -= OnAddItem;
        }
        
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.TopArenaMgr.FightRecordsChangedEvent -= OnFightRecordsChanged;
        }

        // Detach the detail handler from every collected row so the rows stop calling into this
        // destroyed panel.
        UnInitRecordList();
    }

    private void OnFightRecordsChanged()
    {
        // Changes that arrive while the panel is closed are ignored, because OnPanelStartOpen
        // rebuilds the list on the next open.
        if (!_openClosePanel.IsOpened) return;

        SetAllRecordList();
    }

    private void UnInitRecordList()
    {
        for (int index = 0; index < _recordList.Count; ++index)
        {
            _recordList[index].CheckEvent -= OnCheckDetailRecordInfo;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        SetAllRecordList();
        scrollView.ResetPosition();
    }

    private void OnCheckDetailRecordInfo(long recordId)
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.TopArenaRecordDetailPanel, false, recordId);
    }

    private void SetAllRecordList()
    {
        List<TopArenaFightRecord> fightRecords = Singleton<GameManager>.Instance.TopArenaMgr.FightRecords;
        labelNoRecord.text = LanUtil.GetLanStr(104502);
        // With zero records the no-record label is shown and MaxIndex becomes -1.
        labelNoRecord.gameObject.SetActive(fightRecords.Count == 0);
            
        // If the count is unchanged, only the visible rows are refreshed. Otherwise assigning
        // MaxIndex resizes the list, so 4 records set MaxIndex to 3.
        if (wrapRecord.MaxIndex == fightRecords.Count - 1)
        {
            wrapRecord.ForceUpdateItemList();
        }
        else
        {
            wrapRecord.MaxIndex = fightRecords.Count - 1;
        }
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened) return;

        List<TopArenaFightRecord> fightRecords = Singleton<GameManager>.Instance.TopArenaMgr.FightRecords;
        // wrapIndex picks the row object, and realIndex picks the record that row should now
        // display.
        _recordList[wrapIndex].SetRecordData(fightRecords[realIndex]);
    }

    private void OnInitItemList()
    {
        _recordList.Clear();

        List<Transform> itemList = wrapRecord.ItemList;
        for (int index = 0; index < itemList.Count; index++)
        {
            Transform itemTransform = itemList[index];
            TopArenaRecordItem remodelItem = itemTransform.GetComponent<TopArenaRecordItem>();
            remodelItem.CheckEvent += OnCheckDetailRecordInfo;
            _recordList.Add(remodelItem);
        }
    }

    private void OnAddItem(Transform item)
    {
        TopArenaRecordItem remodelItem = item.GetComponent<TopArenaRecordItem>();
        remodelItem.CheckEvent += OnCheckDetailRecordInfo;
        _recordList.Add(remodelItem);
    }
}
