/*
 * While its OpenClosePanel is open, this shows skill bubbles for the skeleton of one camp. On
 * SkeletonAppearEvent for that camp, it tracks the actor's attack state and subscribes to
 * OnTriggerBuffEvent. It then immediately replays every configured skeleton skill already
 * triggered, so active skills pop at once, and later additions pop as they arrive. When the
 * skeleton disappears or the panel closes, the subscription is removed and every bubble is hidden.
 * A repeating timer ticks the visible bubbles so they expire.
 */
using UnityEngine;

public class SkeletonSkillBubble : MonoBehaviour
{
    public SkeletonSkillBubbleItem[] skillBubbles;
    public Camp camp;
    public float interval = 0.1f;
    /// <summary>
    /// The single tracked attacker; Init replaces it and UnInit clears it.
    /// </summary>
    private ActorAttackState _attacker;
    private OpenClosePanel _openClosePanel;
    private TimerEvent _timerEvent;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;
    }

    /// <summary>
    /// The appear subscription is live only while the panel is open. Any earlier timer is cancelled
    /// before a new one is added, so only one timer ticks at a time.
    /// </summary>
    private void OnOpenStart(object param)
    {
        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        _levelMgr.SkeletonAppearEvent += OnSkeletonAppear;

        UnInit();
        ClearTime();
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0 ,interval,TimeType.Unscaled);
    }

    private void ClearTime()
    {
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
    }

    private void Tick()
    {
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            SkeletonSkillBubbleItem _item = skillBubbles[i];
            if (!_item.IsShowing)
            {
                continue;
            }

            _item.Tick();
        } 
    }

    private void OnCloseStart()
    {
        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        _levelMgr.SkeletonAppearEvent -= OnSkeletonAppear;

        ClearTime();
        UnInit();
    }

    /// <summary>
    /// Detaches any previous attacker first, so only one actor feeds bubbles. A null actor
    /// therefore just cleans up.
    /// </summary>
    private void Init(ActorBasicState actor)
    {
        if (_attacker != null)
        {
            UnInit();
        }

        if (actor == null)
        {
            return;
        }

        _attacker = actor.Attack;
        _attacker.Actor.OnTriggerBuffEvent += OnTriggerBuff;

        InitShowSkillPop();
    }

    /// <summary>
    /// Other camps are ignored. A disappear passes null to Init, which detaches the current
    /// skeleton.
    /// </summary>
    private void OnSkeletonAppear(ActorBasicState actor, bool isAppear)
    {
        if (actor.Attack.Camp != camp)
        {
            return;
        }

        Init(isAppear ? actor : null);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
            _openClosePanel.OnCloseStartEvent -= OnCloseStart;
        }
    }

    private void UnInit()
    {
        if (_attacker != null)
        {
            _attacker.Actor.OnTriggerBuffEvent -= OnTriggerBuff;
        }
        _attacker = null;
        HideSkillBubbles();
    }

    /// <summary>
    /// Scans every skeleton skill in the config and replays each one the attacker has already
    /// triggered through OnTriggerBuff as an addition.
    /// </summary>
    private void InitShowSkillPop()
    {
        var skeletonSkillsConfigList = Singleton<ConfigManager>.Instance.SkeletonSkillsConfig.ConfigList;
        for(int i = 0; i < skeletonSkillsConfigList.Count; ++i)
        {
            int skillId = skeletonSkillsConfigList[i].Skillid;
            if(_attacker.IsTriggPassiveSkill(skillId))
            {
                OnTriggerBuff(camp, FormType.Skeleton, skillId, true);
            }
        }
    }

    private void HideSkillBubbles()
    {
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            skillBubbles[i].Hide();
        }
    }
    
    /// <summary>
    /// Uses the first idle bubble; when all are showing, the skill name is dropped.
    /// </summary>
    private void SkillPop(string skillName)
    {
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            SkeletonSkillBubbleItem _item = skillBubbles[i];
            if (!_item.IsShowing)
            {
                _item.Show(skillName);
                break;
            }
        }
    }

    /// <summary>
    /// The camp parameter shadows the field and is not used for filtering; the camp was already
    /// checked on appear. Only additions of skeleton-form skills that SoulSkeletonMgr treats as
    /// skeleton skills produce a bubble, named from the passive skill template's NameId.
    /// </summary>
    private void OnTriggerBuff(Camp camp, FormType formType, int skillId, bool isAdd)
    {
        if(!isAdd || formType != FormType.Skeleton)
        {
            return;
        }

        if(!SoulSkeletonMgr.IsSkeletonSkill(skillId))
        {
            return;
        }

        PassiveSkill _passiveSkill = Singleton<PassiveSkillManager>.Instance.GetTemplate(skillId);
        string skillName = LanUtil.GetLanStr(_passiveSkill.NameId);
        if(Global.DEBUG)
        {
            Debug.Log(string.Format("SkeletonSkillBubble camp:{0} skillId:{1} name:{2} time:{3}", _attacker.Camp, skillId, skillName, Singleton<TimeManager>.Instance.SystemTime));
        }
        SkillPop(skillName);
    }
}
