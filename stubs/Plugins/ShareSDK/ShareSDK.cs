// Stand-in for ShareSDK's sharing component: the game hands it a share to a platform and gets the
// platform's answer in its handler. This machine has none of the platforms' apps, so every share
// fails as on a device without that app; nothing is ever shared.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Begin,
        Success,
        Fail,
        Cancel,
    }

    /// <summary>What a share carries.</summary>
    public class ShareContent
    {
        public string title;
        public string text;
        public string url;
        public string imageUrl;
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

        public EventHandler shareHandler;

        int _reqID;

        /// <summary>Shares to the platform; the handler hears the answer (here always: the app is not installed).</summary>
        public int ShareContent(PlatformType platform, ShareContent content)
        {
            int reqID = ++_reqID;
            Hashtable result = new Hashtable();
            result["error_code"] = 1;
            result["error_msg"] = platform + " client is not installed";
            if (shareHandler != null) shareHandler(reqID, ResponseState.Fail, platform, result);
            return reqID;
        }
    }
}
