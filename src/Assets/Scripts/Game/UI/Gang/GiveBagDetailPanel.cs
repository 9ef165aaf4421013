/*
 * Detail and confirm dialog for giving one gang bag type. Opening the OpenClosePanel with a bag
 * type fills the VIP requirement, discounted soul cost, copy count, rewards, icon and discount tag
 * from GangBagConfig and GangBagMgr. The send button checks the VIP level, then asks for
 * confirmation showing the same discounted cost, and a yes sends the request through GangBagMgr.
 * Discount changes redraw the panel while it is open.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GiveBagDetailPanel : MonoBehaviour 
{
    #region public members
    public UILabel vipRequireLabel;
    public UILabel soulCostLabel;
    public UILabel bagCopyCountLabel;
    public UILabel rewardDescriptionLabel;

    public UIButton cancelBtn;
    public UIButton sendGangBagBtn;

    public UISprite bagSprite;
    public UILabel discountLab;    
    #endregion
    #region private members
    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// Bag type from the last open parameter; reused by the send flow and by the discount refresh.
    /// </summary>
    private int _bagType;
    #endregion

	#region mono
	void Awake () 
    {
        if (vipRequireLabel == null
            || soulCostLabel == null
            || bagCopyCountLabel == null
            || rewardDescriptionLabel == null
            || cancelBtn == null
            || sendGangBagBtn == null
            || bagSprite == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(cancelBtn.onClick, _selfOpenClosePanel.ClosePanel);
        EventDelegate.Add(sendGangBagBtn.onClick, OnSendGangBagClick);

        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        gangBagMgr.OnGangBagDiscountChangeEvent += OnGangBagDiscountChange;

	}

    void OnDestroy()
    {
		
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }


        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            GangBagMgr gangBagMgr = gameMgr.GangMgr.GangBagMgr;
            gangBagMgr.OnGangBagDiscountChangeEvent -= OnGangBagDiscountChange;
        }
    }
	#endregion
    #region notification
    private void OnPanelOpenStart(object param)
    {
        // The open parameter must be a boxed int; any other boxed type, including a long, throws
        // InvalidCastException on this unboxing.
        _bagType = (int)param;
        UpdatePanel(_bagType);
    }
    #endregion
    #region private
    private void UpdatePanel(int bagType)
    {
        // An unknown bag type leaves every label as it was.
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(bagType);
        if (config == null)
        {
            return;
        }

        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;

        vipRequireLabel.text = string.Format(LanUtil.GetLanStr(4839), config.VipLevel);
        // Cost is SoulCost times DiscountNum, rounded; for example 100 and 0.8 give 80. The
        // confirm dialog computes it the same way, so both show the same number.
        soulCostLabel.text = string.Format(LanUtil.GetLanStr(5910), MathUtil.RoundToInt(config.SoulCost * gangBagMgr.DiscountNum));
        bagCopyCountLabel.text = string.Format(LanUtil.GetLanStr(4840), config.BagCopy);
        rewardDescriptionLabel.text = string.Format(LanUtil.GetLanStr(4841), config.AddEnergy, config.ContributionReward, config.GangExp, config.GangPoint, config.ExtraEnergy, config.ExistTime);

        int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.BigGangBagType, _bagType);
        ResourceConfig config2 = null;
        ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out config2);
        if (res != null)
        {
            UIAtlas atlas = config2.IconAtlas;
            // The atlas is only switched when it holds the sprite, but the sprite name is set
            // either way.
            if (atlas.ContainsSprite(res.iconSprite))
            {
                bagSprite.atlas = config2.IconAtlas;
            }
            bagSprite.spriteName = res.iconSprite;
        }

        // Example: ActivityDiscountNum 8000 gives 2000, formatted as 20 after the 0.01 scale; at
        // 10000 or more the label is hidden.
        int discount = 10000 - gangBagMgr.ActivityDiscountNum;
        if (discount > 0)
        {
            discountLab.gameObject.SetActive(true);
            discountLab.text = string.Format(LanUtil.GetLanStr(101004), discount * 0.01f);
        }
        else
        {
            discountLab.gameObject.SetActive(false);
        }
    }

    private void OnSendGangBagClick()
    {
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(_bagType);
        if (config == null)
        {
            return;
        }

        // The VIP check comes before the confirmation, so a player below the level gets a tip and
        // no dialog.
        if (GangBagMgr.CheckGangBagVipLv(_bagType))
        {
            GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(4834), MathUtil.RoundToInt(config.SoulCost * gangBagMgr.DiscountNum)), OnConfirmGiveGangBag, null, null, true);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4847), null);
        }
    }

    private void OnConfirmGiveGangBag(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }

        GangBagMgr gangBagMgr = Singleton<GameManager>.Instance.GangMgr.GangBagMgr;
        // Only these two results show a message here; any other result shows nothing.
        GangBagGiveBagResult result = gangBagMgr.RequestGiveGangBag(_bagType);
        if (result == GangBagGiveBagResult.AlreadySendBagType)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4835), null);
        }
        else if (result == GangBagGiveBagResult.NotEnoughSoul)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }

        // The panel closes after a yes whatever the request returned.
        _selfOpenClosePanel.ClosePanel();
    }
    #endregion
    #region GangBagSystem
    private void OnGangBagDiscountChange()
    {
        if (!_selfOpenClosePanel.IsOpened)
            return;

        // Redraws with the stored type so the cost and discount tag follow the new rates.
        UpdatePanel(_bagType);
    }
    #endregion
}
