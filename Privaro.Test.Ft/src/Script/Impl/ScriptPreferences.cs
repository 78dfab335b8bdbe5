using System;
using Microsoft.Win32;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// The user's script preferences, kept per datastore beside the IDE's other preferences
	/// (HKEY_CURRENT_USER): the helper superclass new scripts get, "" for the built-in one.
	/// </summary>
	public class ScriptPreferences
	{
		private const string KEY = @"Software\Privaro Software\Privaro Test\privaro.ft.metadata";
		private const string HELPER_SUPERCLASS = "datastore.default.helper";

		private static ScriptPreferences preferences;

		private ScriptPreferences()
		{
		}

		public static ScriptPreferences GetScriptPreferences()
		{
			lock (typeof(ScriptPreferences))
			{
				if (preferences == null)
					preferences = new ScriptPreferences();
				return preferences;
			}
		}

		public string GetHelperSuperclass(string datastore)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
			{
				string value = key.GetValue(HELPER_SUPERCLASS + datastore.TrimEnd('\\', '/')) as string;
				return value == null ? "" : value;
			}
		}

		public void SetHelperSuperclass(string datastore, string superclass)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
			{
				key.SetValue(HELPER_SUPERCLASS + datastore.TrimEnd('\\', '/'), superclass == null ? "" : superclass);
			}
		}
	}
}
