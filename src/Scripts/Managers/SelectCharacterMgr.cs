/// <summary>
/// 选武将：武将列表当前的用途(ShowType)，列表中选中或取消选中武将时发出 SelectCharacterChangedEvent(武将 id, 状态)。
/// 列表的初始化和选择(Init、SelectCharacter……)随选武将的界面来，它们还不在编译中。
/// </summary>
public class SelectCharacterMgr : GameSystem
{
    private SelectCharacterShowType _showType;

    public event Callback<int, SelectState> SelectCharacterChangedEvent;

    public SelectCharacterShowType ShowType
    {
        get { return _showType; }
    }
}
