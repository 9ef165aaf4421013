/*
 * Renders one gang bag entry: a name built from the owner, the copies received against the
 * configured copy count, an icon looked up through IconConfig and ResourceConfig, and the time
 * left. A single button changes its meaning with the entry's tag and the manager's eligibility
 * check. SetButton picks a ButtonState and a label, and OnButtonClick dispatches on that state to
 * receive the bag, receive health or request the receive record. The bag id and tag stored by
 * SetGangBag are what UpdateRemainTime and the click handlers use later.
 */
using UnityEngine;

public class BagInfoInstance : MonoBehaviour
{
    public UILabel bagNameLabel;
    public UILabel receiveProgressLabel;
    public UILabel remainTimeLabel;
    public UISprite bagIconSprite;
    public UIButton getBtn;
    public UILabel getBtnLabel;

    private long _bagId;
    private GangBagTag _tag;

    /// <summary>
    /// Chosen in SetButton and read by OnButtonClick; a tag other than the two handled keeps the
    /// previous state and leaves the label empty.
    /// </summary>
    private ButtonState _curButtonState;

    public long BagId
    {
        get { return _bagId; }
    }

    private void Awake()
    {
        if (bagNameLabel == null || receiveProgressLabel == null ||
            remainTimeLabel == null || bagIconSprite == null || getBtn == null || getBtnLabel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        EventDelegate.Add(getBtn.onClick, OnButtonClick);
    }

    public void SetGangBag(GangBagTimeInfo info, GangBagTag tag)
    {
        GangBagInfo bagInfo = info.BagInfo;
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(bagInfo.Type);
        // A missing config stops here before any field is written, so the bag id, tag and button
        // from an earlier call remain.
        if (config == null)
        {
            return;
        }

        bagNameLabel.text = string.Format(LanUtil.GetLanStr(4825), bagInfo.OwnerName);
        _bagId = info.BagId;
        _tag = tag;

        receiveProgressLabel.text = string.Format(LanUtil.GetLanStr(4826), bagInfo.ReceivedCopy, config.BagCopy);

        int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.GangBagType, bagInfo.Type);
        ResourceConfig atlasConfig = null;
        // The atlas comes back through the out parameter and is applied only when the icon
        // resource is found; otherwise the sprite keeps its previous image.
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out atlasConfig);
        if (resource != null)
        {
            bagIconSprite.atlas = atlasConfig.IconAtlas;
            bagIconSprite.spriteName = resource.iconSprite;
        }

        SetButton(bagInfo, tag);

        UpdateRemainTime();
    }

    private void SetButton(GangBagInfo bagInfo, GangBagTag tag)
    {
        string buttonText = string.Empty;
        GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        if (tag == GangBagTag.GangBag)
        {
            GangBagGetBagResult result = mgr.IsCanReceiveGangBag(bagInfo.BagId);
            // A quit-gang penalty still shows the receive label, so the click reaches
            // RequestReceiveGangBag and shows the penalty tip instead of the detail view.
            if (result == GangBagGetBagResult.CanReceive || result == GangBagGetBagResult.QuitGangTimePenalty)
            {
                buttonText = LanUtil.GetLanStr(4822);
                _curButtonState = ButtonState.GetGangBag;
            }
            else
            {
                buttonText = LanUtil.GetLanStr(4823);
                _curButtonState = ButtonState.ViewDetail;
            }
        }
        else if (tag == GangBagTag.SelfGangBag)
        {
            GangBagGetHealthResult result = mgr.IsCanReceiveHealth(bagInfo.BagId);
            if (result == GangBagGetHealthResult.CanGetHealth)
            {
                buttonText = LanUtil.GetLanStr(4824);
                _curButtonState = ButtonState.GetHealth;
            }
            else
            {
                buttonText = LanUtil.GetLanStr(4823);
                _curButtonState = ButtonState.ViewDetail;
            }
        }

        getBtnLabel.text = buttonText;
    }

    public void UpdateRemainTime()
    {
        GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        // The info is fetched fresh by id and tag rather than kept, so repeated calls show the
        // manager's current remaining time; if the info is gone, the label is left unchanged.
        GangBagTimeInfo info = mgr.GetGangBagTimeInfo(_bagId, _tag);
        if (info == null)
        {
            return;
        }
        int hour = Mathf.FloorToInt(info.BagRemainTime / 3600f);
        int min = Mathf.FloorToInt((info.BagRemainTime % 3600f) / 60f);
        // Minutes never show below 1. Example: 3630 remaining gives hour 1 and min floor(30/60)=0,
        // which is raised to 1; 59 remaining gives hour 0 and min 1.
        min = Mathf.Max(min,1);
        remainTimeLabel.text = string.Format(LanUtil.GetLanStr(4827), hour, min);
    }

    private void OnButtonClick()
    {
        if (_curButtonState == ButtonState.GetGangBag)
        {
            OnGetGangBagClick();
        }
        else if (_curButtonState == ButtonState.GetHealth)
        {
            OnGetGangBagHealthClick();
        }
        else if (_curButtonState == ButtonState.ViewDetail)
        {
            OnViewGangBagGetInfoClick();
        }
    }

    private void OnGetGangBagClick()
    {
        GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        GangBagGetBagResult result = mgr.RequestReceiveGangBag(_bagId);

        // Results not listed here, such as CanReceive, show no tip.
        if (result == GangBagGetBagResult.AlreadyGetGangBag)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4829), null);
        }
        else if (result == GangBagGetBagResult.GangBagNotExist)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4831), null);
        }
        else if (result == GangBagGetBagResult.NoGangBagCopy)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4830), null);
        }
        else if (result == GangBagGetBagResult.NoTimeLeft)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4832), null);
        }
        else if (result == GangBagGetBagResult.QuitGangTimePenalty)
        {
            GangSetting setting = Singleton<ConfigManager>.Instance.GangSetting;
            // LimitTime is divided by 24 and floored before formatting; for example, 72 gives 3.
            Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(4842), Mathf.FloorToInt(setting.LimitTime / 24)), null);
        }
    }

    private void OnGetGangBagHealthClick()
    {
        GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        GangBagGetHealthResult result = mgr.RequestReceiveGangBagHealth(_bagId);

        if (result == GangBagGetHealthResult.GangBagNotExist)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4831), null);
        }
        else if (result == GangBagGetHealthResult.NoHealthCanGet)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4833), null);
        }
        else if (result == GangBagGetHealthResult.NoTimeLeft)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4832), null);
        }
    }

    private void OnViewGangBagGetInfoClick()
    {
        GangBagMgr mgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        // Only sends the request; this entry shows nothing itself in response.
        mgr.RequestGangBagGetInfo(_bagId);
    }

    private enum ButtonState
    {
        GetGangBag,
        GetHealth,
        ViewDetail,
    }
}
