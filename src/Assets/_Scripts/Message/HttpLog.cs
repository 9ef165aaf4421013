/*
 * Writes each log record to a local file as one line of tab-separated key=value pairs, then sends
 * the same fields as a form POST without waiting for the reply. After Stop disposes the HTTP
 * client, WritLog does nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

/// <summary> 日志上报: 每条日志追加到本地缓存文件, 并以表单 POST 到日志服务器 </summary>
public class HttpLog
{
    private const int POST_TIME_OUT = 10; // 秒

    private string _filePath;
    private string _gameVersion;
    private string _gameName;
    private string _url;
    private HttpClient _httpClient;

    public HttpLog(string filePath, string gameVersion, string gameName, string url)
    {
        _filePath = filePath;
        _gameVersion = gameVersion;
        _gameName = gameName;
        _url = url;
        _httpClient = new HttpClient();
        _httpClient.Timeout = TimeSpan.FromSeconds(POST_TIME_OUT);
        // Makes sure the cache file's folder exists before the first append.
        Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
    }

    public void WritLog(HttpLogData data)
    {
        if (_httpClient == null)
        {
            return;
        }

        Dictionary<string, string> fields = data.ToFields();
        // Game name and version are added to every record, on top of the record's own fields.
        fields["game"] = _gameName;
        fields["version"] = _gameVersion;

        StringBuilder line = new StringBuilder();
        foreach (KeyValuePair<string, string> field in fields)
        {
            line.Append(field.Key).Append('=').Append(field.Value).Append('\t');
        }
        File.AppendAllText(_filePath, line.AppendLine().ToString());

        Post(fields);
    }

    public void Stop()
    {
        if (_httpClient != null)
        {
            _httpClient.Dispose();
            _httpClient = null;
        }
    }

    /// <summary>
    /// As async void, this returns to WritLog before the request finishes. Any failure, including
    /// the ten-second timeout, is swallowed, and the response status is not checked.
    /// </summary>
    private async void Post(Dictionary<string, string> fields)
    {
        try
        {
            using (HttpResponseMessage response = await _httpClient.PostAsync(_url, new FormUrlEncodedContent(fields)))
            {
            }
        }
        catch (Exception)
        {
            // 上报失败时日志仍在缓存文件中
        }
    }
}
