/*
 * Queues texts and scrolls them one at a time leftward across a fixed-width region, moving them
 * each frame by unscaled time. The next queued text starts as soon as the current one leaves.
 * OnFinishRolling fires when a text leaves and the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 滚动标题(跑马灯)：Add 的文字依次从区域右边进入，以 speed 向左滚出区域左边；
/// 加入的文字都滚完后发出 OnFinishRolling
/// </summary>
public class RollingTitle : MonoBehaviour
{
    public UILabel titleLabel;
    public float speed = 100f;                  //每秒滚动的距离
    public float regionWidth = 600f;            //滚动区域宽

    public event Callback OnFinishRolling;

    private Queue<string> _contentQueue = new Queue<string>();
    private bool _isRolling;

    public void Add(string content)
    {
        _contentQueue.Enqueue(content);
        // Texts added while one is rolling wait in the queue until Update reaches them.
        if (!_isRolling)
        {
            RollNext();
        }
    }

    private void RollNext()
    {
        titleLabel.text = _contentQueue.Dequeue();
        Vector3 pos = titleLabel.transform.localPosition;
        // The start and end x mirror each other. With regionWidth 600 and label width 200, a text
        // starts at 400 and ends at -400, which is 800 units or 8 seconds at speed 100.
        pos.x = (regionWidth + titleLabel.width) * 0.5f;
        titleLabel.transform.localPosition = pos;
        _isRolling = true;
    }

    private void Update()
    {
        if (!_isRolling)
        {
            return;
        }
        Transform trans = titleLabel.transform;
        Vector3 pos = trans.localPosition;
        // Unscaled delta keeps the pace the same when Time.timeScale changes or is 0.
        pos.x -= speed * Time.unscaledDeltaTime;
        trans.localPosition = pos;
        if (pos.x > -(regionWidth + titleLabel.width) * 0.5f)
        {
            return;
        }
        if (_contentQueue.Count > 0)
        {
            RollNext();
            return;
        }
        _isRolling = false;
        if (OnFinishRolling != null)
        {
            OnFinishRolling();
        }
    }
}
