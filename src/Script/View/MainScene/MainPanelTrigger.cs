/*
 * Each time it is enabled, runs the activate delegates if the current main scene type equals
 * condition, and the deactive delegates otherwise.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainPanelTrigger : MonoBehaviour
{
    public SceneType condition;        
    public List<EventDelegate> deactive;
    public List<EventDelegate> activate;        

    void OnEnable()
    {
        if (condition == SceneSingleton<MainSceneManager>.Instance.CurSceneType)
        {
            EventDelegate.Execute(activate);
        }
        else
        {
            EventDelegate.Execute(deactive);
        }
    }
}
