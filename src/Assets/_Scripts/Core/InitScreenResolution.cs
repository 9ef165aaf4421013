/*
 * Start runs as a coroutine: a screen taller than 720 is scaled down keeping its aspect, and
 * IsSuccess turns true once the change has had a frame end to apply.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 启动场景中设置屏幕分辨率：屏幕高度超过上限时按比例降低分辨率，减少渲染开销。
/// 分辨率在帧末生效，生效后 IsSuccess 为 true，游戏初始化等待它完成后再继续。
/// </summary>
public class InitScreenResolution : SceneSingleton<InitScreenResolution>
{
    const int MAX_SCREEN_HEIGHT = 720;

    bool _isSuccess;

    public bool IsSuccess {
        get { return _isSuccess; }
    }

    IEnumerator Start()
    {
        int width = Screen.width;
        int height = Screen.height;
        if (height > MAX_SCREEN_HEIGHT) {
            // E.g. 1920x1080 becomes 1280x720.
            width = Mathf.RoundToInt(width * (float)MAX_SCREEN_HEIGHT / height);
            height = MAX_SCREEN_HEIGHT;
            Screen.SetResolution(width, height, true);
            yield return new WaitForEndOfFrame();
        }
        _isSuccess = true;
    }
}
