/*
 * Shows a character's skills one at a time and loops playback of each one in the character
 * preview. Opening with a CharacterPreviewInfo preloads the character, fills the labels for the
 * first skill and starts a timer that calls Tick. Tick plays the skill once the preview is
 * prepared and the skill's loop delay has passed since the last playback finished. Each finish
 * event re-arms the wait, so playback repeats. ShowNextSkill moves to the next id and closes the
 * panel after the last one. Closing cancels the timer, closes the loading panel and ends the
 * preview.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SkillPreviewPanel : MonoBehaviour
{
    public UILabel skillNameAndLv;

    public UILabel skillDesc;

    public UILabel skillCD;

    public UILabel skillMP;

    public UIGrid signGrid;

    public SkillPreviewSignItem templateSignItem;

    /// <summary>
    /// Index into the preview info's skillId array.
    /// </summary>
    private int _curSkillIndex;

    private int _skillId;

    /// <summary>
    /// Seconds of unscaled time to wait after a playback finishes before replaying, taken from the
    /// skill's animation config.
    /// </summary>
    private float _loopPlaybackDelay;

    /// <summary>
    /// True while a playback is due. It is cleared when a playback starts and set again by
    /// SetSkillInfo and OnSkillFinished.
    /// </summary>
    private bool _waitForPlaySkill;

    private float _lastFinishedTime;

    /// <summary>
    /// Sign items in use. Entry 0 is the template itself; clones are appended as needed and never
    /// removed.
    /// </summary>
    private List<SkillPreviewSignItem> _signList;

    private CharacterPreviewInfo _curPreviewInfo;

    private TimerEvent _tickTimer;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        this._openClosePanel = base.GetComponent<OpenClosePanel>();
        this._openClosePanel.OnOpenStartEvent += new Callback<object>(this.OnPanelStartOpen);
        this._openClosePanel.OnCloseStartEvent += new Callback(this.OnPanelStartClose);
        if (null == this.skillNameAndLv || null == this.skillDesc || null == this.skillCD || null == this.skillMP || null == this.signGrid || null == this.templateSignItem) {
            if (Global.DEBUG) {
                Debug.LogWarning("SkillPreviewPanel bind error");
            }
            return;
        }
        // Created only when every binding exists.
        this._signList = new List<SkillPreviewSignItem>();
        this._signList.Add(this.templateSignItem);
        this.templateSignItem.gameObject.SetActive(false);
    }

    private void Start()
    {
        SceneSingleton<CharacterPreviewManager>.Instance.SkillFinishedEvent += new Callback(this.OnSkillFinished);
    }

    private void OnDestroy()
    {
        CharacterPreviewManager inst = SceneSingleton<CharacterPreviewManager>.Instance;
        if (null != inst) {
            inst.SkillFinishedEvent -= new Callback(this.OnSkillFinished);
        }
        if (null != this._tickTimer) {
            this._tickTimer.Cancel();
            this._tickTimer = null;
        }
    }

    private void Tick()
    {
        // Both times come from the unscaled clock, so the loop keeps running when the time scale
        // is zero.
        if (this._waitForPlaySkill && Time.unscaledTime - this._lastFinishedTime > this._loopPlaybackDelay) {
            this.PlaySkill();
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // A null parameter keeps the previous state and starts no timer.
        if (param == null) {
            return;
        }
        this._curPreviewInfo = (CharacterPreviewInfo)param;
        this._curSkillIndex = 0;
        SoulPressMgr soulPressMgr = Singleton<GameManager>.Instance.SoulPressMgr;
        // The soul press stage is passed only when that system is unlocked and still in effect;
        // otherwise 0 is passed.
        int soulPressStage = (soulPressMgr.IsSystemUnlock && !soulPressMgr.IsLoseEfficacy) ? soulPressMgr.CurStage : 0;
        SceneSingleton<CharacterPreviewManager>.Instance.PreloadCharacter(this._curPreviewInfo.charId, this._curPreviewInfo.stage, soulPressStage, true, ResourcePriority.High, CharacterPreviewManager.PreviewType.CharacterSkill, CharacterPreviewManager.PreviewKnifeType.None);
        this.SetSkillInfo();
        // Polls on unscaled time. The timer is cancelled in OnPanelStartClose and in OnDestroy.
        this._tickTimer = Singleton<TimerEventMgr>.Instance.Add(0f, new Callback(this.Tick), 0, 0.2f, TimeType.Unscaled);
    }

    private void OnPanelStartClose()
    {
        if (null != this._tickTimer) {
            this._tickTimer.Cancel();
            this._tickTimer = null;
        }
        UIManager instance = Singleton<UIManager>.Instance;
        if (null != instance) {
            instance.ClosePanel(PanelType.LoadingResourcePanel, false);
        }
        CharacterPreviewManager instance2 = SceneSingleton<CharacterPreviewManager>.Instance;
        if (null != instance2) {
            instance2.ClosePreview();
        }
    }

    private void SetSkillInfo()
    {
        this._skillId = this._curPreviewInfo.skillId[this._curSkillIndex];
        CharacterPreviewManager instance = SceneSingleton<CharacterPreviewManager>.Instance;
        instance.PreloadSkill(this._skillId);
        // A finish time of zero lets the first Tick that finds the preview prepared start playback
        // at once, as long as the unscaled clock already exceeds the loop delay.
        this._lastFinishedTime = 0f;
        this._waitForPlaySkill = true;
        // The loading panel stays up until PlaySkill finds the preview prepared.
        if (!instance.IsPrepared) {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.LoadingResourcePanel, false, null, null);
        }
        SkillAnimationConfig.AnimationConfig config = Singleton<SkillAnimationConfig>.Instance.GetConfig(this._skillId);
        this._loopPlaybackDelay = config.loopPlaybackDelay;
        ConfigManager instance2 = Singleton<ConfigManager>.Instance;
        SkillConfig configById = instance2.Skill.GetConfigById(this._skillId);
        // Skills in slot 4 show only their name; all others use a format text with the name and
        // the stage.
        if (4 == configById.Slot) {
            this.skillNameAndLv.text = LanUtil.GetLanStr(configById.Name);
        }
        else {
            this.skillNameAndLv.text = string.Format(LanUtil.GetLanStr(2446), LanUtil.GetLanStr(configById.Name), instance2.Skill.GetStage(this._skillId));
        }
        this.skillDesc.text = LanUtil.GetLanStr(configById.Desc);
        this.skillCD.text = string.Format(LanUtil.GetLanStr(2447), configById.Cd);
        this.skillMP.text = string.Format(LanUtil.GetLanStr(2448), configById.Cost);
        // The number of sign items to add when the list is shorter than the skill's signs. For
        // example, one item and three signs means two clones. When the list is longer, the loop
        // below hides the surplus instead.
        int num = Mathf.Abs(configById.SkillSign.Length - this._signList.Count);
        if (this._signList.Count < configById.SkillSign.Length) {
            Transform transform = this.templateSignItem.transform;
            for (int i = 0; i < num; i++) {
                SkillPreviewSignItem skillPreviewSignItem = UnityEngine.Object.Instantiate<SkillPreviewSignItem>(this.templateSignItem, transform.position, transform.rotation);
                Transform transform2 = skillPreviewSignItem.transform;
                transform2.parent = this.signGrid.transform;
                transform2.localScale = Vector3.one;
                transform2.localRotation = transform.localRotation;
                this._signList.Add(skillPreviewSignItem);
            }
        }
        for (int j = 0; j < this._signList.Count; j++) {
            SkillPreviewSignItem skillPreviewSignItem2 = this._signList[j];
            if (j >= configById.SkillSign.Length) {
                skillPreviewSignItem2.gameObject.SetActive(false);
            }
            else {
                skillPreviewSignItem2.gameObject.SetActive(true);
                skillPreviewSignItem2.UpdateSign(configById.SkillSign[j]);
            }
        }
        // Marks the grid for repositioning after items were shown or hidden.
        this.signGrid.repositionNow = true;
    }

    private void OnSkillFinished()
    {
        // Finish events that arrive while the panel is closed are ignored.
        if (!this._openClosePanel.IsOpened) {
            return;
        }
        this._lastFinishedTime = Time.unscaledTime;
        this._waitForPlaySkill = true;
    }

    private void PlaySkill()
    {
        // A skill id of -1 is never played.
        if (-1 == this._skillId) {
            return;
        }
        CharacterPreviewManager instance = SceneSingleton<CharacterPreviewManager>.Instance;
        if (!instance.IsPrepared) {
            return;
        }
        UIManager instance2 = Singleton<UIManager>.Instance;
        if (instance2.IsPanelOpend(PanelType.LoadingResourcePanel)) {
            instance2.ClosePanel(PanelType.LoadingResourcePanel, false);
        }
        // Cleared before starting so that Tick does not restart the skill; OnSkillFinished sets it
        // again.
        this._waitForPlaySkill = false;
        instance.Preview(this._skillId);
    }

    public void ShowNextSkill()
    {
        // Closes instead of advancing when the current index is the last one. For example, with
        // two skills, the call made at index 1 closes the panel.
        if (this._curSkillIndex + 1 > this._curPreviewInfo.skillId.Length - 1) {
            this._openClosePanel.ClosePanel();
            return;
        }
        this._curSkillIndex++;
        this.SetSkillInfo();
    }
}
