/*
 * One row of a friends list or a blacklist. UpdatePlayerInfo copies a RelationshipPlayer into the
 * widgets and remembers its id, which the toggle, view and delete buttons then use. Toggle changes
 * are forwarded through OnSelectedEvent, and view asks FriendMgr for the player's info. Delete
 * removes the player from the friends list after a confirmation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 玩家列表项
/// </summary>
public class RelationshipPlayerItem : MonoBehaviour
{
    //玩家头像
    public CharacterHeadIcon headIco;
    //玩家名
    public UILabel playerNameLab;
    //玩家等级
    public UILabel playerLevelLab;
    //VIP等级
    public UILabel vipLevelLab;
    //玩家最后在线时间
    public UILabel offlineTimeLab;
    //选中状态
    public UIToggle selectToggle;
    //查看玩家
    public UIButton viewBtn;
    //删除按钮
    public UIButton delBtn;

    /// <summary>
    /// Set by UpdatePlayerInfo and used by select, view and delete, so a row must be filled before
    /// its buttons act on the right player.
    /// </summary>
    private long _playerId;
    
    public event Callback<long, bool> OnSelectedEvent;

    void Awake()
    {
        if (playerNameLab == null)
        {
            if (Global.DEBUG) Debug.LogWarning("RelationshipPlayerItem bind error");
            return;
        }

        // Widgets other than the name label are optional, and only those present are wired.
        if (selectToggle != null)
        {
            EventDelegate.Add(selectToggle.onChange, OnSelectPlayer);
        }
        if (viewBtn != null)
        {
            EventDelegate.Add(viewBtn.onClick, OnViewPlayer);
        }
        if(delBtn != null)
        {
            EventDelegate.Add(delBtn.onClick, OnDelPlayer);
        }
    }

    public void UpdatePlayerInfo(RelationshipPlayer player, bool isSelected = false)
    {
        _playerId = player.PlayerId;
        playerNameLab.text = player.PlayerName;

        if (selectToggle != null)
        {
            selectToggle.value = isSelected;
        }

        if(headIco != null)
        {
            headIco.UpdateHead(player.CharacterId, player.StageLevel, player.GrowthLevel);
        }

        // The builder is a shared global, so it is cleared before each label is built.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        if(playerLevelLab != null)
        {
            sb.Clear();
            playerLevelLab.text = sb.AppendFormat(LanUtil.GetLanStr(2419), player.Level).ToString();
        }
        if(vipLevelLab != null)
        {
            sb.Clear();
            vipLevelLab.text = sb.AppendFormat(LanUtil.GetLanStr(6501), player.Vip).ToString();
        }
        if(offlineTimeLab != null)
        {
            offlineTimeLab.text = FriendMgr.GetPlayerOffLineTime(player.OfflineTime);
        }
    }

    void OnSelectPlayer()
    {
        if(OnSelectedEvent != null)
        {
            // Sends the row's player id with the toggle's new state.
            OnSelectedEvent(_playerId, UIToggle.current.value);
        }
    }

    void OnViewPlayer()
    {
        Singleton<GameManager>.Instance.FriendMgr.ReqViewPlayerInfo(_playerId);
    }

    void OnDelPlayer()
    {
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129363), ConfirmDel);
    }

    void ConfirmDel(bool yesOrNo)
    {
        if (yesOrNo)
        {
            // Deletion always targets the friends list, using a list holding one id.
            List<long> delPlayerList = new List<long>();
            delPlayerList.Add(_playerId);
            Singleton<GameManager>.Instance.FriendMgr.RemoveRelationshipPlayer(RelationshipType.FriendsList, delPlayerList);
        }
    }
}
