/*
 * Reads and writes one JSON-serialized object through ResourceManager text files with a .txt
 * extension. Load returns null for a missing or empty file and otherwise lets Json.NET deserialize
 * the text.
 */
using Newtonsoft.Json;

/// <summary>
/// 可写目录下的 JSON 缓存：Load 读出对象（文件不存在或为空时返回 null），Save 写入。
/// </summary>
public static class JsonUtility
{
    public static T Load<T>(string fileName) where T : class
    {
        string json = ResourceManager.LoadTextFile(fileName, ".txt", true);
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        return JsonConvert.DeserializeObject<T>(json);
    }

    public static void Save(string fileName, object data)
    {
        ResourceManager.SaveTextFile(fileName, JsonConvert.SerializeObject(data), ".txt");
    }
}
