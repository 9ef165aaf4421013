/*
 * Shows one character's soul abilities as a list of items in an NGUI grid, cloned from the grid's
 * first child. Opening the panel passes a character id to UpdateSoulAbility(int), which reads that
 * character's ability ids from config, drops those above the level cap and sorts activated
 * abilities first. It then grows a reusable item pool and maps each ability id to its visible
 * item. Manager events refresh single items, the skill point display or the whole list, mostly
 * only while the panel is open. The skill point timer subscription lasts from open to close, and
 * the all-up button runs a chain of checks before asking the player to confirm.
 */
using UnityEngine;
using System.Collections.Generic;

// This component should place on SoulAbilityPanel prefab
[RequireComponent(typeof(OpenClosePanel))]
public class SoulAbilityPanel : MonoBehaviour
{
    public UIGrid soulAbilityItemGrid;         // 技能列表的Grid
    public SkillPoint skillPoint;
    public UIScrollView uiScrollView;
    public UIButton allUpArrowBtn;
    public UIButton allUpBtn;

    /// <summary>
    /// Cached grid transform; its first child at Awake becomes the template, and clones are
    /// parented here.
    /// </summary>
    private Transform _gridTransform;
    /// <summary>
    /// The template is also entry 0 of the pool, so it is shown as the first item rather than
    /// staying a hidden prototype.
    /// </summary>
    private SoulAbilityItem _templateItem;
    /// <summary>
    /// Item pool that only grows; items beyond the current ability count are hidden, not destroyed.
    /// </summary>
    private List<SoulAbilityItem> _soulAbilityItemList;
    // Dictionary should be used to locate item fastly
    private Dictionary<int, SoulAbilityItem> _soulAbilityItemDic;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Character whose list is shown; per-ability change events for any other character are
    /// ignored.
    /// </summary>
    private int _curCharId;

    /// <summary>
    /// Sort key for one ability: its id and whether the manager holds a record for it for the
    /// current character.
    /// </summary>
    public struct ActiveInfo
    {
        public int id;
        public bool isActive;
    }

    /// <summary>
    /// Reused buffer, cleared at the start of every full refresh.
    /// </summary>
    private List<ActiveInfo> _soulAbilityIdList = new List<ActiveInfo>();
    /// <summary>
    /// Tracks the timer subscription so that OnCloseStart and OnDestroy remove only a handler that
    /// was added.
    /// </summary>
    private bool _isRegistSkillPointTime = false;

    private void Awake()
    {
        // If any binding is missing, Awake stops before creating the pool or subscribing, so no
        // refresh handler ever runs for this panel.
        if (soulAbilityItemGrid == null ||
            skillPoint == null
            || uiScrollView == null
            || allUpArrowBtn == null
            || allUpBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SoulAbilityPanel bind error");
            return;
        }
        _gridTransform = soulAbilityItemGrid.transform;
        if (_gridTransform.childCount == 0)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SoulAbility item grid should contains at least 1 item!");
            return;
        }
        _templateItem = _gridTransform.GetChild(0).GetComponent<SoulAbilityItem>();
        if (_templateItem == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SoulAbility item should contains SoulAbility component!");
            return;
        }

        // Detach from grid
        GameObject item0 = _templateItem.gameObject;
        // Named "0" to match the clones, which are named after their pool index.
        item0.name = "0";
        // Kept hidden until a refresh assigns it an ability.
        item0.SetActive(false);

