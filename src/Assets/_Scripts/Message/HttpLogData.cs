/*
 * Holds one startup or login step record and turns it into the string fields that HttpLog writes
 * to the file and posts.
 */
using System.Collections.Generic;

/// <summary> 一条启动/登录步骤日志 </summary>
public class HttpLogData
{
    private int _step;
    private float _time;
    private string _content;
    private string _account;
    private int _serverId;
    private string _name;
    private string _channel;
    private string _platformUid;

    public HttpLogData(int step, float time, string content, string account, int serverId, string name, string channel, string platformUid)
    {
        _step = step;
        _time = time;
        _content = content;
        _account = account;
        _serverId = serverId;
        _name = name;
        _channel = channel;
        _platformUid = platformUid;
    }

    public Dictionary<string, string> ToFields()
    {
        // A new dictionary on each call, so HttpLog can add game and version without changing this
        // object. Numbers go through ToString, and string fields pass through as they are,
        // including null.
        Dictionary<string, string> fields = new Dictionary<string, string>();
        fields["step"] = _step.ToString();
        fields["time"] = _time.ToString();
        fields["content"] = _content;
        fields["account"] = _account;
        fields["serverId"] = _serverId.ToString();
        fields["name"] = _name;
        fields["channel"] = _channel;
        fields["platformUid"] = _platformUid;
        return fields;
    }
}
