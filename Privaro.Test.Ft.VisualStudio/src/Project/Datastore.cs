/*
 * Saves, reads and clears a per-datastore default map name in the shared preference store. The key
 * is "datastore.default.map" followed directly by the datastore path, with no separator. Clearing
 * writes an empty string rather than removing the key.
 */
using Privaro.Test.Ft.Services;

namespace Privaro.Test.Ft.VisualStudio.Project
{
	/// <summary>
	/// Class for handling datastore	
	/// </summary>
	internal class Datastore
	{
		public Datastore()
		{
			
		}
		
		public static void SetDefaultMapName(string datastorePath, string map)
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			store.SetValue("datastore.default.map" + datastorePath, map);				
		}
		
		public static string GetDefaultMapName(string datastorePath)
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			return store.GetString("datastore.default.map" + datastorePath);
		}

		public static void ClearDefaultMapName(string datastorePath)
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			store.SetValue("datastore.default.map" + datastorePath, "");				
		}
	}
}
