/*
 * Shows who received a given gang bag. On open it takes the bag id passed as the open parameter,
 * fetches the receive record from GangBagMgr and fills a pooled UIGrid with
 * GangBagReceiverInstance rows. The grid uses a custom sort on each row's Index, so the row order
 * follows the order of the record's InfoList.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangBagDetailPanel : MonoBehaviour
{
    public GangBagReceiverInstance receiverTemplate;
    public UIGrid grid;
    public UIScrollView scrollView;
    public GameObject noTakerDescription;

    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Grows as needed and is never shrunk; rows past the current receiver count are deactivated.
    /// Unlike the apply list, the template is not part of the pool.
    /// </summary>
    private List<GangBagReceiverInstance> _receiverInstanceList = new List<GangBagReceiverInstance>(); 

    private void Awake()
    {
        if (receiverTemplate == null || grid == null || scrollView == null || noTakerDescription == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort += SortBagReceiver;

        receiverTemplate.gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        // The open parameter must be a boxed long; any other type throws InvalidCastException on
        // this unboxing.
        long bagTimeId = (long)param;
        UpdateDetail(bagTimeId);

        scrollView.ResetPosition();
    }

    private static int SortBagReceiver(Transform a, Transform b)
    {
        GangBagReceiverInstance receiver1 = a.GetComponent<GangBagReceiverInstance>();
        GangBagReceiverInstance receiver2 = b.GetComponent<GangBagReceiverInstance>();
        // Orders rows by ascending Index, the position that SetReceiverInfo gave each row.
        return receiver1.Index < receiver2.Index ? -1 : 1;
    }

    private void UpdateDetail(long bagId)
    {
        GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        GangBagGetInfo getInfo = mgr.FindGangBagGetInfoById(bagId);
        // When no record exists, the rows and the empty-state text keep whatever the previous bag
        // showed.
        if (getInfo == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Cannot find viewDetail, bagId: {0}", bagId));
            }
            return;
        }

        int bagType = getInfo.BagType;
        List<GangBagReceiveInfo> receiverInfos = getInfo.InfoList;
        noTakerDescription.SetActive(receiverInfos.Count <= 0);

        int nowCount = receiverInfos.Count;
        int originCount = _receiverInstanceList.Count;
        Transform templateTrans = receiverTemplate.transform;
        Transform parentTrans = grid.transform;
        // Example: with 2 pooled rows and 5 receivers, 3 rows are created; a later bag with 1
        // receiver reuses row 0 and hides rows 1 to 4.
        if (originCount < nowCount)
        {
            for (int i = originCount; i < nowCount; ++i)
            {
                GangBagReceiverInstance receiverInstance = GameObject.Instantiate(receiverTemplate) as GangBagReceiverInstance;
                Transform getTrans = receiverInstance.transform;
                getTrans.parent = parentTrans;
                getTrans.localScale = templateTrans.localScale;
                _receiverInstanceList.Add(receiverInstance);
            }
        }

        originCount = _receiverInstanceList.Count;
        for (int i = 0; i < originCount; ++i)
        {
            GangBagReceiverInstance receiverInstance = _receiverInstanceList[i];
            if (i < nowCount)
            {
                receiverInstance.SetReceiverInfo(i,bagType,receiverInfos[i]);
                receiverInstance.gameObject.SetActive(true);
            }
            else
            {
                receiverInstance.gameObject.SetActive(false);
            }
        }

        grid.Reposition();
    }
}
