/*
 * Loads the ids of GlobalStringObj.json's _stringList into a set and then gathers ids from two
 * sources. The first is GetLanStr calls with number literals in every .cs file under the folder
 * that holds the resources root. The second is the listed fields of every row in each config of
 * the two config files. Each id that is not in the set is recorded with its source, and one
 * assertion at the end reports all of them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    // every language id that the compiled code passes to LanUtil as a literal, and every name id of the config rows,
    // has its text in GlobalStringObj (the failure lists the missing ids)
    public class LanguageTests
    {
        // the config rows' fields whose language ids the screens read
        static readonly string[] LanFields = { "_name", "_desc", "_itemName", "_itemDescribe", "_levelName", "_descText",
            "_gangLevelDesc", "_descID", "_stringID", "_powerName", "_question", "_right", "_wrong1", "_wrong2", "_wrong3",
            "_dayNumDesc", "_inactiveDesc", "_starString", "_bubbleText", "_txt" };

        [Fact]
        public void EveryLiteralAndConfigLanguageIdHasAString()
        {
            string resources = UnityEngine.Resources.RootPath;
            JObject table = JObject.Parse(File.ReadAllText(Path.Combine(resources, "GlobalStringObj.json")));
            HashSet<int> strings = new HashSet<int>(table["_stringList"].Select(s => (int)s["id"]));
            SortedSet<string> missing = new SortedSet<string>();

            // LanUtil.GetLanStr(2306), LanUtil.GetLanStr(isSpeaker ? 5003 : 5004)
            Regex call = new Regex(@"LanUtil\s*\.\s*GetLanStr\s*\(\s*(?:\(int\)\s*\()?(?:[\w.\s=!<>]*\?\s*(\d+)\s*:\s*)?(\d+)\s*\)");
            // Group 0 is the whole call and is skipped. Group 1 is the first branch of a ternary
            // and succeeds only when a ternary is present. So GetLanStr(isSpeaker ? 5003 : 5004)
            // checks 5003 and 5004, while GetLanStr(2306) checks only 2306. A call whose argument
            // is a variable does not match.
            foreach (string file in Directory.GetFiles(Path.GetDirectoryName(resources), "*.cs", SearchOption.AllDirectories))
                foreach (Match match in call.Matches(File.ReadAllText(file)))
                    foreach (Group id in match.Groups.Cast<Group>().Skip(1).Where(g => g.Success && !strings.Contains(int.Parse(g.Value))))
                        missing.Add(id.Value + " " + Path.GetFileName(file));

            // Each top-level property is a config whose _configList holds rows, and a field holds
            // either one id or an array of ids. A missing field is skipped, and 0 means no text,
            // so "_desc": [12, 0] checks only 12.
            foreach (string data in new[] { "ConfigObj.json", "ConfigObj2.json" })
                foreach (JProperty config in JObject.Parse(File.ReadAllText(Path.Combine(resources, data))).Properties())
                    foreach (JToken row in config.Value["_configList"])
                        foreach (string field in LanFields.Where(field => row[field] != null))
                            foreach (int id in row[field] is JArray ids ? ids.Values<int>() : new[] { (int)row[field] })
                                if (id != 0 && !strings.Contains(id))
                                    missing.Add(id + " " + config.Name + "." + field);

            // The entries read "id file" or "id config.field", and the SortedSet orders them and
            // keeps each one once.
            Assert.True(missing.Count == 0, missing.Count + " missing: " + string.Join(", ", missing));
        }
    }
}
