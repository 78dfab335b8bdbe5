using System;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// The values of a script's property page, read from and stored in its definition: its helper
	/// superclass (a change rewrites the helper), its datapool and iterator, and its map.
	/// </summary>
	public class ScriptPropertyPageService
	{
		private readonly string datastore;
		private readonly ScriptDefinition definition;

		/// <summary>The script by its dotted name or its datastore-relative path without suffix.</summary>
		public ScriptPropertyPageService(string datastore, string script)
		{
			this.datastore = datastore;
			this.definition = ScriptDefinition.Load(datastore, script);
		}

		public string GetHelperSuperClass()
		{
			string superclass = definition.GetHelperSuperClass();
			return superclass.Length == 0 ? ScriptDefinition.BUILT_IN_SUPERCLASS_CAPTION : superclass;
		}

		/// <summary>The helper superclass the datastore gives new scripts.</summary>
		public string GetDefaultHelperSuperClass()
		{
			return new DatastorePropertyPageService(datastore).GetHelperSuperClass();
		}

		/// <summary>The datapool's datastore-relative name; the caption of the script's own datapool when it is that.</summary>
		public string GetDatapoolName()
		{
			return definition.IsPrivateDatapool() ? GetDefaultDatapool() : definition.GetDatapoolName();
		}

		public string GetDefaultDatapool()
		{
			return Message.Fmt("vs.local_datapool");
		}

		/// <summary>The map's datastore-relative name; the caption of the script's own map when it has one.</summary>
		public string GetMapName()
		{
			return definition.IsPrivateMap() ? Message.Fmt("vs.local_map") : definition.GetMapName();
		}

		/// <summary>
		/// Stores the superclass ("" for the built-in one) and the datapool (the caption of the
		/// script's own datapool keeps it, or names none when the script has none yet).
		/// </summary>
		public void SetScriptProperties(string superclass, string datapool)
		{
			if (superclass == null || superclass == ScriptDefinition.BUILT_IN_SUPERCLASS_CAPTION)
				superclass = "";
			if (datapool == null || datapool == GetDefaultDatapool())
				datapool = definition.IsPrivateDatapool() ? definition.GetDatapoolName() : "";
			bool newSuperclass = superclass != definition.GetHelperSuperClass();
			definition.SetHelperSuperClass(superclass);
			definition.SetDatapoolName(datapool);
			ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
			if (newSuperclass)
				HelperWriter.Write(definition);
		}

		public string GetIteratorClass()
		{
			return definition.GetIteratorClass();
		}

		public void SetIteratorClass(string iteratorClass)
		{
			definition.SetIteratorClass(iteratorClass);
			ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
		}
	}
}
