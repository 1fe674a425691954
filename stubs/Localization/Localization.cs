// Stand-in for the localisation library's static Localization class: loads a CSV table (first row
// "KEY" and the language names, then one row a key), keeps the chosen language, and looks keys up.
// A key missing in the chosen language falls back to the first language, then to the key itself.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] languages = new string[0];
    static Dictionary<string, string[]> table = new Dictionary<string, string[]>();
    static string current;
    static int column = -1;

    public static bool localizationHasBeenSet { get; private set; }
    public static string systemLanguage { get; set; }
    public static string[] knownLanguages { get { return languages; } }

    public static string language
    {
        get { return current; }
        // Setting the language here only records it and its column in the table, unlike the
        // library, which also saves the choice in PlayerPrefs and tells the localised widgets to
        // refresh.
        set
        {
            current = value;
            column = System.Array.IndexOf(languages, value);
            localizationHasBeenSet = true;
            Debug.Log("[localization] language " + value);
        }
    }

    public static bool LoadCSV(TextAsset asset, bool merge = false)
    {
        if (asset == null) return false;
        if (!merge) table.Clear();
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return false;
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int i = 1; i < rows.Count; i++)
        {
            if (rows[i].Count == 0 || rows[i][0].Length == 0) continue;
            table[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
        }
        if (current != null) column = System.Array.IndexOf(languages, current);
        return true;
    }

    public static bool Exists(string key) { return table.ContainsKey(key); }

    public static string Get(string key)
    {
        string[] values;
        if (key == null || !table.TryGetValue(key, out values)) return key;
        if (column >= 0 && column < values.Length && values[column].Length > 0) return values[column];
        return values.Length > 0 && values[0].Length > 0 ? values[0] : key;
    }

    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else cell.Append(c);
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                row.Add(cell.ToString()); cell.Clear();
                rows.Add(row); row = new List<string>();
            }
            else cell.Append(c);
        }
        if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(row); }
        return rows;
    }
}
