// Stand-in for Unity's UnityEngine.PlayerPrefs (not the real engine): a key/value table kept in a text file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static class PlayerPrefs {
		// The file the table is read from on first use and written to by Save; the host may point it elsewhere.
		public static string path = "PlayerPrefs.prefs";
		static Dictionary<string, string> table;

		static Dictionary<string, string> Table() {
			if (table != null) return table;
			table = new Dictionary<string, string>();
			if (File.Exists(path))
				foreach (string line in File.ReadAllLines(path)) {
					int tab = line.IndexOf('\t');
					if (tab > 0) table[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			return table;
		}

		internal static void Forget() { table = null; }

		public static bool HasKey(string key) { return Table().ContainsKey(key); }
		public static void SetInt(string key, int value) { Table()[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Table()[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static int GetInt(string key) { return (int)GetFloat(key); }
		public static float GetFloat(string key) {
			return Table().TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
		}
		public static void DeleteAll() { Table().Clear(); }
		public static void Save() { File.WriteAllLines(path, Table().Select(kv => kv.Key + "\t" + kv.Value)); }
	}
}
