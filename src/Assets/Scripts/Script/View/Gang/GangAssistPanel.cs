/*
 * Shows the gang's support characters in a sorted grid and lets the player send one of their own
 * characters as support. Awake wires the panel's open and close events, GangManager events and the
 * buttons. Refreshes do nothing while the panel is closed, so opening the panel forces a full
 * update. Sending runs in this order: the send button opens the character select panel, a
 * selection asks for confirmation, and a confirmed choice calls GangManager.StartSupport, whose
 * result event shows a tip. Grid rows are pooled and reused, with the template as the first row.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class GangAssistPanel : MonoBehaviour
{
    public UIButton closeBtn;
    public UIButton sendAssistBtn;

    public UIGrid grid;
    public UIScrollView scrollView;
    public AssistCharacterInfo template_assitInfo;
    public OpenClosePanel myAssistInfoPanel;

    private OpenClosePanel _selfOpenClosePanel;
    /// <summary>
    /// Character id that the confirmation callback passes to StartSupport or UnselectCharacter; it
    /// is set on each send click and on each unlocked selection.
    /// </summary>
    private int _selfCharacterId;

    /// <summary>
    /// Row pool in grid order; index 0 is the template itself, and later entries are clones added
    /// by UpdateAssistCharacters.
    /// </summary>
    private List<AssistCharacterInfo> _assistCharacterInfoList = new List<AssistCharacterInfo>();
    /// <summary>
    /// Guards the selection-changed subscription so it is added at most once per opening and
    /// removed on close or destroy.
    /// </summary>
    private bool _isRegisterSelectEvent;

    private void Awake()
    {
        // If any binding is missing, nothing is subscribed, and every later handler depends on
        // these fields.
        if (closeBtn == null || sendAssistBtn == null || grid == null || scrollView == null ||
            template_assitInfo == null || myAssistInfoPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;
        _selfOpenClosePanel.OnCloseStartEvent += OnStarClosePanel;

        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        gangManager.OnSupportCharacterInfoChangedEvent += UpdatePanel;
        gangManager.OnSingleSupportCharacterChangedEvent += OnSingleSupportCharacterChanged;
        gangManager.OnStartSupportResultEvent += OnStartSupportResult;
        gangManager.OnStopSupportResultEvent += OnStopSupportResult;
        gangManager.OnSelfInfoChangedEvent += UpdateCurrentAssist;

        EventDelegate.Add(closeBtn.onClick, OnCloseBtnClick);
        EventDelegate.Add(sendAssistBtn.onClick, OnSendAssistBtnClick);

        // Clones are made from this inactive template, so they start hidden until
        // UpdateAssistCharacters activates them.
        template_assitInfo.gameObject.SetActive(false);
        _assistCharacterInfoList.Add(template_assitInfo);

        // With Custom sorting, every grid.Reposition orders rows through SortAssistCharacter.
        grid.sorting = UIGrid.Sorting.Custom;
        grid.onCustomSort += SortAssistCharacter;
    }

    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangMgr.OnSupportCharacterInfoChangedEvent -= UpdatePanel;
            gameMgr.GangMgr.OnSingleSupportCharacterChangedEvent -= OnSingleSupportCharacterChanged;
            gameMgr.GangMgr.OnStartSupportResultEvent -= OnStartSupportResult;
            gameMgr.GangMgr.OnStopSupportResultEvent -= OnStopSupportResult;
            gameMgr.GangMgr.OnSelfInfoChangedEvent -= UpdateCurrentAssist;
            // Covers destruction while the panel is still open, when the close handler has not yet
            // removed the subscription.
            if (_isRegisterSelectEvent)
            {
                gameMgr.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
                _isRegisterSelectEvent = false;
            }
        }
    }

    private void OnStartOpenPanel(object param)
    {
        UpdatePanel();
        scrollView.ResetPosition();
        
        // Selections are only of interest while this panel is open, so the subscription lives from
        // open start to close start.
        if (!_isRegisterSelectEvent)
        {
            Singleton<GameManager>.Instance.SelectCharacterMgr.SelectCharacterChangedEvent += OnCharacterSelected;
            _isRegisterSelectEvent = true;
        }
    }

    private void OnStarClosePanel()
    {
        if (_isRegisterSelectEvent)
        {
            Singleton<GameManager>.Instance.SelectCharacterMgr.SelectCharacterChangedEvent -= OnCharacterSelected;
            _isRegisterSelectEvent = false;
        }
    }

    private void OnSingleSupportCharacterChanged(SupportCharacterChangeType type, long playerId)
    {
        UpdatePanel();
    }

    private void OnCloseBtnClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    private void OnSendAssistBtnClick()
    {
        // Defaults the chosen id to the player's first character; OnCharacterSelected overwrites
        // it with the actual pick.
        _selfCharacterId = Singleton<GameManager>.Instance.MainPlayer.CharacterList[0].Info.CharId;

        SelectCharacterMgr selecMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        selecMgr.Init(SelectCharacterShowType.ShowUnlockUsedLimit, 0, null, true, false, 3);
        Singleton<UIManager>.Instance.OpenPanel(PanelType.CharacterSelectPanel, false);
    }

    private void OnCharacterSelected(int id, SelectState state)
    {
        // Ignores selection events raised while this panel is closed and deselect events, which
        // the select panel may fire for other users.
        if (!_selfOpenClosePanel.IsOpened || state != SelectState.Select)
        {
            return;
        }

        bool isUnlocked = Singleton<GameManager>.Instance.MainPlayer.IsCharacterUnlocked(id);
        // Locked characters are ignored without prompting.
        if (isUnlocked)
        {
            _selfCharacterId = id;
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(4688), OnSelectConfirmClose, null);
        }
    }

    private void OnSelectConfirmClose(bool isTrue)
    {
        // Only the CannotUseButAllUsedGlobal result of StartSupport gets a tip here. Other
        // feedback comes from OnStartSupportResult when GangManager raises its result event.
        if (isTrue)
        {
            Singleton<UIManager>.Instance.ClosePanel(PanelType.CharacterSelectPanel);
            GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
            SupportOperationResult result = gangMgr.StartSupport(_selfCharacterId);
            if (result == SupportOperationResult.CannotUseButAllUsedGlobal)
            {
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4613), null);
            }
        }
        else
        {
            // A refused confirmation clears the pick in the select panel, so the same character
            // can be chosen again.
            Singleton<GameManager>.Instance.SelectCharacterMgr.UnselectCharacter(_selfCharacterId);
        }
    }

    private void OnStartSupportResult(GangOperationResult result)
    {
        switch (result)
        {
            case GangOperationResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602), null);
                // Refreshes at once so the send button hides and my-assist info shows without
                // waiting for a self-info event.
                UpdateCurrentAssist();
                break;
            case GangOperationResult.SupportInCD:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4813), null);
                break;
            case GangOperationResult.CharacterNotExist:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4612), null);
                break;
            case GangOperationResult.AlreadySupport:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4611), null);
                break;
            case GangOperationResult.SystemError:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616), null);
                break;
            case GangOperationResult.InvalidParam:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617), null);
                break;
            // Results without a case give the player no feedback and are only logged in debug
            // builds.
            default:
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("StartAssistError result: {0} ", result));
                }
                break;
        }
    }

    private void OnStopSupportResult(GangOperationResult result)
    {
        switch (result)
        {
            // A successful stop shows no tip.
            case GangOperationResult.Success:
                break;
            case GangOperationResult.SupportInCD:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4813), null);
                break;
            case GangOperationResult.AlreadySupport:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4611), null);
                break;
            case GangOperationResult.SystemError:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4616), null);
                break;
            case GangOperationResult.InvalidParam:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4617), null);
                break;
            default:
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("StartAssistError result: {0} ", result));
                }
                break;
        }
    }

    private void UpdatePanel()
    {
        UpdateAssistCharacters();
        UpdateCurrentAssist();
    }

    /// <summary>
    /// Reuses pooled rows before creating new ones. Example: with 3 pooled rows and 5 support
    /// entries, rows 0 to 2 are reused and 2 clones are added; with 5 rows and 2 entries, rows 2 to
    /// 4 are hidden.
    /// </summary>
    private void UpdateAssistCharacters()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        List<GangSupportCharacterInfo> supportCharacterList = Singleton<GameManager>.Instance.GangMgr.SupportCharacterList;
        // Captured before the loop so the hide pass below covers only rows that existed earlier,
        // never clones just added.
        int itemCount = _assistCharacterInfoList.Count;
        AssistCharacterInfo assitCharacterInfo;
        int i;
        for (i = 0; i < supportCharacterList.Count; i++)
        {
            if (i < itemCount)
            {
                assitCharacterInfo = _assistCharacterInfoList[i];
            }
            else
            {
                assitCharacterInfo = GameObject.Instantiate(template_assitInfo) as AssistCharacterInfo;
                Transform trans = assitCharacterInfo.transform;
                trans.parent = grid.transform;
                // Copies the template's scale after reparenting so clones match the first row's
                // size.
                trans.localScale = template_assitInfo.transform.localScale;

                _assistCharacterInfoList.Add(assitCharacterInfo);
            }

            assitCharacterInfo.gameObject.SetActive(true);
            assitCharacterInfo.SetInstance(supportCharacterList[i]);
        }

        for (; i < itemCount; i++)
        {
            _assistCharacterInfoList[i].gameObject.SetActive(false);
        }

        // Runs the custom sort and lays out the active rows.
        grid.Reposition();
    }

    private void UpdateCurrentAssist()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        // Only one support can be shown at a time: while supporting, the send button is hidden and
        // the player's current assist info is shown instead.
        if (gangManager.IsSupporting)
        {
            myAssistInfoPanel.Open(false, null, null);
            sendAssistBtn.gameObject.SetActive(false);
        }
        else
        {
            myAssistInfoPanel.Close(false);
            sendAssistBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Orders rows by Fighting, highest first, then by member Level, highest first. Example:
    /// Fighting 900 against 800 returns -1, so A comes first; with equal Fighting and levels 30
    /// against 40 it returns 1, so B comes first. Each row's PlayerId must resolve in both
    /// GangManager lookups.
    /// </summary>
    private static int SortAssistCharacter(Transform a, Transform b)
    {
        long idA = a.GetComponent<AssistCharacterInfo>().PlayerId;
        long idB = b.GetComponent<AssistCharacterInfo>().PlayerId;
        GangManager gangManager = Singleton<GameManager>.Instance.GangMgr;
        int fightingMaxA = gangManager.GetGangSupportCharacterInfo(idA).BaseInfo.Fighting;
        int fightingMaxB = gangManager.GetGangSupportCharacterInfo(idB).BaseInfo.Fighting;
        if (fightingMaxA != fightingMaxB)
        {
            return fightingMaxA > fightingMaxB ? -1 : 1;
        }
        int levelA = gangManager.GetGangMemberInfoByPlayerID(idA).Level;
        int levelB = gangManager.GetGangMemberInfoByPlayerID(idB).Level;
        return levelB.CompareTo(levelA);
    }
}
