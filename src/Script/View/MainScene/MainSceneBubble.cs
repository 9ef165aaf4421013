/*
 * Drives a speech bubble that follows a scene transform and, for the hot spring system, shows
 * random localized text on spring ticks. SetBubbleInfo sets the follow target and subscribes to
 * that tick. ReleaseFollowTarget clears the target and unsubscribes, so each SetBubbleInfo needs a
 * matching ReleaseFollowTarget.
 */
using UnityEngine;

public class MainSceneBubble : MonoBehaviour
{
    private SystemType _systemType;
    public UIFollowTarget target;
    public UIPlayTween bubbleTween;
    public UILabel labelBubble;


    private void Awake()
    {
        if (null == target || null == bubbleTween || null == labelBubble)
        {
            if (Global.DEBUG)
                Debug.LogError("MainSceneBubble component not bind!");
            return;
        }
    }

    private void OnDestroy()
    {

    }

    /// <summary>
    /// For the hot spring system, each call adds one tick subscription, and ReleaseFollowTarget
    /// removes one.
    /// </summary>
    public void SetBubbleInfo(SystemType systemType, Transform transform, Vector3 offset)
    {
        _systemType = systemType;
        target.Target = transform;
        target.targetOffset = offset;

        RegisterEvent();
    }

    private void RegisterEvent()
    {
        if (_systemType == SystemType.HotSpring)
        {
            Singleton<GameManager>.Instance.HotSpringMgr.SpringTickEvent += OnSpringTick;
        }
    }

    private void UnRegisterEvent()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (null == gameMgr)
            return;

        if (_systemType == SystemType.HotSpring)
        {
            gameMgr.HotSpringMgr.SpringTickEvent -= OnSpringTick;
        }
    }

    public void ReleaseFollowTarget()
    {
        target.Target = null;
        UnRegisterEvent();
    }

    /// <summary>
    /// A bubble shows only when this object is active in the hierarchy, the scene is Prepare and
    /// the player has no spring buff. The text index runs from 0 to Length - 1, such as 0, 1 or 2
    /// for three ids. A timer plays the tween in reverse after two unscaled seconds.
    /// </summary>
    private void OnSpringTick()
    {
        if (!gameObject.activeInHierarchy)
            return;
        MainSceneManager mainSceneMgr = SceneSingleton<MainSceneManager>.Instance;
        if (mainSceneMgr.CurSceneType != SceneType.Prepare)
            return;
        bool hasBuff = Singleton<GameManager>.Instance.HotSpringMgr.HasSpringBuff;
        if (!hasBuff)
        {
            int[] springTextIdArray = HotSpringMgr.GetSpringSetting().BubbleText;
            int randomIndex = UnityEngine.Random.Range(0, springTextIdArray.Length);
            labelBubble.text = LanUtil.GetLanStr(springTextIdArray[randomIndex]);
            bubbleTween.PlayForward();
            Singleton<TimerEventMgr>.Instance.Add(2.0f, OnHideBubble, TimeType.Unscaled);
        }
    }

    /// <summary>
    /// On enable, the bubble object is hidden if the spring buff is already active.
    /// </summary>
    void OnEnable()
    {
        if (_systemType == SystemType.HotSpring)
        {
            bool hasBuff = Singleton<GameManager>.Instance.HotSpringMgr.HasSpringBuff;
            if (hasBuff)
            {
                bubbleTween.gameObject.SetActive(false);
            }
        }
    }

    private void OnHideBubble()
    {
        bubbleTween.Play(false);
    }


}
