// Stand-in for EasyTouch's EasyTouch component: reads no touches; it keeps the NGUI mode and the
// NGUI cameras that the game sets. EasyTouch.instance finds the one in the scene or makes one.
using System.Collections.Generic;
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
    public struct NGUICamera
    {
        public Camera camera;
        public int layerMask;
    }

    static EasyTouch _instance;

    public bool enabledNGuiMode;
    public List<NGUICamera> nGUICameras = new List<NGUICamera>();

    public static EasyTouch instance
    {
        get
        {
            if (!_instance) _instance = FindObjectOfType<EasyTouch>();
            if (!_instance)
            {
                GameObject go = new GameObject("EasyTouch");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<EasyTouch>();
            }
            return _instance;
        }
    }
}
