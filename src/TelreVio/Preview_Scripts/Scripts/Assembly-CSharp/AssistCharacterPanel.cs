/*
 * Hosts the assist character picker. It holds a recycled scroll list of the player's own or gang
 * assist characters, a strip of the currently deployed ones, and totals for their fight power and
 * gold cost. Opening the panel reads the battle system type from the assist manager, resets to the
 * own list and refreshes everything. UIWrapContent drives the list: OnInitItemList and OnAddItem
 * keep one AssistCharacterItem per row object, and OnInitializeItem binds a data index to a row.
 * Manager, gang and gold events refresh the panel only while it is open, and row clicks come back
 * through GoFight.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class AssistCharacterPanel : MonoBehaviour
{
    public AssistFightCharacter curFightAssitCharacter;
    public UIScrollView uIScrollView;
    public UIWrapContent assistCharacterContent;

    public UIToggle selfToggle;
    public UIToggle gangToggle;
    public UISprite gangSpr;

    public UILabel allAssistFightPower;
    public UILabel allCost;
    
    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Which list is shown; set to the own list on every open and changed by the two toggle
    /// handlers.
    /// </summary>
    private AssistCharacterGroup _curSelectType;
    /// <summary>
    /// Battle system that the deployed set belongs to, copied from the manager when the panel
    /// opens.
    /// </summary>
    private BattleSystemType _curSystemType;
    private SpecTransformList _specTransformList;
    private List<AssistCharacter> _curAssistList;
    /// <summary>
    /// Row components in the order of the wrap content's item list, so a wrapIndex indexes straight
    /// into it.
    /// </summary>
    private List<AssistCharacterItem> _assistCharacterItemList = new List<AssistCharacterItem>();
    
    void Awake()
    {
        if (uIScrollView == null ||
            assistCharacterContent == null ||
            curFightAssitCharacter == null ||
            allAssistFightPower == null ||
            allCost == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("AssistCharacterPanel bind error!");
            }
            return;
        }

        // Subscriptions are made only after every binding check passes; with a missing binding the
        // panel stays unwired.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        var gameManager = GameManager.Instance;
        gameManager.AssistCharacterMgr.OnAssitCharacterListChangeEvent += OnAssitCharacterSelectListChange;
        gameManager.AssistCharacterMgr.OnAssitFightCharacterChangeEvent += OnAssistFightCharacterChange;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnGoldChange;

        gameManager.GangMgr.OnGangDetailChangeEvent += OnUpdateGangStateChange;
        gameManager.GangMgr.OnQuitGangEvent += OnQuitGang;

        assistCharacterContent.onInitializeItem += OnInitializeItem;
        assistCharacterContent.OnInitItemList += OnInitItemList;
        assistCharacterContent.OnAddItemEvent += OnAddItem;

        _specTransformList = GetComponent<SpecTransformList>();
    }

    void OnDestroy()
    {
        var gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.AssistCharacterMgr.OnAssitCharacterListChangeEvent -= OnAssitCharacterSelectListChange;
            gameManager.AssistCharacterMgr.OnAssitFightCharacterChangeEvent -= OnAssistFightCharacterChange;
            gameManager.GangMgr.OnGangDetailChangeEvent -= OnUpdateGangStateChange;
            gameManager.GangMgr.OnQuitGangEvent -= OnQuitGang;
        }

        if (assistCharacterContent != null)
        {
            assistCharacterContent.onInitializeItem -= OnInitializeItem;
            assistCharacterContent.OnInitItemList -= OnInitItemList;
            assistCharacterContent.OnAddItemEvent -= OnAddItem;
        }
    }

    void OnPanelStartOpen(object param)
    {
        var gameManager = GameManager.Instance;
        _curSystemType = gameManager.AssistCharacterMgr.CurSystemType;

        // Each open starts on the own list, whatever tab was left selected before.
        selfToggle.value = true;
        _curSelectType = AssistCharacterGroup.SelfCharacter;

        // SetFightSystem also writes the type back to the manager and redraws the deployed strip
        // and its locks.
        curFightAssitCharacter.SetFightSystem(_curSystemType);
        UpdateCurAssistCharacter();
        uIScrollView.ResetPosition();

        OnUpdateGangStateChange();
        UpdateFightPowerAndGold();
    }

    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Rows are bound only while open; realIndex picks the character and wrapIndex picks the
        // recycled row.
        if (_openClosePanel.IsOpened)
        {
            _assistCharacterItemList[wrapIndex].UpdateAssistCharacter(_curAssistList[realIndex]);   
        }
    }

    void OnInitItemList()
    {
        // Rebuilt from scratch so its order matches the wrap content's item list.
        _assistCharacterItemList.Clear();
        
        List<Transform> items = assistCharacterContent.ItemList;
        for (int i = 0; i < items.Count; i++)
        {
            Transform item = items[i];
            AssistCharacterItem comp = item.GetComponent<AssistCharacterItem>();
            _assistCharacterItemList.Add(comp);
        }
    }

    void OnAddItem(Transform item)
    {
        AssistCharacterItem comp = item.GetComponent<AssistCharacterItem>();
        _assistCharacterItemList.Add(comp);
    }

    void OnQuitGang(long gangId)
    {
        OnUpdateGangStateChange();
    }

    void OnUpdateGangStateChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        bool hasGang = GameManager.Instance.GangMgr.HasGang;
        gangToggle.enabled = hasGang;
        // Without a gang, the gang tab is disabled and its sprite is drawn with the desaturate
        // material.
        gangSpr.CustomMaterial = hasGang ? null : UIManager.Instance.DesaturateMaterial;
    }

    public void ShowSelfAssistCharacterList()
    {
        // NGUI toggles call their handler when turned off as well as on, so only the toggle being
        // switched on acts.
        if (UIToggle.current.value && _openClosePanel.IsOpened)
        {
            _curSelectType = AssistCharacterGroup.SelfCharacter;
            UpdateCurAssistCharacter();
            uIScrollView.ResetPosition();
        }
    }

    public void ShowGangAssistCharacterList()
    {
        if (UIToggle.current.value && _openClosePanel.IsOpened)
        {
            _curSelectType = AssistCharacterGroup.GangCharacter;
            UpdateCurAssistCharacter();
            uIScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// When isFight is true the character is added to the deployed set of the current battle
    /// system; when false it is removed. The panel's own display is not changed here; it refreshes
    /// in OnAssistFightCharacterChange.
    /// </summary>
    public void GoFight(AssistCharacter character, bool isFight)
    {
        if (character == null)
        {
            return;
        }

        if (isFight)
        {
            GameManager.Instance.AssistCharacterMgr.AddAssistFightCharacter(_curSystemType, character);
        }
        else
        {
            GameManager.Instance.AssistCharacterMgr.DelAssistFightCharacter(_curSystemType, character);
        }
    }

    /// <summary>
    /// Ignored unless the panel is open and the changed group is the one on screen; the list then
    /// scrolls back to the top.
    /// </summary>
    void OnAssitCharacterSelectListChange(AssistCharacterGroup type)
    {
        if (!_openClosePanel.IsOpened || _curSelectType != type)
        {
            return;
        }

        UpdateCurAssistCharacter();
        uIScrollView.ResetPosition();
    }

    void OnAssistFightCharacterChange(BattleSystemType systemType)
    {
        if (!_openClosePanel.IsOpened || _curSystemType != systemType)
        {
            return;
        }

        // The list is refreshed as well, because each row's selected state comes from the
        // characters' assist state.
        UpdateCurAssistCharacter();
        UpdateFightPowerAndGold();
    }

    /// <summary>
    /// A gold change can recolor both each row's cost and the total cost, so both are refreshed;
    /// other attributes are ignored.
    /// </summary>
    void OnGoldChange(PlayerAttributeType type, int value)
    {
        if(!_openClosePanel.IsOpened || type != PlayerAttributeType.Gold)
        {
            return;
        }

        UpdateCurAssistCharacter();
        UpdateFightPowerAndGold();
    }

    void UpdateCurAssistCharacter()
    {
        AssistCharacterMgr mgr = GameManager.Instance.AssistCharacterMgr;
        _curAssistList = mgr.GetAssistCharacterList(_curSelectType);

        // With an unchanged count, MaxIndex would stay the same, so the rows are forced to rebind.
        // Otherwise the new last index is assigned; for example, 4 characters give MaxIndex 3.
        if (_curAssistList.Count - 1 == assistCharacterContent.MaxIndex)
        {
            assistCharacterContent.ForceUpdateItemList();
        }
        else
        {
            assistCharacterContent.MaxIndex = _curAssistList.Count - 1;
        }

        RefreshGuildTransform();
    }

    void RefreshGuildTransform()
    {
        if (_specTransformList != null)
        {
            // After each refresh, the first child of the content is handed to the
            // SpecTransformList as entry 0.
            Transform firstItem = assistCharacterContent.transform.GetChild(0);
            if (firstItem != null)
            {
                _specTransformList.SetTransform(firstItem, 0);
            }
        }
    }

    void UpdateFightPowerAndGold()
    {
        AssistCharacterMgr mgr = GameManager.Instance.AssistCharacterMgr;
        // The total power is rounded up for display.
        int fightPower = Mathf.CeilToInt(mgr.GetAssistFightCharacterPower(_curSystemType));
        allAssistFightPower.text = string.Format(LanUtil.GetLanStr(5408), fightPower);

        int cost = mgr.GetAssistFightCharacterCost();
        allCost.text = string.Format(LanUtil.GetLanStr(5409), cost);
        // The total turns red when the player's gold is below the summed cost.
        allCost.color = GameManager.Instance.MainPlayer.PlayerInfo.Gold < cost ? Color.red : Color.white;
    }

    public void ClosePanel()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.Close(false);
        }
    }
}
