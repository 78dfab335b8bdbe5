/*
 * Declares the reads and writes behind the property pages. InitTemplateManager,
 * InitDatastoreProperties and InitScriptProperties take the datastore, while the template,
 * base-class and datastore getters and setters that follow name no datastore.
 */
using System;

namespace Privaro.Test.Ft.VisualStudio
{
	/// <summary>
	/// The property pages and their pickers: script templates, the datastore's and a script's
	/// properties, and the references of a datastore's project.
	/// </summary>
	public interface IRftProperties
	{
		void InitTemplateManager(String datastore, String language);
		/// <summary>
		/// GetNextTemplateType takes no argument and continues from this call.
		/// </summary>
		String GetFirstTemplateType();
		String GetNextTemplateType();
		String GetTemplateText(String type);
		void SetTemplateText(String type, String content);
		String GetDefaultTemplateText(String type);
		void OpenTemplateInEditor(String type);
		void InitDatastoreProperties(String datastore);
		void InitScriptProperties(String datastore, String script);
		String AskTestObjectMapName(String datastore, String suggested);
		String AskBaseClassName(String datastore, String language, String suggested,
			bool forDatastore);
		String AskTestDatapoolName(String datastore, String suggested, bool forDatastore);
		String GetDefaultDatastoreBaseClassName();
		String GetDatastoreBaseClassName();
		void SetDatastoreBaseClassName(String name);
		String GetDefaultDatastoreMapName();
		String GetDatastoreMapName();
		void SetDatastoreMapName(String map);
		String GetDatastoreVersion();
		/// <summary>
		/// SetScriptProperties takes two values but GetScriptProperties returns three; the map
		/// comes back here but is not set here.
		/// </summary>
		void SetScriptProperties(String superclass, String testdatapool);
		void GetScriptProperties(out String superclass, out String datapool, out String map);
		String GetDefaultScriptBaseClassName();
		String GetIteratorClass();
		void SetIteratorClass(String iteratorclass);
		String GetDefaultDatapoolName();
		void SetDatastoreProperties(String datastoreLocation, String datastoreName);
		void ResetReferences(String datastoreLocation);
		void CloseDatastore(String datastoreLocation);
	}
}
