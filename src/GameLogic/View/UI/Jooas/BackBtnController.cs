/*
 * Hooks the UIButton on the same object so that a click asks the scene's MainSceneUIManager to
 * reopen the previous system. Without a UIButton it only warns in debug builds and hooks nothing.
 */
using UnityEngine;

public class BackBtnController : MonoBehaviour {

    private UIButton _btnBack;

    void Awake()
    {
        _btnBack = GetComponent<UIButton>();
        if (_btnBack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("BackBtnController can't find back btn!");
            }
            return;
        }

        EventDelegate.Add(_btnBack.onClick, OnBack);
    }

    void OnBack()
    {
        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainUIMgr != null)
        {
            mainUIMgr.OpenPreSystem();
        }
    }
}
