using System;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// The values of a datastore's property page: the helper superclass its new scripts get, its
	/// default map, its version and the test-management project it is registered with.
	/// </summary>
	public class DatastorePropertyPageService
	{
		private readonly string datastore;

		public DatastorePropertyPageService(string datastore)
		{
			this.datastore = datastore;
		}

		/// <summary>The name of the test-management project the datastore is registered with; "" when none.</summary>
		public static string GetProjectName(string datastore)
		{
			DatastoreDefinition definition = DatastoreDefinition.Get(datastore);
			return definition == null ? "" : definition.GetProjectName();
		}

		public static string GetProjectPath(string datastore)
		{
			DatastoreDefinition definition = DatastoreDefinition.Get(datastore);
			return definition == null ? "" : definition.GetProjectPath();
		}

		public static string GetScriptSourceUID(string datastore)
		{
			DatastoreDefinition definition = DatastoreDefinition.Get(datastore);
			return definition == null ? null : definition.GetScriptSourceUID();
		}

		public string GetDatastore()
		{
			return datastore;
		}

		public string GetDefaultHelperSuperClass()
		{
			return ScriptDefinition.BUILT_IN_SUPERCLASS_CAPTION;
		}

		/// <summary>The helper superclass new scripts of the datastore get.</summary>
		public string GetHelperSuperClass()
		{
			string superclass = ScriptPreferences.GetScriptPreferences().GetHelperSuperclass(datastore);
			return superclass.Length == 0 ? ScriptDefinition.BUILT_IN_SUPERCLASS_CAPTION : superclass;
		}

		public void SetHelperSuperClass(string superclass)
		{
			if (superclass == null || superclass == ScriptDefinition.BUILT_IN_SUPERCLASS_CAPTION)
				superclass = "";
			ScriptPreferences.GetScriptPreferences().SetHelperSuperclass(datastore, superclass);
		}

		/// <summary>The map new scripts get when none is chosen: their own.</summary>
		public string GetDefaultMapName()
		{
			return Message.Fmt("vs.local_map");
		}

		public string GetDatastoreVersion()
		{
			DatastoreDefinition definition = DatastoreDefinition.Get(datastore);
			return definition == null ? "" : definition.GetVersion();
		}
	}
}
