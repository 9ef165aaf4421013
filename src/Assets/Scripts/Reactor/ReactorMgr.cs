/*
 * Client-side manager for reactor item conversion: it checks whether the player holds enough
 * items, sends the request to the server, and relays a successful reply as a reward event. The
 * network handler is attached in the constructor and the level-change handler in Init, and Destroy
 * detaches both. OnStart with isInit evaluates whether the feature is open by comparing the
 * player's level with config entry 1. Level changes re-evaluate this until it opens, and at that
 * point the unlock manager is told that SystemType.Reactor is unlocked.
 */
using System; 
using UnityEngine;

public class ReactorMgr : GameSystem
{
    /// <summary>
    /// Latches to true once the level requirement is met, after which level changes are ignored; it
    /// is reset to false only on an initial start.
    /// </summary>
    private bool _isOpen;

	public ReactorMgr()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol; 
        protocol.OnResNuclearFusionMessage += OnResNuclearFusionMsg;

	}

    #region interface implements GameSystem
    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
            protocol.OnResNuclearFusionMessage -= OnResNuclearFusionMsg;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }  
    }

    public override void Init()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

    }

    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            _isOpen = false;
            UpdateOpenState();
        }        
    } 
    #endregion

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only level changes matter, and only while the feature is still closed.
        if (_isOpen || type != PlayerAttributeType.Level)
        {
            return;        
        }

        UpdateOpenState();
    }

    /// <summary>
    /// 检测碎片炼药开启状态
    /// </summary>
    private void UpdateOpenState()
    {
        ItemChangeSetting setting = Singleton<ConfigManager>.Instance.ItemChangeSetting.GetConfigById(1);
        GameManager gameManager = Singleton<GameManager>.Instance;
        // For example, with NeedLevel 20, level 19 leaves it closed and level 20 opens it.
        _isOpen = gameManager.MainPlayer.PlayerInfo.PlayerLevel >= setting.NeedLevel;
        if (_isOpen)
        {
            // Only an unlock is reported; a closed result reports nothing.
            gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Reactor, true);
        }
    }


    /// <summary>
    /// Takes each required item's held count divided by its needed count (integer division, so it
    /// rounds down) and returns the minimum over all requirements. For example, needing 3 of A and
    /// 2 of B while holding 10 A and 5 B gives 3 and 2, so 2. An empty requirement list returns 0.
    /// </summary>
    public static int GetMaxComposeCount( int itemId)
    {
        ItemComposeConfig config = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetConfigById(itemId);
        RewardItem[] rw = config.SynthesisNeedItem;
        int maxCount = 0;

        ItemMgr mgr = Singleton<GameManager>.Instance.ItemMgr;

        for (var i = 0; i < rw.Length; ++i)
        {

            int count = mgr.GetItemCount(rw[i].itemId);
            int resCount = count / rw[i].itemCount;
            if (i == 0)
            {
                maxCount = resCount;
            }
            else
            {
                maxCount = Mathf.Min(maxCount, resCount);
            }
        }

        return maxCount;
    }

    public static bool CheckReactor(ReactorType reactorType, int itemId, int count)
    {
        // Zero or negative counts are rejected before any config lookup.
        if (count <= 0)
        {
            if (Global.DEBUG)
            { 
                Debug.LogWarning(string.Format("Reactor item count {0} is invalid!", count));
            }
            return false;
        }

        // Compose checks every requirement scaled by count; any other type only checks that the
        // item itself is held at least count times.
        if (reactorType == ReactorType.Compose)   
        {
            ItemComposeConfig config = Singleton<ConfigManager>.Instance.ItemComposeConfig.GetConfigById(itemId);
            RewardItem[] rw = config.SynthesisNeedItem;
            ItemMgr mgr = Singleton<GameManager>.Instance.ItemMgr;
            bool isCompose = true;
            for (var i = 0; i < rw.Length; ++i)
            {
                // For example, a recipe needing 3 of an item with count 4 requires 12 held.
                int needItemCount = rw[i].itemCount * count; 

                if (mgr.GetItemCount(rw[i].itemId) < needItemCount)
                {
                    isCompose = false;
                    break;
                }
            }
            return isCompose;
        }
        else
        {
            return Singleton<GameManager>.Instance.ItemMgr.GetItemCount(itemId) >= count;
        } 
    }

    public event Callback<ReactorType, ItemInfo> OnReactorRewardEvent;

    private void OnResNuclearFusionMsg(Message message)
    {
        ResNuclearFusionMessage rolesend = message as ResNuclearFusionMessage;

        // A nonzero ReturnInfo means the request failed; this is only logged in debug builds, and
        // no event fires.
        if (rolesend.ReturnInfo != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("reactor failed error id: "+ rolesend.ReturnInfo);
            }
        }
        else
        {
            if (OnReactorRewardEvent != null)
            {
                OnReactorRewardEvent((ReactorType)rolesend.Type, rolesend.ItemInfo);
            }
        }
    }

    /// <summary>
    /// 客户端请求碎片炼药
    /// </summary>
    public bool ReqReactor(ReactorType type, int itemId, int num)
    {
        // The local check runs first, so when the inventory cannot cover the request this returns
        // false without sending anything.
        if (!CheckReactor(type, itemId, num))
        { 
            return false;
        }

        ReqNuclearFusionMessage msg = new ReqNuclearFusionMessage();
        msg.ParticleId = itemId;
        // The reactor type goes into a single byte on the wire.
        msg.OperateType = (byte)type;
        msg.Num = num;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);

        return true;
    }
}
