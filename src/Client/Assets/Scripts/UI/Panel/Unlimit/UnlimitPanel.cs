/*
 * Shows one button for each unlimit-fight config, labelled with the localized name of that
 * config's first opponent. A click hands the config id to UnlimitMgr and then opens
 * SingleBattlePanel. Buttons are cloned from the hidden template when the panel opens and kept in
 * _itemList. Reopening relabels the existing buttons and adds clones only when the config list has
 * grown. The home button asks the scene's MainSceneUIManager to close this panel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 无限挑战界面: 每个挑战(UnlimitFightConfig)一项(templateItem 的复制, 它的 UILabel 显示挑战的 boss);
/// 选中一项准备与它当前的 boss 战斗并打开战斗准备(SingleBattlePanel), 战斗、扫荡都在那里(UnlimitBattle)。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class UnlimitPanel : MonoBehaviour
{
    public UIButton btnHome;
    public UIButton templateItem;

    private OpenClosePanel _openClosePanel;
    private List<UIButton> _itemList = new List<UIButton>();

    void Awake()
    {
        // The binding check only logs, and only in debug builds; the setup below runs either way.
        if (btnHome == null || templateItem == null || templateItem.GetComponent<UILabel>() == null)
        {
            if (Global.DEBUG)
                Debug.LogError("UnlimitPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        // The template itself stays hidden; only its clones are shown.
        templateItem.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    void OnPanelStartOpen(object param)
    {
        List<UnlimitFightConfig> configList = Singleton<ConfigManager>.Instance.UnlimitFightConfig.ConfigList;
        for (int i = 0; i < configList.Count; i++)
        {
            // A clone is added only when index i has no button yet, so the pool grows one button
            // at a time. unlimitId is copied into a local inside the loop so each click delegate
            // keeps its own id instead of sharing the loop variable.
            if (i == _itemList.Count)
            {
                UIButton item = Instantiate(templateItem, templateItem.transform.parent) as UIButton;
                int unlimitId = configList[i].Id;
                EventDelegate.Add(item.onClick, delegate { OnSelect(unlimitId); });
                _itemList.Add(item);
            }
            // Opponent[0], the first opponent of the config, supplies the name; its charId is
            // looked up in the character table.
            CharacterConfig boss = Singleton<ConfigManager>.Instance.Character.GetConfigById(configList[i].Opponent[0].charId);
            _itemList[i].GetComponent<UILabel>().text = LanUtil.GetLanStr(boss.Name);
            _itemList[i].gameObject.SetActive(true);
        }
    }

    void OnSelect(int unlimitId)
    {
        UnlimitMgr mgr = Singleton<GameManager>.Instance.UnlimitMgr;
        mgr.PrepareUnlimit(unlimitId);
        // IsSpecialBoss is read after PrepareUnlimit(unlimitId), so any state that call sets is
        // already in place when the flag is passed to OpenPanel.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, mgr.IsSpecialBoss, _openClosePanel);
    }

    void OnOpenMainPanel()
    {
        // When no MainSceneUIManager instance exists, the click does nothing.
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.UnlimitPanel);
        }
    }
}
