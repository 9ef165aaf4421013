/*
 * One entry in the server-group grid. It shows a group's name, keeps the group's id, and tells
 * ServerListPanel to list that group's servers when its toggle turns on.
 */
using UnityEngine;

public class ServerGroupItem : MonoBehaviour
{
    public UILabel groupNameLab;
    public UIToggle toggle;
    public ServerListPanel serverListPanel;

    private int _groupId;

    void Awake()
    {
        if (groupNameLab == null  
            || toggle == null
            || serverListPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerGroupItem bind error");
            }
            return;
        }

        EventDelegate.Add(toggle.onChange, OnSelectServerGroup);
    }

    public void UpdateServerGroupInfo(ServerGroupInfo serverListInfo)
    {
        groupNameLab.text = serverListInfo.name;
        _groupId = serverListInfo.id;
    }

    void OnSelectServerGroup()
    {
        // onChange fires both when the toggle turns on and when it turns off; only turning on
        // rebuilds the list, so switching off the previous toggle does nothing.
        if (UIToggle.current.value)
        {
            serverListPanel.OnSelectServerGroup(_groupId);
        }
    }
}
