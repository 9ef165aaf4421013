/*
 * Moves a camera transform in a straight line to destination over duration seconds, after an
 * optional delay, then runs the onFinished delegates. Teleport, a duration of zero or less, or
 * having no camera runs them at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 场景间的镜头平移：StartPanning 后(等 delay 秒)把镜头(target，未绑定时用主相机)
/// 在 duration 秒内从当前位置移到 destination，移到后调用 onFinished；瞬移时直接到位
/// </summary>
public class CameraPanning : MonoBehaviour {
    public Transform target;
    public Vector3 destination;
    public float duration = 1.0f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private Transform _camTrans;
    private Vector3 _from;
    private float _delay;
    private float _elapsed;
    private bool _isPanning = false;

    public void StartPanning(bool isTeleport, float delay) {
        _camTrans = target;
        if (_camTrans == null && Camera.main != null) {
            _camTrans = Camera.main.transform;
        }

        if (_camTrans == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("CameraPanning has no camera to move: " + name);
            }

            Finish();
            return;
        }

        if (isTeleport || duration <= 0) {
            // Also stops a pan already in progress, so Update does not move the camera away again.
            _isPanning = false;
            _camTrans.position = destination;
            Finish();
            return;
        }

        // Calling again mid-pan starts over from wherever the camera is now.
        _from = _camTrans.position;
        _delay = delay;
        _elapsed = 0;
        _isPanning = true;
    }

    void Update() {
        if (!_isPanning) {
            return;
        }

        if (_delay > 0) {
            _delay -= Time.deltaTime;
            // The delay counts down in scaled frame time, and the frame that ends it does not
            // advance the pan.
            return;
        }

        _elapsed += Time.deltaTime;
        // Example: duration 2 with 0.5 seconds elapsed gives t 0.25, a quarter of the way; the
        // clamp stops exactly at the destination.
        float t = Mathf.Clamp01(_elapsed / duration);
        _camTrans.position = _from + (destination - _from) * t;

        if (t >= 1) {
            _isPanning = false;
            Finish();
        }
    }

    private void Finish() {
        EventDelegate.Execute(onFinished);
    }
}
