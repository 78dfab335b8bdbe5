using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// One file of stored preferences: a key and its text value a line, separated by a tab. A
	/// file named without a folder lives in the user's profile (the folder that APPDATA names, or
	/// the system's application-data folder where that is not set), under Privaro Software\Privaro
	/// Test; the folder is looked up at every load and save.
	/// </summary>
	internal class PreferenceFile
	{
		private readonly string folder;
		private readonly string name;
		private Hashtable values = new Hashtable();

		/// <summary>A file of that name in the user's profile, read at once.</summary>
		public PreferenceFile(string name) : this(null, name)
		{
		}

		/// <summary>A file of that name in the folder, read at once.</summary>
		public PreferenceFile(string folder, string name)
		{
			this.folder = folder;
			this.name = name;
			Load();
		}

		public static string GetUserFolder()
		{
			string appData = Environment.GetEnvironmentVariable("APPDATA");
			if (appData == null || appData.Length == 0)
				appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			return Path.Combine(Path.Combine(appData, "Privaro Software"), "Privaro Test");
		}

		public string GetPath()
		{
			return Path.Combine(folder != null ? folder : GetUserFolder(), name);
		}

		/// <summary>Reads the file again; a file that does not exist holds nothing.</summary>
		public void Load()
		{
			Hashtable read = new Hashtable();
			string path = GetPath();
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0)
						read[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			values = read;
		}

		public void Save()
		{
			string path = GetPath();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			ArrayList keys = new ArrayList(values.Keys);
			keys.Sort(StringComparer.Ordinal);
			string[] lines = new string[keys.Count];
			for (int i = 0; i < keys.Count; i++)
				lines[i] = keys[i] + "\t" + values[keys[i]];
			File.WriteAllLines(path, lines);
		}

		public bool Has(string key)
		{
			return values.ContainsKey(key);
		}

		/// <summary>The stored text, or null.</summary>
		public string Get(string key)
		{
			return (string) values[key];
		}

		/// <summary>Stores the value's invariant text; null removes the key.</summary>
		public void Set(string key, object value)
		{
			if (value == null)
				values.Remove(key);
			else if (value is bool)
				values[key] = (bool) value ? "true" : "false";
			else
				values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public bool GetBoolean(string key, bool defaultValue)
		{
			string text = Get(key);
			return text == null ? defaultValue : text == "true";
		}

		public int GetInt(string key, int defaultValue)
		{
			int value;
			string text = Get(key);
			if (text == null || !Int32.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
				return defaultValue;
			return value;
		}

		/// <summary>A list kept under key.0, key.1 ... in order; empty when there is none.</summary>
		public string[] GetList(string key)
		{
			ArrayList list = new ArrayList();
			while (Has(key + "." + list.Count))
				list.Add(Get(key + "." + list.Count));
			return (string[]) list.ToArray(typeof(string));
		}

		/// <summary>Puts the value first in the list, once, and keeps at most max entries.</summary>
		public void AddToList(string key, string value, int max)
		{
			ArrayList list = new ArrayList(GetList(key));
			for (int i = 0; i < list.Count; i++)
				values.Remove(key + "." + i);
			list.Remove(value);
			list.Insert(0, value);
			for (int i = 0; i < list.Count && i < max; i++)
				Set(key + "." + i, list[i]);
		}

		/// <summary>A color is kept as its ARGB number.</summary>
		public System.Drawing.Color GetColor(string key, System.Drawing.Color defaultValue)
		{
			if (!Has(key))
				return defaultValue;
			return System.Drawing.Color.FromArgb(GetInt(key, defaultValue.ToArgb()));
		}

		public void SetColor(string key, System.Drawing.Color value)
		{
			Set(key, value.ToArgb());
		}
	}
}
