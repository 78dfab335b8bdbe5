using System;
using System.Collections;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The user's option values, which stand in for the defaults the options file gives: kept in
	/// options.rftopt in the user's profile, read at first use and again after each Store.
	/// </summary>
	public sealed class OptionDefaults
	{
		internal const string USER_FILE = "options.rftopt";

		private static PreferenceFile stored;
		private static Hashtable changed = new Hashtable();

		private OptionDefaults()
		{
		}

		/// <summary>The user's value of the option, else the default its definition gives.</summary>
		public static object Get(string key)
		{
			lock (changed)
			{
				MergedOption option = MergedOptions.GetOption(key);
				object value;
				if (changed.ContainsKey(key))
				{
					value = changed[key];
				}
				else
				{
					string text = GetStored().Get(key);
					value = text == null || option == null ? text : option.Parse(text);
				}
				return value == null && option != null ? option.GetDefault() : value;
			}
		}

		/// <summary>
		/// Sets the user's value, until Store writes it; text is read as a value of the option's
		/// type. Null removes the user's value, so that the default holds again.
		/// </summary>
		public static void Set(string key, object value)
		{
			lock (changed)
			{
				MergedOption option = MergedOptions.GetOption(key);
				if (value is string && option != null)
					value = option.Parse((string) value);
				changed[key] = value;
			}
		}

		/// <summary>Writes the changed values to the user's file.</summary>
		public static void Store()
		{
			lock (changed)
			{
				PreferenceFile file = new PreferenceFile(USER_FILE);
				foreach (DictionaryEntry entry in changed)
					file.Set((string) entry.Key, entry.Value);
				file.Save();
				changed.Clear();
				stored = null;
			}
		}

		internal static bool IsSet(string key)
		{
			lock (changed)
			{
				if (changed.ContainsKey(key))
					return changed[key] != null;
				return GetStored().Has(key);
			}
		}

		private static PreferenceFile GetStored()
		{
			if (stored == null)
				stored = new PreferenceFile(USER_FILE);
			return stored;
		}
	}
}
