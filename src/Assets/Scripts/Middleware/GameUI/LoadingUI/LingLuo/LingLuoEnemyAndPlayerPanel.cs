/*
 * Pops a text bubble over an actor when a LingLuo buff triggers for the configured camp. While its
 * OpenClosePanel is open, it listens to LevelManager spawn, boss and dying events. It subscribes
 * to each non-skeleton actor's OnTriggerLingLuoBuffEvent on spawn and unsubscribes on death or
 * when a boss leaves. A matching buff projects the actor's position from the main camera into the
 * UI camera and shows text in the first idle bubble. A repeating timer ticks the visible bubbles
 * so each hides itself when its time is up. At most one bubble is shown per open, because isUse
 * stays set until the panel closes.
 */
using UnityEngine;

//灵罗特效
public class LingLuoEnemyAndPlayerPanel : MonoBehaviour
{
    /// <summary>
    /// Pool of bubbles; all are hidden on every open and close.
    /// </summary>
    public LingLuoSkillBubbleItem[] skillBubbles;
    /// <summary>
    /// Only buffs whose camp equals this value produce a bubble.
    /// </summary>
    public Camp camp;
    /// <summary>
    /// Period, in seconds, of the timer that ticks the bubbles.
    /// </summary>
    public float interval = 0.1f;
    /// <summary>
    /// Latches after the first bubble is shown and is reset only in OnCloseStart.
    /// </summary>
    private bool isUse = false;
    private Camera _uiCamera;
    private Transform _targetTransform;
    private OpenClosePanel _openClosePanel;
    private TimerEvent _timerEvent;

    private void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;
    }

    /// <summary>
    /// Level-event subscriptions are added on each open and removed on each close, so they are live
    /// only while the panel is open. Any earlier timer is cancelled before a new one is added, so
    /// reopening never leaves two timers ticking.
    /// </summary>
    private void OnOpenStart(object param)
    {
        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        _levelMgr.PlayerSpawnEvent += OnPlayerSpawn;
        _levelMgr.BossAppearEvent += OnBossSpawn;
        _levelMgr.PlayerDyingEvent += OnPlayerDeath;

        _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        UnInit();
        ClearTime();
        _timerEvent = Singleton<TimerEventMgr>.Instance.Add(0, Tick, 0 ,interval,TimeType.Unscaled);
    }

    private void OnPlayerDeath(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // Skeleton forms are ignored both on spawn and on death.
        if (actor.FormType == FormType.Skeleton)
        {
            return;
        }

        if(actor == null)
        {
            return;
        }

        actor.OnTriggerLingLuoBuffEvent -= OnTriggerBuff;
    }

    private void OnPlayerSpawn(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (actor.FormType == FormType.Skeleton)
        {
            return;
        }

        if(actor == null)
        {
            return;
        }

        actor.OnTriggerLingLuoBuffEvent += OnTriggerBuff;
    }

    private void OnBossSpawn(ActorBasicState actor, bool isBorn)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (actor.FormType == FormType.Skeleton)
        {
            return;
        }

        // isBorn false means the boss is leaving, so its buff event is unsubscribed.
        if (!isBorn)
        {
            actor.OnTriggerLingLuoBuffEvent -= OnTriggerBuff;
            return;
        }
        //boss出生事件触发灵罗技能弹框
        else
        {
            if(actor == null)
            {
                return ;
            }

            actor.OnTriggerLingLuoBuffEvent += OnTriggerBuff; 
        }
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
            LingLuoSkillBubbleItem _item = skillBubbles[i];
            if (!_item.IsShowing)
            {
                continue;
            }

            _item.Tick();
        } 
    }

    /// <summary>
    /// Mirrors OnOpenStart: removes the level subscriptions, resets the one-bubble latch and
    /// target, stops the timer and hides the bubbles.
    /// </summary>
    private void OnCloseStart()
    {
        LevelManager _levelMgr = Singleton<LevelManager>.Instance;
        _levelMgr.PlayerSpawnEvent -= OnPlayerSpawn;
        _levelMgr.BossAppearEvent -= OnBossSpawn;
        _levelMgr.PlayerDyingEvent -= OnPlayerDeath;
        isUse = false;
        _targetTransform = null;
        ClearTime();
        UnInit();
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
        HideSkillBubbles();
    }

    private void HideSkillBubbles()
    {
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            skillBubbles[i].Hide();
        }
    }
    
    /// <summary>
    /// Converts the target's world position to main-camera viewport coordinates, then to a
    /// UI-camera world point, so the bubble sits over the actor on screen. If every bubble is
    /// already showing, nothing is shown.
    /// </summary>
    private void SkillPop(string skillName, float popTime)
    {
        Vector3 position = _targetTransform.position;
        Vector3 temp = Singleton<GameSceneManager>.Instance.MainCamera.WorldToViewportPoint(position);
        Vector3 pos = _uiCamera.ViewportToWorldPoint(temp);
        for (int i = 0; i < skillBubbles.Length; i++)
        {
            LingLuoSkillBubbleItem _item = skillBubbles[i];
            if (!_item.IsShowing)
            {
                _item.Show(skillName, pos, popTime);
                break;
            }
        }
    }

    private void OnTriggerBuff(ActorAttackState attack, Camp characterCamp, int skillId, float popTime)
    {
        //阵营不符合
        if (characterCamp != camp)
        {
            return;
        }

        //只显示一个灵罗技能弹框
        if (isUse)
        {
            return;
        }

        // The target is stored before SkillPop, which reads its position.
        _targetTransform = attack.Actor.CachedTransform;
        isUse = true;
        // popTime is passed through to the bubble; a value of 0 keeps the bubble's own duration.
        SkillPop(LanUtil.GetLanStr(101767), popTime);
    }
}
