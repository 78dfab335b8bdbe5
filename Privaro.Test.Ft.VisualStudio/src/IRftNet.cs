/*
 * Declares each command the IDE package forwards to the add-in, passed as plain strings, flags and
 * out values rather than as the tool's own objects. Init receives the Visual Studio automation
 * object, and Terminate ends the session. Many queries about the active script, its logs and its
 * assets come in First and Next pairs, where Next takes no argument and so depends on the cursor
 * the First call set.
 */
using System;

namespace Privaro.Test.Ft.VisualStudio
{
	/// <summary>
	/// The add-in's commands, as the IDE's package calls them: start and stop, scripts and helper
	/// classes, recording and inserting code, the tool's own windows, run and debug, datastores, maps,
	/// datapool files, the assets of the active script, files under source control, logs and the
	/// test-management server.
	/// </summary>
	public interface IRftNet
	{
		/// <summary>
		/// EnvDTE.DTE is the Visual Studio automation root, the one handle to the hosting IDE that
		/// this call hands over.
		/// </summary>
		void Init(EnvDTE.DTE dte);
		String GetRationalFtArguments(String datastore, String script);
		void Terminate();
		bool CreateScript(String datastore, String scriptFile, String language, bool createEmpty,
			bool fileOverWritten);
		bool CreateSuperClass(String datastore, String classFile, String language);
		bool CreateUtilityClass(String datastore, String classFile, String language);
		void InsertRecording();
		void InsertVP();
		void InsertTestObject();
		void InsertDataDrivenCommand();
		void InsertAssetAtCursor(String name, bool IsTestObject);
		void UpdateHelper();
		void EditApplications();
		void EnableEnvironment();
		void ConfigureObjectProperties();
		void Inspect();
		void Run();
		void Debug();
		bool CreateDatastore(String datastoreLocation, String datastoreName, bool fCreate);
		void RefreshDatastore(String datastoreLocation, int optionValue);
		bool CreateMap(String datastore, String mapFile);
		void MergeMap(String datastore, String mapFile);
		String SelectDatapoolName();
		bool CheckDpStruct(String strDatastore, String strOldName, String strNewName);
		void SetStoreDatapool(String dpName);
		void RemoveDatapoolAssociation();
		bool IsPrivateDatapool(String datapoolName);
		bool IsDatapool(String datapoolName);
		void AskToDeletePrivateDatapool();
		bool CreateDatapool(String datastore, String datapoolFile);
		void ExportDatapool(String datastore, String datapoolFile);
		bool DpAssociateScript(String datastore, String datapoolFile);
		void EditFile(String datastore, String filename, String mapId, String script);
		void SetMapDefault(String datastore, String mapFile);
		void ClearMapDefault(String datastore);
		bool IsDefaultMap(String datastore, String mapFile);
		void OpenTestObject(String testObjectName);
		void OpenVP(String vpName);
		void OpenMap();
		void OpenSuperScript();
		bool HasSuperScript();
		String GetFtNetReference();
		String AskSuperScriptName();
		void InsertAsCallScript(String datastore, String file, bool isFolder);
		String GetDatapool();
		void CreateLocalDatapool();
		void OpenLog(String logFolderName);
		void OpenComparator(String fileSystemItem);
		void OpenScreenSnapshot(String logFolderName);
		bool HasActualVP(String logFolderName);
		/// <summary>
		/// GetNextActualVP takes no folder, so it walks the folder last given here.
		/// </summary>
		String GetFirstActualVP(String logFolderName);
		String GetNextActualVP();
		String GetVPNameFromActual(String vpActual);
		String GetScreenSnapshot(String logFolderName);
		bool HasLog(String logFolderName);
		void HighlightTestObject(String testObjectName);
		void InterfaceSummary(String testObjectName);
		void UpdateAssets(String datastore, String script);
		void UpdateAssociatedScripts(String datastore, String datapoolFile, String oldName,
			String newName);
		bool IsScript();
		String GetDatapoolCaption();
		String GetMapCaption();
		String GetScriptHelperCaption();
		String GetSuperScriptCaption();
		String GetScriptName();
		String GetDatapoolName();
		/// <summary>
		/// GetNextVPName and GetNextTestObjectName each continue their own First call and take no
		/// script name.
		/// </summary>
		String GetFirstVPName();
		String GetNextVPName();
		String GetFirstTestObjectName();
		String GetNextTestObjectName();
		String GetRole(String testObjectName);
		/// <summary>
		/// The Add calls build up a selection that DeleteSelectedAssets acts on without being given
		/// any names; ClearSelectedAssets empties it.
		/// </summary>
		void AddSelectedTestObjectName(String name);
		void AddPrivateDatapool();
		void AddSelectedVPName(String name);
		void ClearSelectedAssets();
		bool DeleteSelectedAssets();
		void RenameAsset(String oldName, String newName, bool isTestObject);
		bool DeleteLog(String log);
		/// <summary>
		/// GetDeleteHow yields a DeleteHow for a file, the same type that DeleteFile and
		/// DeleteScript take.
		/// </summary>
		bool DeleteFile(String file, DeleteHow eHow);
		bool RenameScript(String scriptFile, String newScriptFile);
		bool CheckoutOnDemand(String filename);
		/// <summary>
		/// All the files for one operation travel in a single string, with one comment for all of
		/// them.
		/// </summary>
		bool SourceControl(Cm.CMOperation eOperation, String files, String comment);
		void ShowSourceControlOptions(Cm.CShpSCCCOMMAND eCommand);
		bool CopyScript(String scriptFile, String newScriptFile);
		bool CopyFile(String filename, String newFileName);
		void DisableClearCaseIntegration();
		bool IsClearCaseRunning();
		void ShowPendingCheckins(bool bShow);
		bool IsPendingCheckinsVisible();
		bool RenameProject(String sOldProject, String sNewProject);
		bool RenameFile(String oldFile, String newFile);
		bool DeleteScript(String file, DeleteHow eHow);
		DeleteHow GetDeleteHow(String file);
		String GetScriptText(int labelWidth, String fontName, float size);
		void SelectCurrentItem();
		/// <summary>
		/// Three calls set the add-in's state around a run: the playback mode, whether the run is a
		/// debug run, and the mode after playback.
		/// </summary>
		void SetToPlaybackMode();
		void SetDebug(bool isDebug);
		void SetToAfterPlaybackMode();
		void VerifyTestFolderName(String name, String lang);
		void VerifyScriptName(String datastore, String name, String lang);
		void VerifyDatapoolName(String datastore, String name, String lang);
		bool EnsureAppToolClosed();
		void EnableDefaultEnvironments();
		/// <summary>
		/// The register flag chooses between registering and unregistering;
		/// CanDatastoreBeRegistered and CanDatastoreBeUnRegistered ask which of the two is
		/// possible.
		/// </summary>
		void RegisterDatastore(String datastore, String logicalName, bool register);
		bool IsTestManagerInstalled();
		bool IsLoggedIn();
		bool CanDatastoreBeRegistered(String datastore);
		bool CanDatastoreBeUnRegistered(String datastore);
		void Import(String datastore);
		void Export(String datastore);
		String GetProjectName(String datastore);
		String GetProjectPath(String datastore);
		/// <summary>
		/// GetScriptSourceUID turns a datastore into an id, and the next two calls take that id
		/// rather than the datastore.
		/// </summary>
		String GetScriptSourceUID(String datastore);
		String GetScriptSourceName(String srcUID);
		String GetScriptSourcePath(String srcUID);
	}
}
