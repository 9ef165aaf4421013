/*
 * Keeps the gang log list that GangManager hands over and turns single entries into display text
 * using GangLogConfig and the localized string table. OnGangLogList replaces the whole list and
 * raises OnGangLogChangeEvent. OnLogout, which GangManager also calls when the player leaves a
 * gang, empties the list without raising the event.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派日志：服务器发来的帮派日志(GangEventInfo，新的在后)，按帮派日志表(GangLogConfig)的类型写成文字，登出或离开帮派时清空
/// </summary>
public class GangLogMgr
{
    private List<GangEventInfo> _gangLogList = new List<GangEventInfo>();

    public event Callback OnGangLogChangeEvent;

    public List<GangEventInfo> GangLogList { get { return _gangLogList; } }

    /// <summary>一条日志的文字：日志表中该类型的内容，填入日志的参数；没有该类型时为空</summary>
    public string GetLogString(GangEventInfo info)
    {
        GangLogConfig config = Singleton<ConfigManager>.Instance.GangLogConfig.FindConfigById(info.Type);
        if (config == null)
        {
            return string.Empty;
        }
        // Arguments fill the localized text's placeholders in order, so a text with {0} and {1}
        // takes the entry's first two arguments.
        return string.Format(LanUtil.GetLanStr(config.DescID), info.GetArgs().ToArray());
    }

    public void OnGangLogList(List<GangEventInfo> logList)
    {
        _gangLogList = logList;
        if (OnGangLogChangeEvent != null)
        {
            OnGangLogChangeEvent();
        }
    }

    public void OnLogout()
    {
        _gangLogList = new List<GangEventInfo>();
    }
}
