/// <summary>
/// 护送系统：玩家的护送数据(剩余护送体力)，登出时清空。
/// 服务器未发来护送数据前为空。
/// </summary>
public class EscortMgr : GameSystem
{
    private int _escortVitRestNum;

    /// <summary>剩余护送体力</summary>
    public int EscortVitRestNum { get { return _escortVitRestNum; } }

    public override void OnLogout()
    {
        _escortVitRestNum = 0;
    }
}
