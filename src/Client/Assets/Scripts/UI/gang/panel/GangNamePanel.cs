/*
 * Lets the player rename their gang. When the panel starts to open, it shows the rename item named
 * in the gang settings config. The button sends the trimmed input to GangMgr.ChangeGangName, and
 * any failure that call reports at once gets a tip right away. The final outcome arrives later
 * through OnGangNameChangeEvent: success closes the panel and shows a tip.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(OpenClosePanel))]
public class GangNamePanel : MonoBehaviour
{
    public ItemIconInfo changeNameItem;
    public UIInput gangNameInput;
    public UIButton changeNameBtn;

    OpenClosePanel _openClose;

    void Awake()
    {
        // If any binding is missing, Awake returns before subscribing to anything, so the panel
        // stays inert.
        if (changeNameItem == null || gangNameInput == null || changeNameBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("GangNamePanel bind error");

            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;

        Singleton<GameManager>.Instance.GangMgr.OnGangNameChangeEvent += OnGangNameChange;

        EventDelegate.Add(changeNameBtn.onClick, OnChangeName);
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
            gameMgr.GangMgr.OnGangNameChangeEvent -= OnGangNameChange;
    }


    void OnPanelStartOpen(object param)
    {
        int itemId = Singleton<ConfigManager>.Instance.GangSetting.GangNameChangeItemID;
        
        changeNameItem.SetItemEx(itemId, 1);
    }

    void OnChangeName()
    {
        // Trimming means "  Abc " is checked and sent as "Abc", so a name made only of spaces
        // reaches ChangeGangName as an empty string.
        string newName = gangNameInput.value.Trim();
        ChangeGangNameResult result = Singleton<GameManager>.Instance.GangMgr.ChangeGangName(newName);

        // Only results that ChangeGangName returns at once get a tip here. Any other result gets
        // no tip in this method, and OnGangNameChange handles the later outcome.
        if (result == ChangeGangNameResult.EqualCurGangName || result == ChangeGangNameResult.IllegalCharacter)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
        }
        else if (result == ChangeGangNameResult.NameTooShort)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4625));
        }
        else if (result == ChangeGangNameResult.NoChangeItem)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4504));
        }
    }

    /// <summary>
    /// On success the panel closes before the tip opens. IllegalCharacter shows the same tip as the
    /// immediate check in OnChangeName. Other results are only logged in debug builds.
    /// </summary>
    void OnGangNameChange(ChangeGangNameResult result)
    {
        if (result == ChangeGangNameResult.Success)
        {
            _openClose.Close(false);
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4505));
        }
        else if (result == ChangeGangNameResult.IllegalCharacter)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
        }
        else
        {
            if (Global.DEBUG)
                Debug.LogWarning("change gangName fail error: " + result.ToString());
        }
    }
}
