/*
 * Connects the anti-cheat library's speed-hack and obscured-value detectors to a server report.
 * OnCheatDetected sends a ReqPlayerHackTypeMessage, throttling low-severity types, and raises
 * CheatDetectedEvent. OnGameStart re-reports the last recorded type when it is above
 * BattleCommand.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.Detectors;

public class AntiCheatManager : Singleton<AntiCheatManager>
{
    /// <summary>
    /// Cheat types at or below BattleCommand are reported at most once per this many seconds of
    /// unscaled time.
    /// </summary>
    private const float MIN_CHEAT_DETECTION_SYNC_INTERVAL = 60;

    public event Callback<CheatType> CheatDetectedEvent;
    /// <summary>
    /// Starting at the lowest float makes the first throttled report always pass the interval
    /// check.
    /// </summary>
    private float _lastCheatDetectionTime = -float.MaxValue;

    private CheatType _lastCheatType;

    public string battleVerificationPrefab = string.Empty; 

    protected override void Awake()
    {
        base.Awake();
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
        ObscuredCheatingDetector.StartDetection(OnObscuredCheatingDetected);

        Singleton<GameManager>.Instance.GameStartEvent += OnGameStart;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GameStartEvent -= OnGameStart;
        }
    }

    private void OnGameStart(bool isInit)
    {
        // Only types above BattleCommand are re-sent at the start of a new session.
        if (!isInit || _lastCheatType <= CheatType.BattleCommand) { return; }
        OnCheatDetected(_lastCheatType);
    }

    private void OnSpeedHackDetected()
    {
        if (Global.DEBUG)
        {
            Debug.LogWarning("Speed hack detected!");
        }

        OnCheatDetected(CheatType.SpeedHack);
    }

    private void OnObscuredCheatingDetected()
    {
        if (Global.DEBUG)
        {
            Debug.LogWarning("Obscured cheating detected!");
        }

        OnCheatDetected(CheatType.ObscuredCheating);
    }

    public void OnCheatDetected(CheatType cheatType)
    {
        // Types above BattleCommand bypass the throttle and are sent on every detection.
        if (cheatType > CheatType.BattleCommand)
        {
            ReqPlayerHack(cheatType);
        }
        else if (Time.unscaledTime - _lastCheatDetectionTime > MIN_CHEAT_DETECTION_SYNC_INTERVAL)
        {
            ReqPlayerHack(cheatType);
            _lastCheatDetectionTime = Time.unscaledTime;
        }

        if (Global.DEBUG) { Debug.LogWarning("Cheat detected: " + cheatType); }

        // Listeners are notified on every detection, even when the server report was throttled.
        if (CheatDetectedEvent != null) { CheatDetectedEvent(cheatType); }
    }

    private void ReqPlayerHack(CheatType cheatType)
    {
        ReqPlayerHackTypeMessage reqPlayerHackTypeMsg = new ReqPlayerHackTypeMessage();
        reqPlayerHackTypeMsg.Type = (int)cheatType;
        Singleton<UnityNetWork>.Instance.SendMessage(reqPlayerHackTypeMsg, true);
    }


}
