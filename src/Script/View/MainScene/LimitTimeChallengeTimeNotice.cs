/*
 * Shows a countdown label for the limit-time challenge with the least time left, and hides it when
 * the manager reports id -1. The change handler runs once in Start and again on every change event
 * subscribed in Awake. While an id is set, it subscribes to the manager's tick, with _isRegist
 * keeping that handler added at most once and removed on reset or destroy.
 */
using UnityEngine;

public class LimitTimeChallengeTimeNotice : MonoBehaviour
{
    public UILabel countDownLab;

    /// <summary>
    /// True while OnLimitTimeChallengeTick is subscribed; it keeps each add matched by one remove.
    /// </summary>
    private bool _isRegist;
    private int _challengeId = -1;

    void Awake()
    {
        // Without a bound label nothing is subscribed, and the component does nothing.
        if (countDownLab == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("LimitTimeChallengeNotice bind error");
            return;
        }

        countDownLab.gameObject.SetActive(false);
        Singleton<GameManager>.Instance.LimitTimeChallengeMgr.OnMinLeftTimeChallengeChangedEvent +=
            OnMinLeftTimeChallengeChanged;
    }

    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.LimitTimeChallengeMgr.OnMinLeftTimeChallengeChangedEvent -=
                OnMinLeftTimeChallengeChanged;
            if (_isRegist)
            {
                gameMgr.LimitTimeChallengeMgr.OnLimitTimeChallengeTickEvent -= OnLimitTimeChallengeTick;
                _isRegist = false;
            }
        }
    }

    void Start()
    {
        OnMinLeftTimeChallengeChanged();
    }

    /// <summary>
    /// A -1 id hides the label and drops the tick subscription; any other id shows the label,
    /// records the id, refreshes the text and subscribes to ticks if not yet subscribed.
    /// </summary>
    void OnMinLeftTimeChallengeChanged()
    {
        LimitTimeChallengeManager mgr = Singleton<GameManager>.Instance.LimitTimeChallengeMgr;
        if (mgr.MinLeftTimeChallengeId == -1)
        {
            countDownLab.gameObject.SetActive(false);
            if (_isRegist)
            {
                mgr.OnLimitTimeChallengeTickEvent -= OnLimitTimeChallengeTick;
                _isRegist = false;
            }
        }
        else
        {
            countDownLab.gameObject.SetActive(true);
            _challengeId = mgr.MinLeftTimeChallengeId;
            UpdateLeftTime();

            if (!_isRegist)
            {
                mgr.OnLimitTimeChallengeTickEvent += OnLimitTimeChallengeTick;
                _isRegist = true;
            }
        }
    }

    void OnLimitTimeChallengeTick()
    {
        UpdateLeftTime();
    }

    void UpdateLeftTime()
    {
        var leftTime = Singleton<GameManager>.Instance.LimitTimeChallengeMgr.GetChallengeLeftTime(_challengeId);
        // The left time is offset by 59 before TimeToString5 formats it, so a left time of 1 is
        // formatted as 60.
        countDownLab.text = (leftTime + 59).TimeToString5();
    }
}
