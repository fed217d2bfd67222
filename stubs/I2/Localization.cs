// Stand-in for I2 Localization: the languages file (Resources/I2Languages, CSV with a header row
// "Key,<language>,...") loaded on first use, the current language (kept in PlayerPrefs), term
// translations, and Localize components that set their UILabel to the translation of their term.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		static List<LanguageSource> sources;
		internal static readonly List<Localize> localizers = new List<Localize>();

		static LocalizationManager()
		{
			Engine.OnReset += () => { sources = null; localizers.Clear(); };
		}

		public static List<LanguageSource> Sources {
			get {
				if (sources == null) {
					TextAsset file = Resources.Load<TextAsset>("I2Languages");
					sources = new List<LanguageSource> { new LanguageSource(file == null ? "Key" : file.text) };
				}
				return sources;
			}
		}

		public static List<string> GetAllLanguages() { return Sources[0].languages.ToList(); }

		/// <summary>
		/// Kept in PlayerPrefs, the first language until one is chosen; setting it localizes every
		/// Localize again.
		/// </summary>
		public static string CurrentLanguage {
			get { return PlayerPrefs.GetString("I2 Language", Sources[0].languages.FirstOrDefault()); }
			set {
				PlayerPrefs.SetString("I2 Language", value);
				foreach (Localize l in localizers.ToList()) {
					l.OnLocalize();
				}
			}
		}
	}

	public class LanguageSource
	{
		internal readonly List<string> languages;
		readonly Dictionary<string, string[]> terms = new Dictionary<string, string[]>();

		public LanguageSource(string csv)
		{
			List<string[]> rows = ParseCsv(csv);
			languages = rows.Count > 0 ? rows[0].Skip(1).ToList() : new List<string>();
			foreach (string[] row in rows.Skip(1)) {
				if (row.Length > 0 && row[0] != "") {
					terms[row[0]] = row.Skip(1).ToArray();
				}
			}
		}

		/// <summary>The term in the current language; null when the term is unknown.</summary>
		public string GetTermTranslation(string term)
		{
			int index = languages.IndexOf(LocalizationManager.CurrentLanguage);
			if (term == null || !terms.TryGetValue(term, out string[] texts) || index < 0) {
				return null;
			}
			return index < texts.Length ? texts[index] : null;
		}

		// Quoted fields may hold commas, line breaks and doubled quotes.
		static List<string[]> ParseCsv(string csv)
		{
			List<string[]> rows = new List<string[]>();
			List<string> row = new List<string>();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			for (int i = 0; i < csv.Length; i++) {
				char c = csv[i];
				if (quoted) {
					if (c == '"' && i + 1 < csv.Length && csv[i + 1] == '"') {
						field.Append('"');
						i++;
					} else if (c == '"') {
						quoted = false;
					} else {
						field.Append(c);
					}
				} else if (c == '"') {
					quoted = true;
				} else if (c == ',') {
					row.Add(field.ToString());
					field.Clear();
				} else if (c == '\n') {
					row.Add(field.ToString().TrimEnd('\r'));
					field.Clear();
					rows.Add(row.ToArray());
					row.Clear();
				} else {
					field.Append(c);
				}
			}
			if (field.Length > 0 || row.Count > 0) {
				row.Add(field.ToString().TrimEnd('\r'));
				rows.Add(row.ToArray());
			}
			return rows;
		}
	}

	public class Localize : MonoBehaviour
	{
		public string Term;

		public Localize() { LocalizationManager.localizers.Add(this); }

		public void SetTerm(string term)
		{
			Term = term;
			OnLocalize();
		}

		public void OnLocalize()
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null && Term != null) {
				label.text = LocalizationManager.Sources[0].GetTermTranslation(Term);
			}
		}
	}
}
