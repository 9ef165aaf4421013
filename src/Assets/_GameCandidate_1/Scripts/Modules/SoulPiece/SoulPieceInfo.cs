/// <summary>
/// 碎片兑换英雄的参数
/// </summary>
public class SoulPieceInfo
{
    /// <summary>
    /// Soul piece item id; LotteryCharacter maps it to a hero and shows it with count.
    /// </summary>
    public int id;
    public int count;
    public bool autoUnlock;
    /// <summary>
    /// When true, LotteryCharacter closes itself right after opening.
    /// </summary>
    public bool autoClosePanel;

    public SoulPieceInfo(int id, int count, bool autoUnlock, bool autoClosePanel)
    {
        this.id = id;
        this.count = count;
        this.autoUnlock = autoUnlock;
        this.autoClosePanel = autoClosePanel;
    }
}
