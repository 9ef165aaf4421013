/*
 * Runs the destiny character chooser. Start collects the DestinyCharacterItem components under the
 * grid and listens to their selection. Each time the OpenClosePanel starts opening, the items are
 * refilled from DestinyMgr.DestinyInfos by index and the selection marker moves onto the chosen
 * character. Picking a different character writes CharacterId and FightDifficult into DestinyMgr
 * and then runs onChangeCharacter. Items and infos are paired purely by position, so the grid's
 * child order must match the order of the info list.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class DestinyCharacterPanel : MonoBehaviour
{
    public UIGrid characterGrid;

    public UIPlayTween selectCharacter;

    private List<DestinyCharacterItem> _characterItemList;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// These callbacks run after a character change has been written into DestinyMgr, so they can
    /// read the new CharacterId and FightDifficult.
    /// </summary>
    public List<EventDelegate> onChangeCharacter = new List<EventDelegate>();

    private void Start()
    {
        if (characterGrid == null && Global.DEBUG)
        {
            Debug.LogError("DestinyCharacterChose component not bind!");
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        // Unsubscribed in OnDestroy; the item selection handlers added below are not removed
        // there.
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        _characterItemList = new List<DestinyCharacterItem>();
        characterGrid.GetComponentsInChildren(_characterItemList);
        for (int i = 0; i < _characterItemList.Count; i++)
        {
            _characterItemList[i].OnSelectCharacter += OnSelectCharacter;
        }
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    private void OnSelectCharacter(int charId)
    {
        DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
        DestinyInfo destinyInfo = destinyMgr.GetDestinyInfo(charId);
        // A positive LastDifficulty means this character has been challenged before.
        bool ifHasChallenged = destinyInfo.LastDifficulty > 0;

        // Reselecting the current character skips the write and the callbacks, but it still
        // reaches the tip-or-close step below.
        if (charId != destinyMgr.CharacterId)
        {
            destinyMgr.CharacterId = destinyInfo.Character;
            // Uses the same rule as DestinyCharacterItem.SetDestinyInfo: the last difficulty if
            // the character was challenged, otherwise the highest valid difficulty.
            int checkDifficulty = ifHasChallenged
                ? destinyInfo.LastDifficulty
                : destinyMgr.GetMaxValidDifficulty(destinyInfo);
            destinyMgr.FightDifficult = checkDifficulty;

            EventDelegate.Execute(onChangeCharacter);
        }

        // A challenged character keeps the chooser open and only shows a tip; an unchallenged one
        // closes the chooser.
        if (ifHasChallenged)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3303));
        }
        else
        {
            _openClosePanel.ClosePanel();
        }
    }

    public void UpdateSelectPosition()
    {
        int charId = Singleton<GameManager>.Instance.DestinyMgr.CharacterId;
        DestinyCharacterItem charItem = GetCharacterItem(charId);
        // Places the marker on the item whose CharId equals DestinyMgr.CharacterId, then plays the
        // marker tween forward.
        selectCharacter.transform.position = charItem.transform.position;

        selectCharacter.PlayForward();
    }

    /// <summary>
    /// Linear search by CharId that returns null when no item carries that id.
    /// </summary>
    private DestinyCharacterItem GetCharacterItem(int charId)
    {
        for (int i = 0; i < _characterItemList.Count; i++)
        {
            DestinyCharacterItem charItem = _characterItemList[i];

            if (charItem.CharId == charId)
            {
                return charItem;
            }
        }

        return null;
    }

    public void UpdateCharacterList()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        List<DestinyInfo> infoList = gameManager.DestinyMgr.DestinyInfos;
        // On a count mismatch (for example, 5 infos against 4 items) it logs only in debug builds
        // and leaves every item and the marker unchanged.
        if (infoList.Count != _characterItemList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("DestinyInfoList Length:{0} Can't ChoseItemList:{1} ", infoList.Count, _characterItemList.Count));
            }
            return;
        }

        for (int i = 0; i < infoList.Count; i++)
        {
            DestinyInfo info = infoList[i];
            DestinyCharacterItem charItem = _characterItemList[i];
            charItem.SetDestinyInfo(info);
        }

        // Runs after the refill because GetCharacterItem matches on the CharId values that
        // SetDestinyInfo has just written.
        UpdateSelectPosition();
    }

    private void OnOpenStart(object param)
    {
        UpdateCharacterList();
    }
}
