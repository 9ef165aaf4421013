/// <summary>
/// 三段版本号 主版本.次版本.构建号（如 "2.9.230"）及其比较。
/// </summary>
public class GameVersion1
{
    private readonly int _major;
    private readonly int _minor;
    private readonly int _build;

    public GameVersion1(int major, int minor, int build)
    {
        _major = major;
        _minor = minor;
        _build = build;
    }

    /// <summary>
    /// 比较两个版本号字符串：a 比 b 旧返回负数，相同返回 0，比 b 新返回正数。缺少的段按 0 算。
    /// </summary>
    public static int Compare(string a, string b)
    {
        // Example: 2.9.230 compared with 2.10 parses to 2.9.230 and 2.10.0; the minors 9 and 10
        // differ, so the result is negative. A null or empty string counts as 0.0.0.
        return Parse(a).CompareTo(Parse(b));
    }

    private static GameVersion1 Parse(string version)
    {
        int[] parts = new int[3];
        if (!string.IsNullOrEmpty(version)) {
            string[] strs = version.Trim().Split('.');
            for (int i = 0; i < parts.Length && i < strs.Length; ++i) {
                int.TryParse(strs[i], out parts[i]);
            }
        }
        return new GameVersion1(parts[0], parts[1], parts[2]);
    }

    private int CompareTo(GameVersion1 other)
    {
        // Fields are compared in the order major, minor, build, and the first difference decides
        // the result.
        if (_major != other._major) {
            return _major.CompareTo(other._major);
        }
        if (_minor != other._minor) {
            return _minor.CompareTo(other._minor);
        }
        return _build.CompareTo(other._build);
    }
}
