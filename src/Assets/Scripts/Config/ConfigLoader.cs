/*
 * Turns a CSV text asset from Resources into a dictionary of row objects. Load reads the text,
 * ReadLines splits it into lines of cells, and the first line becomes the column header. Each
 * later line fills a new TConfig through SetColumn, then GetColumn reads its key. ConvertValue
 * turns cell text into strings, arrays, enums, booleans or numbers, and falls back to ParseFields
 * for other types. The class holds no state; its public parse helpers serve row types that define
 * their own ParseXxx methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a configuration table (a .csv text file loaded by path without extension, e.g. "Config/CharacterConfig"
/// from Resources) into rows of TConfig keyed by one column.
/// The first line names the columns; each later line is a row. A cell holding ',' or '"' is quoted ("a,b").
/// A column "Xxx" is filled by the row's ParseXxx(string) method when it has one, else by its property Xxx,
/// else by its serialized field _xxx. Arrays are ';'-separated, struct values ','-separated fields
/// in declaration order, arrays of structs "a,b;c,d".
/// </summary>
public static class ConfigLoader
{
    /// <summary>
    /// Separates the elements of an array cell, as in "1;2;3".
    /// </summary>
    public const char ARRAY_SEPARATOR = ';';
    public const char FIELD_SEPARATOR = ',';

    /// <summary>
    /// Including NonPublic lets private ParseXxx methods, private setters and private fields take
    /// part in column matching.
    /// </summary>
    private const BindingFlags MEMBER_FLAGS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static Dictionary<TKey, TConfig> Load<TKey, TConfig>(string path, string keyField) where TConfig : new()
    {
        Dictionary<TKey, TConfig> configs = new Dictionary<TKey, TConfig>();
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null)
        {
            // A missing asset only logs an error and returns an empty dictionary, never null.
            Debug.LogError("Failed to load config table: " + path);
            return configs;
        }

        List<List<string>> lines = ReadLines(textAsset.text);
        if (lines.Count == 0)
        {
            return configs;
        }

        List<string> header = lines[0];
        for (int i = 1; i < lines.Count; i++)
        {
            List<string> cells = lines[i];
            // Held as object so that a struct TConfig is boxed once and reflection writes land in
            // that box rather than in throwaway copies.
            object row = new TConfig();
            // Cells beyond the header are ignored, and columns past the end of a short line keep
            // the defaults of new TConfig.
            for (int j = 0; j < header.Count && j < cells.Count; j++)
            {
                // Header names are trimmed here. Cell text is trimmed later by ConvertValue, but a
                // ParseXxx method receives it untrimmed.
                SetColumn(row, header[j].Trim(), cells[j]);
            }

            // The key is read back from the filled row. If no property or field matches keyField,
            // the null result cannot convert to a value-type key and the call throws.
            TKey key = (TKey)Convert.ChangeType(GetColumn(row, keyField), typeof(TKey), CultureInfo.InvariantCulture);
            // Assigning through the indexer means a repeated key silently keeps the later row.
            configs[key] = (TConfig)row;
        }
        return configs;
    }

    public static int[] Split(string text, char separator)
    {
        // Null or empty text gives an empty array, and empty parts are dropped, so "4;;5" gives
        // [4, 5].
        if (string.IsNullOrEmpty(text))
        {
            return new int[0];
        }

        string[] parts = text.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        int[] values = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = ParseInt(parts[i]);
        }
        return values;
    }

    public static int ParseInt(string text)
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return 0;
        }
        // Parsed as double and then cast, so "3.0" and "1e2" are accepted and fractions truncate
        // toward zero: "2.9" gives 2 and "-2.9" gives -2. ConvertValue rounds instead.
        return (int)double.Parse(text.Trim(), CultureInfo.InvariantCulture);
    }

    public static float ParseFloat(string text)
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return 0f;
        }
        return float.Parse(text.Trim(), CultureInfo.InvariantCulture);
    }

    /// <summary>A class value: its public fields in declaration order, ','-separated.</summary>
    public static T Parse<T>(string text) where T : new()
    {
        return (T)ParseFields(typeof(T), text);
    }

    /// <summary>A struct value: its public fields in declaration order, ','-separated.</summary>
    public static T ParseStruct<T>(string text) where T : new()
    {
        return (T)ParseFields(typeof(T), text);
    }

    /// <summary>Struct values separated by ';', each ','-separated fields.</summary>
    public static T[] ParseArrayOfStruct<T>(string text) where T : new()
    {
        if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
        {
            return new T[0];
        }

        // Empty parts are dropped, so "1,2;;3,4" gives two elements.
        string[] parts = text.Split(new char[] { ARRAY_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
        T[] values = new T[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            values[i] = (T)ParseFields(typeof(T), parts[i]);
        }
        return values;
    }

    private static object ParseFields(Type type, string text)
    {
        // Created before the empty check, so empty text yields a default instance instead of null.
        object value = Activator.CreateInstance(type);
        if (string.IsNullOrEmpty(text))
        {
            return value;
        }

        // Only public instance fields are filled, matched to parts by position in the order
        // GetFields returns them.
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
        // Empty entries are kept so positions stay fixed: "1,,3" gives the second field its
        // default. Surplus parts are ignored, and fields without a part keep their defaults.
        string[] parts = text.Split(FIELD_SEPARATOR);
        for (int i = 0; i < fields.Length && i < parts.Length; i++)
        {
            fields[i].SetValue(value, ConvertValue(parts[i], fields[i].FieldType));
        }
        return value;
    }

    private static object ConvertValue(string text, Type type)
    {
        text = text == null ? string.Empty : text.Trim();
        if (type == typeof(string))
        {
            return text;
        }
        // Arrays are checked before element types, and each ';'-separated part goes back through
        // ConvertValue with the element type.
        if (type.IsArray)
        {
            Type elementType = type.GetElementType();
            string[] parts = text.Length == 0 ? new string[0] : text.Split(new char[] { ARRAY_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);
            Array array = Array.CreateInstance(elementType, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(ConvertValue(parts[i], elementType), i);
            }
            return array;
        }
        // Enum text may be a number or a name matched without regard to case; an unknown name
        // makes Enum.Parse throw.
        if (type.IsEnum)
        {
            if (text.Length == 0)
            {
                return Enum.ToObject(type, 0);
            }
            int number;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return Enum.ToObject(type, number);
            }
            return Enum.Parse(type, text, true);
        }
        // This check must come before the primitive branch, because bool is primitive and
        // Convert.ChangeType would reject "1".
        if (type == typeof(bool))
        {
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            if (text.Length == 0)
            {
                return Activator.CreateInstance(type);
            }
            // Integer types go through double and then Convert.ChangeType, which rounds half to
            // even: "2.5" gives 2, "3.5" gives 4 and "2.6" gives 3.
            if (type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte) || type == typeof(uint))
            {
                return Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
        // Any other type, such as a struct, is read as ','-separated public fields.
        return ParseFields(type, text);
    }

    private static void SetColumn(object row, string column, string text)
    {
        // Empty header cells, such as one produced by a trailing comma, are skipped; FindField
        // would throw on an empty name.
        if (column.Length == 0)
        {
            return;
        }

        Type type = row.GetType();
        // A ParseXxx(string) method takes priority over any member with the same name. Its return
        // value is discarded, so the method must store the result itself.
        MethodInfo parser = type.GetMethod("Parse" + column, MEMBER_FLAGS, null, new Type[] { typeof(string) }, null);
        if (parser != null)
        {
            parser.Invoke(row, new object[] { text });
            return;
        }

        PropertyInfo property = type.GetProperty(column, MEMBER_FLAGS);
        // Read-only and indexed properties fall through to the field lookup; a column that matches
        // nothing is silently ignored.
        if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
        {
            property.SetValue(row, ConvertValue(text, property.PropertyType), null);
            return;
        }

        FieldInfo field = FindField(type, column);
        if (field != null)
        {
            field.SetValue(row, ConvertValue(text, field.FieldType));
        }
    }

    private static object GetColumn(object row, string column)
    {
        Type type = row.GetType();
        // Mirrors SetColumn without the ParseXxx step: a readable property first, then the field,
        // otherwise null.
        PropertyInfo property = type.GetProperty(column, MEMBER_FLAGS);
        if (property != null && property.CanRead)
        {
            return property.GetValue(row, null);
        }

        FieldInfo field = FindField(type, column);
        return field != null ? field.GetValue(row) : null;
    }

    private static FieldInfo FindField(Type type, string column)
    {
        // The column "RankupItem" is looked up first as "_rankupItem" and then as "RankupItem".
        // The column must be non-empty, or column[0] throws.
        string name = "_" + char.ToLowerInvariant(column[0]) + column.Substring(1);
        // Walks the base types with DeclaredOnly, because a base class's private fields are not
        // returned when searching the derived type.
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo field = t.GetField(name, MEMBER_FLAGS | BindingFlags.DeclaredOnly)
                ?? t.GetField(column, MEMBER_FLAGS | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                return field;
            }
        }
        return null;
    }

    // CSV lines: ',' between cells, a cell in quotes may hold ',', '"' (doubled) and line breaks
    private static List<List<string>> ReadLines(string text)
    {
        List<List<string>> lines = new List<List<string>>();
        List<string> cells = new List<string>();
        StringBuilder cell = new StringBuilder();
        // Set by an opening quote anywhere in a cell, so a"b"c reads as abc. While it is set, ','
        // and line breaks are kept as text.
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                // Inside quotes, a doubled quote stands for one literal quote, and both characters
                // are consumed.
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    cell.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    cell.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                cells.Add(cell.ToString());
                cell.Length = 0;
            }
            else if (c == '\n' || c == '\r')
            {
                // A carriage return followed by a line feed counts as one break, and a lone
                // carriage return also ends a line.
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                cells.Add(cell.ToString());
                cell.Length = 0;
                AddLine(lines, cells);
                cells = new List<string>();
            }
            else
            {
                cell.Append(c);
            }
        }
        // Flushes the last cell, so text without a final newline still yields its last line; an
        // unclosed quote puts the rest of the text into one cell.
        cells.Add(cell.ToString());
        AddLine(lines, cells);
        return lines;
    }

    private static void AddLine(List<List<string>> lines, List<string> cells)
    {
        // Drops blank lines and lines holding a single whitespace-only cell. A line like ",," has
        // three cells and is kept, producing a row of defaults.
        if (cells.Count > 1 || cells[0].Trim().Length > 0)
        {
            lines.Add(cells);
        }
    }
}
