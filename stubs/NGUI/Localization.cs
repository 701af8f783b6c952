// Stand-in for the NGUI UI kit: Localization (the game's Localization.csv table) and UILocalize.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> table;
	static string[] languages = new string[0];
	static string mLanguage = "English";

	public static string language
	{
		get { return mLanguage; }
		set { mLanguage = value; UILocalize.RefreshAll(); }
	}

	// The entry for key in the current language; the key itself when missing.
	public static string Get(string key)
	{
		if (key == null) return null;
		Load();
		string[] row;
		int col = Array.IndexOf(languages, mLanguage);
		if (col < 0 || !table.TryGetValue(key, out row) || col >= row.Length || row[col] == "") return key;
		return row[col];
	}

	static void Load()
	{
		if (table != null) return;
		table = new Dictionary<string, string[]>();
		// Reads Localization.csv from the application's base folder, unlike NGUI, which loads its
		// Localization asset through Resources.
		string path = Path.Combine(AppContext.BaseDirectory, "Localization.csv");
		if (!File.Exists(path)) return;
		List<List<string>> rows = ParseCsv(File.ReadAllText(path));
		if (rows.Count == 0) return;
		languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; i++)
			if (rows[i].Count > 0 && rows[i][0] != "") table[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
	}

	static List<List<string>> ParseCsv(string s)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var f = new StringBuilder();
		bool quoted = false, any = false;
		for (int i = 0; i < s.Length; i++) {
			char c = s[i];
			if (quoted) {
				if (c != '"') f.Append(c);
				else if (i + 1 < s.Length && s[i + 1] == '"') { f.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') { quoted = true; any = true; }
			else if (c == ',') { row.Add(Field(f)); any = true; }
			else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n') i++;
				if (any || f.Length > 0) { row.Add(Field(f)); rows.Add(row); }
				row = new List<string>(); any = false;
			}
			else f.Append(c);
		}
		if (any || f.Length > 0) { row.Add(Field(f)); rows.Add(row); }
		return rows;
	}

	static string Field(StringBuilder f) { string v = f.ToString().Replace("\\n", "\n"); f.Clear(); return v; }
}

// Sets the UILabel on its object to Localization.Get(key) on Start, when key is set and when the language changes.
public class UILocalize : MonoBehaviour
{
	static readonly List<UILocalize> live = new List<UILocalize>();
	[SerializeField] string mKey;

	public string key { get { return mKey; } set { mKey = value; Apply(); } }

	public virtual void Start() { live.Add(this); Apply(); }
	public virtual void OnDestroy() { live.Remove(this); }

	void Apply()
	{
		UILabel l = GetComponent<UILabel>();
		if (l != null && !string.IsNullOrEmpty(mKey)) l.text = Localization.Get(mKey);
	}

	internal static void RefreshAll()
	{
		live.RemoveAll(u => u == null);
		foreach (UILocalize u in live.ToArray()) u.Apply();
	}
}