        _soulAbilityItemList = new List<SoulAbilityItem>();
        _soulAbilityItemList.Add(_templateItem);
        _soulAbilityItemDic = new Dictionary<int, SoulAbilityItem>();

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;
        GameManager gameMgr = GameManager.Instance;
        gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
        gameMgr.SoulAbilityMgr.OnSoulAbilityChangeEvent += UpdateSoulAbility;
        gameMgr.SoulAbilityMgr.OnSkillPointChangeEvent += UpdateSkillPoint;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        EventDelegate.Add(allUpArrowBtn.onClick, OnShowAllUpBtn);
        EventDelegate.Add(allUpBtn.onClick, OnAllUpBtn);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
            gameMgr.SoulAbilityMgr.OnSoulAbilityChangeEvent -= UpdateSoulAbility;
            gameMgr.SoulAbilityMgr.OnSkillPointChangeEvent -= UpdateSkillPoint;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            if (_isRegistSkillPointTime)
            {
                gameMgr.SoulAbilityMgr.OnSkillPointTimeChangeEvent -= OnSkillPointTimeChange;
                _isRegistSkillPointTime = false;
            }
        }
    }

    // openParam: Current charId
    private void OnPanelStartOpen(object param)
    {
        if (param == null)
            return;
        // Throws if the open parameter cannot be converted to an int.
        int charId = System.Convert.ToInt32(param);
        UpdateSoulAbility(charId);
        skillPoint.UpdateSkillPoint();
        // Added on every open and removed in OnCloseStart, with the flag guarding the removal.
        GameManager.Instance.SoulAbilityMgr.OnSkillPointTimeChangeEvent += OnSkillPointTimeChange;
        _isRegistSkillPointTime = true;

        uiScrollView.ResetPosition();
        ShowAllUpArrow();
    }
    private void OnCloseStart()
    {
        if (_isRegistSkillPointTime)
        {
            GameManager.Instance.SoulAbilityMgr.OnSkillPointTimeChangeEvent -= OnSkillPointTimeChange;
        }
        _isRegistSkillPointTime = false;
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Among player attributes, only gold changes trigger a rebuild of the current character's
        // list, and only while the panel is open.
        if (!_openClosePanel.IsOpened || type != PlayerAttributeType.Gold)
            return;
        UpdateSoulAbility(_curCharId);
    }

    // 全升按钮显示
    private void OnShowAllUpBtn()
    {
        allUpBtn.gameObject.SetActive(true);
        allUpArrowBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the button pair to its collapsed state. Open and character switches call this.
    /// </summary>
    public void ShowAllUpArrow()
    {
        allUpBtn.gameObject.SetActive(false);
        allUpArrowBtn.gameObject.SetActive(true);
    }

    /// <summary>
    /// The checks run in order: privilege card, one-key eligibility, then cost. Each failing check
    /// shows a message and stops.
    /// </summary>
    private void OnAllUpBtn()
    {
        GameManager gameMgr = GameManager.Instance;
        SoulAbilityMgr soulMgr = gameMgr.SoulAbilityMgr;
        bool canOneKeyUpAll = soulMgr.CanOneKeyUpAll;

        // If the free privilege card is unused, shows a tip, requests the card and goes no
        // further.
        if (!gameMgr.MonthCardMgr.IsUsedFreePrivilegeCard)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(129394), null);
            gameMgr.MonthCardMgr.ReqGetFreePrivilegeCard();
            return;
        }

        // check level up condition
        if (!canOneKeyUpAll)
        {
            AlertMgr.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129377), OnOpenRecharge, null, null, true);
            return;
        }
        int requieSP = 0;
        bool isWeaponEnough = true;
        // Fills requieSP and isWeaponEnough by ref. A gold cost of 0 means nothing can be
        // upgraded, and the message shown depends on isWeaponEnough.
        int gold = soulMgr.GetAllSoulAllSoulAbilityUpMoney(ref requieSP, ref isWeaponEnough);
        if (gold == 0)
        {
            if (isWeaponEnough)
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(2410));
            else
                AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(129391));
        }
        else if (gold > gameMgr.MainPlayer.PlayerInfo.Gold)
        {
            AlertMgr.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(129386), gold));
        }
        else
        {
            // Example: needing 3 with 5 points owned gives the plain confirmation. Needing 5 with
            // 3 owned shows a shortfall of 2 and the soul cost. Both dialogs confirm through
            // OnConfirmUpAll.
            if (requieSP < soulMgr.SkillPoint)
            {
                AlertMgr.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(129387), requieSP, gold), OnConfirmUpAll, null, null, true);
            }
            else
            {
                int needSoul = soulMgr.GetAllSoulAllSoulAbilityUpSoul(requieSP);
                int insufficientSP = requieSP - soulMgr.SkillPoint;
                string str = string.Format(LanUtil.GetLanStr(129388), requieSP, insufficientSP, needSoul);
                AlertMgr.Instance.OpenYesOrNoPanel(str, OnConfirmUpAll, null, null, true);
            }
        }
    }

    private void OnConfirmUpAll(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        // Only the skill-point shortage result gets a reaction here; every other result is left to
        // the manager's own events.
        UpgradeSoulAbilityResult result = GameManager.Instance.SoulAbilityMgr.UpAllSoulAbility();
        if (result == UpgradeSoulAbilityResult.SkillPointNotEngough)
        {
            AlertMgr.Instance.NoticeRechargeSoul();
        }
    }

    private void OnOpenRecharge(bool yesOrNo)
    {
        if (!yesOrNo)
            return;
        // Opens recharge for the commodity tied to the privilege month card.
        int commodityId = GameManager.Instance.MonthCardMgr.GetMonthCard(MonthCard.MonthCardType.Privilege).CommodityId;
        AlertMgr.Instance.OpenRechargeSoul(commodityId, false);
    }



    private void UpdateSkillPoint()
    {
        if (_openClosePanel.IsOpened)
            skillPoint.UpdateSkillPoint();
    }

    private void OnSkillPointTimeChange()
    {
        skillPoint.UpdateSkillPointTime();
    }

    /// <summary>
    /// Per-ability refresh from the manager. Abilities with no visible item, such as those filtered
    /// by the level cap, are skipped.
    /// </summary>
    private void UpdateSoulAbility(int charId, int soulAbilityId, SoulAbilityChange type)
    {
        if (charId != _curCharId)
            return;
        SoulAbilityItem item = null;
        if (_soulAbilityItemDic.TryGetValue(soulAbilityId, out item))
            item.UpdateSoulAbility(charId, soulAbilityId, type);
    }

    /// <summary>
    /// Rebuilds only when the panel is open, in SoulAbility show mode, and a different character is
    /// selected. Reselecting the current character does nothing.
    /// </summary>
    private void OnSelectCharacter(int charId, SelectState state)
    {
        if (!_openClosePanel.IsOpened)
            return;
        if (GameManager.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.SoulAbility)
            return;
        if (state == SelectState.Select && charId != _curCharId)
        {
            UpdateSoulAbility(charId);
            uiScrollView.ResetPosition();
            ShowAllUpArrow();
        }
    }

    // new >active list >char id
    private static int SortItem(ActiveInfo a, ActiveInfo b)
    {
        if (a.isActive && b.isActive)
        {
            return a.id.CompareTo(b.id);
        }
        if (a.isActive || b.isActive)
        {
            return a.isActive ? -1 : 1;
        }

        return a.id.CompareTo(b.id);
    }

    /// <summary>
    /// Full rebuild for one character; the open, selection and gold handlers all call it.
    /// </summary>
    private void UpdateSoulAbility(int charId)
    {
        // The template is null when Awake stopped early, so nothing can be built.
        if (_templateItem == null)
            return;
        ConfigManager configMgr = ConfigManager.Instance;
        CharacterConfig charConfig = configMgr.Character.GetConfigById(charId);
        if (charConfig == null)
            return;
        // Set only after the config lookup succeeds, so an unknown id leaves the previous list and
        // character in place.
        _curCharId = charId;
        _soulAbilityIdList.Clear();
        int[] soulAbilityIds = charConfig.SoulAbilityId;
        // Abilities whose activation equip level exceeds the max player level from global setting
        // 1 are left out.
        int maxLevel = configMgr.GlobalSetting.GetConfigById(1).MaxPlayerLevel;
        SoulAbilityMgr soulMgr = GameManager.Instance.SoulAbilityMgr;
        int length = soulAbilityIds.Length;
        for (int i = 0; i < length; i++)
        {
            int sid = soulAbilityIds[i];
            int levelLimit = configMgr.SoulAbility.GetConfigById(sid).ActivateCondition.equipLevel;
            if (levelLimit <= maxLevel)
            {
                // An ability counts as active when the manager has a record for this character and
                // id.
                bool hasUp = soulMgr.FindSoulAbilityInfo(charId, sid) != null;
                ActiveInfo tmp = new ActiveInfo() { id = sid, isActive = hasUp };
                _soulAbilityIdList.Add(tmp);
            }
        }
        _soulAbilityIdList.Sort(SortItem);

        int maxTemp = _soulAbilityIdList.Count;
        int itemCnt = _soulAbilityItemList.Count;

        // Instantiate items if not enough
        if (itemCnt < maxTemp)
        {
            Transform template = _templateItem.transform;
            for (int i = itemCnt; i < maxTemp; i++)
            {
                SoulAbilityItem newItem = Instantiate(_templateItem, template.position, template.rotation) as SoulAbilityItem;
                newItem.gameObject.name = i.ToString();
                Transform newTrans = newItem.transform;
                // Assigning parent keeps the world transform, so local scale and rotation are
                // reset to match the grid.
                newTrans.parent = _gridTransform;
                newTrans.localScale = Vector3.one;
                newTrans.localRotation = template.localRotation;
                _soulAbilityItemList.Add(newItem);
            }
        }

        // Update information
        _soulAbilityItemDic.Clear();
        for (int i = 0; i < _soulAbilityItemList.Count; i++)
        {
            SoulAbilityItem item = _soulAbilityItemList[i];
            // Example: with 6 pooled items and 4 abilities, items 4 and 5 are hidden.
            if (i >= maxTemp)
            {
                item.gameObject.SetActive(false);
                continue;
            }
            item.gameObject.SetActive(true);
            item.UpdateSoulAbility(charId, _soulAbilityIdList[i].id);
            _soulAbilityItemDic.Add(_soulAbilityIdList[i].id, item);
        }
        // Asks UIGrid to lay out its children again, since items were shown, hidden or added.
        soulAbilityItemGrid.repositionNow = true;
    }
}
