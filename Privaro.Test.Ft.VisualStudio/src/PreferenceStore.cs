/*
 * Reads and writes named integer, boolean and string preferences under one key in the current
 * user's registry hive, through a shared instance. Each call opens the key, creating it if absent,
 * then closes it; missing or wrongly typed values read as 0, false or an empty string.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio {
	using Object = System.Object;

	internal class PreferenceStore {

		private static PreferenceStore store;
		private const string metadata = @"Software\Privaro Software\Privaro Test\privaro.ft.metadata";

		public PreferenceStore() {
			// Each construction replaces the shared instance that GetPreferenceStore returns.
			store = this;
		}

		public static PreferenceStore GetPreferenceStore() {
			if(store == null)
				store = new PreferenceStore();
			return store;
		}
	
		public int GetInt(string keyValue) {
			
			RegistryKey rk;
			rk = Registry.CurrentUser.OpenSubKey(metadata);            
			if(rk == null)
				rk = Registry.CurrentUser.CreateSubKey(metadata);
			object val;
			val = rk.GetValue(keyValue);
			rk.Close();
			if(val == null)
				return 0;

			// A value stored with another registry type reads as 0, the same as unset.
			if (!(val is int))
				return 0;
			return (int)val;
		}
        
		public bool GetBoolean(string keyValue) {
			int intval = GetInt(keyValue);
			if (intval == 0)
				return false;
			return (true);
		}
		public string GetString(string keyValue) {

			RegistryKey rk;            
			rk = Registry.CurrentUser.OpenSubKey(metadata);
			if(rk == null)
				rk = Registry.CurrentUser.CreateSubKey(metadata);
			object val;
			val = rk.GetValue(keyValue);
			rk.Close();
            
			if(val == null)
				return "";
            
			if (!(val is string))
				return "";
            
			return (string)val;
		}

		public void SetValue(string keyValue, Object oValue) {
			// Booleans are stored as 1 or 0, so GetBoolean, which treats any nonzero int as true,
			// reads them back.
			if(oValue is bool)
			{
				int val = ((bool)oValue) ? 1 : 0;
				oValue = val;
			}
			RegistryKey rk;            
			rk = Registry.CurrentUser.OpenSubKey(metadata, true);
			if(rk == null)
				rk = Registry.CurrentUser.CreateSubKey(metadata);

			try{	
				rk.SetValue(keyValue, oValue);                
			}
			catch(Exception eee)
			{
				// A write failure is shown in a message box instead of being thrown.
				MessageBox.Show(eee.ToString());
			}
			rk.Close();
		}
	}
}
