/*
 * Shows the full text and attachments of one mail when its OpenClosePanel starts opening. The open
 * parameter is the mail id, which is used to fetch MailInfo from MailMgr and fill the labels.
 * Attachments are split into an item list and a currency list, and each list fills its own grid
 * from a pool of icons cloned from the grid's first child. The pick button asks MailMgr for the
 * attachments when there are any, then always closes the panel. The _mailId and _hasAttach values
 * that the button reads are set when the panel opens, so a click relies on that open having
 * happened first.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
///     邮件内容
/// </summary>
public class MailContent : MonoBehaviour
{

    public UILabel labTitle;               //主题

    public UILabel labContent;             //内容

    public UILabel labSender;              //发件人

    public UILabel labTime;                //签发时间

    public UILabel labBtn;                 //按钮

    public UIButton btnPick;               //领取/关闭

    public UISprite annexTitle;            //附件

    public UITable table;

    public UIGrid gridReward;              //装备记录   

    public UIGrid gridCurrency;            //货币记录
    public UIWidget reward;                //试玩卡
    public UIWidget currency;              //货币


    /// <summary>
    /// Pool of reward icons, in grid order; index 0 doubles as the clone template.
    /// </summary>
    private List<ItemIconInfo> _rewardIcons;
    private ItemIconInfo _templateIcon;

    /// <summary>
    /// Pool of currency icons, reused across mails; entries past the current attachment count are
    /// hidden, not destroyed.
    /// </summary>
    private List<IconController> _currencyIcons;
    private IconController _currencyIcon;
    private OpenClosePanel _openClosePanel;

    private long _mailId;
    private bool _hasAttach;
    /// <summary>
    /// Both lists are reused and cleared on every open rather than reallocated.
    /// </summary>
    private List<ItemInfo> _itemList = new List<ItemInfo>();
    private List<ItemInfo> _currencyList = new List<ItemInfo>();

    void Awake()
    {

        if (labTitle == null || labContent == null || labSender == null || labTime == null || labBtn == null
        || btnPick == null || annexTitle == null
        || gridReward == null || gridCurrency == null || table == null
        || reward == null || currency == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MailContent component not bind");
            }
        }
        _currencyIcons = new List<IconController>();
        // Each grid must hold at least one icon child when loaded, because element [0] is taken as
        // the template and an empty list would throw here.
        gridCurrency.GetComponentsInChildren<IconController>(_currencyIcons);
        _currencyIcon = _currencyIcons[0];

        _rewardIcons = new List<ItemIconInfo>();
        gridReward.GetComponentsInChildren(_rewardIcons);
        _templateIcon = _rewardIcons[0];

        _openClosePanel = GetComponent<OpenClosePanel>();

        _openClosePanel.OnOpenStartEvent += OnOpenPanelStart;

        EventDelegate.Add(btnPick.onClick, OnPickRewards);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
    }
    void OnOpenPanelStart(object param)
    {
        // The open parameter is unboxed as long, so the panel must be opened with a boxed long
        // mail id (MailPanel passes one); any other type throws InvalidCastException.
        UpdataMailContent((long)param);
    }

    void OnPickRewards()
    {
        if (_hasAttach)
        {
            ItemInfo lackItem;
            // lackItem is read only on the FullItem result, where it names the item that could not
            // be received; that item's localized name is formatted into tip string 129381.
            if (Singleton<GameManager>.Instance.MailMgr.ReqGetMailAttach(_mailId, out lackItem) == MailMgr.GetAttachRsult.FullItem)
            {
                var config = Singleton<ConfigManager>.Instance.Item.GetConfigById(lackItem.ItemId);
                string content = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(config.ItemName));
                Singleton<AlertMgr>.Instance.OpenSimpleTips(content, null);
            }
        }
        // The panel closes whether or not the attachment request succeeded.
        _openClosePanel.ClosePanel();
    }

    void UpdataMailContent(long mailId)
    {
        _mailId = mailId;
        MailInfo info = Singleton<GameManager>.Instance.MailMgr.GetMailInfoById(mailId);

        // Remembered so a later click on the pick button knows whether to request attachments at
        // all.
        _hasAttach = info.GetAttachInfo().Count > 0;

        // When MailMgr says the mail needs parsing, subject, sender and body hold numeric text ids
        // that are turned into localized strings; otherwise they are shown as they are.
        var needParse = MailMgr.IsNeedParse(info);
        labTitle.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(info.Subject)) : info.Subject;
        labSender.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(info.SenderName)) : info.SenderName;

        var paramList = info.GetMailParams();
        labContent.text = GetContentString(info.Content, paramList, needParse);

        labTime.text = StringBuilderExtension.GetTimeFormat2(info.SendTime);

        _itemList.Clear();
        _currencyList.Clear();
        var infoList = info.GetAttachInfo();
        for (int i = 0; i < infoList.Count; ++i)
        {
            // Ids from 1000 up count as items and lower ids as currency: ItemId 1000 goes to
            // _itemList, 999 to _currencyList.
            if(infoList[i].ItemId>=1000)
            {
                _itemList.Add(infoList[i]);
            }
            else
            {
                _currencyList.Add(infoList[i]);
            }
        }
        // The button caption and the attachment header depend only on whether any attachment
        // exists.
        if (_currencyList.Count > 0||_itemList.Count>0)
        {
            labBtn.text = LanUtil.GetLanStr(3002);

            annexTitle.gameObject.SetActive(true);
        }
        else
        {
            labBtn.text = LanUtil.GetLanStr(3003);
            annexTitle.gameObject.SetActive(false);
        }

        UpdateCurrency(_currencyList);
        UpdateRewardsInfo(_itemList);
        // Re-sorted after both grids are filled so the sections stack vertically with their new
        // sizes.
        table.sorting = UITable.Sorting.Vertical;
        table.Reposition();
    }

    string GetContentString(string des, List<string> paramsList, bool needParse)
    {
        // Formatting is skipped when there are no parameters, so a body containing literal braces
        // is returned unchanged instead of making string.Format throw.
        string content = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(des)) : des;

        if (paramsList.Count == 0)
        {
            return content;
        }
        else
        {
            // Parameters fill the placeholders in order: "{0} got {1}" with ["A", "B"] gives "A
            // got B".
            return string.Format(content, paramsList.ToArray());
        }
    }

    void UpdateCurrency(List<ItemInfo> currencyList)
    {
        // The whole currency section is hidden when no currency is attached.
        currency.gameObject.SetActive(currencyList.Count > 0);

        int i = 0;
        var count = currencyList.Count;
        IconController icon;
        for (; i < count; ++i)
        {
            var itemInfo = currencyList[i];
            if (i < _currencyIcons.Count)
            {
                icon = _currencyIcons[i];
            }
            else
            {
                // A pool shortage is met by cloning the template at its own pose, parenting the
                // clone to the same grid and copying its local scale, so the clone matches the
                // existing icons.
                var mono = _currencyIcon.transform;
                icon = Object.Instantiate(_currencyIcon, mono.position, mono.rotation) as IconController;
                icon.transform.parent = mono.parent;
                icon.transform.localScale = mono.localScale;
                _currencyIcons.Add(icon);
            }
            icon.SetIcon(itemInfo);
            // The object is renamed to its item id so the alphabetic grid sort below orders icons
            // by id text, which is string order: "10" sorts before "2".
            icon.gameObject.name = itemInfo.ItemId.ToString();
            icon.gameObject.SetActive(true);
        }

        // i continues from the fill loop, so only the pooled icons beyond the attachment count are
        // hidden.
        count = _currencyIcons.Count;
        for (; i < count; ++i)
        {
            _currencyIcons[i].gameObject.SetActive(false);
        }

        gridCurrency.sorting = UIGrid.Sorting.Alphabetic;
        gridCurrency.Reposition();

    }

    void UpdateRewardsInfo(List<ItemInfo> itemList)
    {
        // The reward section is shown only when an item attachment exists.
        reward.gameObject.SetActive(itemList.Count > 0);

        int i = 0;
        var count = itemList.Count;
        ItemIconInfo icon;
        for (; i < count; ++i)
        {
            var itemInfo = itemList[i];
            if (i < _rewardIcons.Count)
            {
                icon = _rewardIcons[i];
            }
            else
            {
                var mono = _templateIcon.transform;
                // Same pooled cloning as the currency grid, with _templateIcon as the source.
                icon = Instantiate(_templateIcon, mono.position, mono.rotation) as ItemIconInfo;
                icon.transform.parent = mono.parent;
                icon.transform.localScale = mono.localScale;
                _rewardIcons.Add(icon);
            }
            // Unlike currency icons these are not renamed, so their order is left to the grid's
            // horizontal sort.
            icon.SetItem(itemInfo.ItemId, itemInfo.ItemCount, null, itemInfo.Validity);
            icon.gameObject.SetActive(true);
        }

        count = _rewardIcons.Count;
        for (; i < count; ++i)
        {
            _rewardIcons[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

}
