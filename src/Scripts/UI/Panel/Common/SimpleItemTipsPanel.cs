/*
 * Fills a small item tip when its OpenClosePanel starts opening. The open parameter is cast to
 * ItemTipsParam, and its item id drives the icon, the localized name, the owned count and the
 * description. Awake subscribes to the open event and OnDestroy unsubscribes. OnClose closes the
 * panel through UIManager.
 */
using UnityEngine;

/// <summary>
/// 道具的简单提示(参数为 ItemTipsParam): 道具的图标、名称、拥有数量和描述(道具表); 点一下关闭。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SimpleItemTipsPanel : MonoBehaviour
{
    public ItemIconInfo itemIcon;
    public UILabel labelName;
    public UILabel labelCount;
    public UILabel labelDescription;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        // Missing bindings are only logged, and only in debug builds. Awake carries on and still
        // subscribes.
        if (itemIcon == null || labelName == null || labelCount == null || labelDescription == null)
        {
            if (Global.DEBUG)
                Debug.LogError("SimpleItemTipsPanel component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    private void OnOpenStart(object param)
    {
        // The cast throws if param is not an ItemTipsParam. ItemIconInfo.ShowTipsPanel builds one
        // whenever it is called with a null param.
        int itemId = ((ItemTipsParam)param).itemId;
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        // SetItem with no count hides the inner icon's count label, because the owned count is
        // shown in labelCount instead.
        itemIcon.SetItem(itemId);
        labelName.text = config == null ? string.Empty : LanUtil.GetLanStr(config.ItemName);
        labelCount.text = string.Format(LanUtil.GetLanStr(48), ItemUtil.GetItemCount(itemId));
        labelDescription.text = ItemMgr.GetItemDescription(itemId, 0);
    }

    public void OnClose()
    {
        Singleton<UIManager>.Instance.ClosePanel(PanelType.SimpleItemTipsPanel);
    }
}
