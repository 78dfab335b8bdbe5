/*
 * Exposes a test tool's Visual Studio integration through one object that implements four
 * interfaces and forwards each call to a helper. Most calls build a short-lived action object and
 * return what its Run reports. The rest go to long-lived helpers: the asset model of the current
 * script, the IDE mode tracker, the merged options manager, the datapool accessor, the template
 * manager and the property-page services. Init must run first because it stores the shared DTE and
 * creates the asset model, mode tracker and options manager. Several Init* methods create further
 * helpers that their groups of methods need, and many calls that change files refresh the asset
 * model afterwards.
 */
using System;
using System.Runtime.InteropServices;
using EnvDTE;

using IOException = System.IO.IOException;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Sys;
using Privaro.Test.Ft.Recorder;
using Privaro.Test.Ft.VisualStudio.Assets;
using Privaro.Test.Ft.VisualStudio.Script;
using Privaro.Test.Ft.VisualStudio.SuperScript;
using Privaro.Test.Ft.VisualStudio.Cm;

namespace Privaro.Test.Ft.VisualStudio
{
	using Object = System.Object;

	/// <summary>
	/// The fixed GUID gives the class a stable identity when it is exposed through COM interop.
	/// </summary>
	[GuidAttribute("7fa69577-5cf6-4689-8b9c-cc0ae4ddece0")]
	public class RftNet : IRftNet, IRftOptions, IRftProperties, IRftDatapool
	{
		/// <summary>
		/// Static, so every instance shares the DTE last passed to Init. Each action that works on
		/// the IDE receives this reference.
		/// </summary>
		private static EnvDTE.DTE dte;
		/// <summary>
		/// Static, like dte, and created in Init. All option, ScriptAssure, highlight, recorder
		/// monitor and IDE state calls read or write through it.
		/// </summary>
		private static Options.MergedOptionsManager optionsManager;
		
		/// <summary>
		/// Stays null until InitTemplateManager runs. Every template method dereferences it without
		/// a check.
		/// </summary>
		private TemplateManager templateManager;
		/// <summary>
		/// Created by InitScriptProperties for one datastore and script pair. The script property
		/// getters and setters need it to exist.
		/// </summary>
		private Services.Ide.ScriptPropertyPageService scriptProperties;
		/// <summary>
		/// Created by InitDatastoreProperties. GetDatastoreMapName and SetDatastoreMapName also use
		/// it to learn which datastore they act on.
		/// </summary>
		private Services.Ide.DatastorePropertyPageService datastoreProperties;
		
		/// <summary>
		/// Built from the DTE in Init and shared with the options manager. The playback and debug
		/// mode setters change it.
		/// </summary>
		private IDEModes ideModes;
		/// <summary>
		/// Null until InitDatapoolAccess. Only InsertColumn checks for null; every other datapool
		/// method here dereferences it directly.
		/// </summary>
		private Datapool.Access.DatapoolAccess datapoolAccess;
		/// <summary>
		/// Created in Init. It holds the current script's assets, which UpdateAssets selects and
		/// which the Refresh calls after edits bring up to date.
		/// </summary>
		private VisualStudio.Assets.ScriptAssets scriptAssets = null;
		
		/// <summary>
		/// Must run before any other member because it sets every field that the other methods rely
		/// on.
		/// </summary>
		public void Init(EnvDTE.DTE dte)
		{
			// Stored before anything else, because the helpers created below are built from this
			// same DTE.
			RftNet.dte = dte;
			CMDTEHolder.GetInstance().SetDTE(dte);

			ideModes = new IDEModes(dte);
			// The new object is not kept. Terminate, GetRationalFtArguments and the font setters
			// reach the IDE through rational_ide.GetIDE().
			new rational_ide(dte);

			// Created after ideModes, because it receives that tracker.
			optionsManager = new Options.MergedOptionsManager(
				new UIMessage(),
				ideModes);
			scriptAssets = new ScriptAssets();

            // Register the FileMaker of Visual Studio.
            Privaro.Test.Ft.Cm.FileFactory.GetInstance().Register("vb", new Privaro.Test.Ft.VisualStudio.Cm.FileVBMaker() );
		}
		
		/// <summary>
		/// Derives a project name from the datastore path and hands it, with the IDE, datastore and
		/// script, to the launcher service, which builds the argument string.
		/// </summary>
		public String GetRationalFtArguments(String datastore, String script)
		{
			Services.Ide.ScriptLauncherService scriptLauncher =
				new Services.Ide.ScriptLauncherService(
				new UIMessage(),
				new Launcher.ScriptLauncherWizard());
			// The whole datastore string is the fallback name, used when FileInfo cannot parse the
			// path.
			String projName = datastore;
			try
			{
				System.IO.FileInfo sourceDir =
					new System.IO.FileInfo(datastore);
				// FileInfo.Name is the last path segment. For example, "C:\tests\Shop" gives
				// "Shop".
				projName = sourceDir.Name;
			}
			catch (System.Exception)
			{
			}

			return scriptLauncher.GetRationalFtArguments(
				rational_ide.GetIDE(),
				datastore,
				projName,
				script);
        }

		public void Terminate()
		{
			rational_ide.GetIDE().Terminate();
		}

		public bool CreateScript(String datastore,
			String scriptFile,
			String language,
			bool createEmpty,
			bool fileOverWritten)
		{
			NewScriptAction scriptAction = new NewScriptAction(
				datastore, scriptFile, language, createEmpty, fileOverWritten);
			return scriptAction.Run();
		}

		public bool CreateSuperClass(String datastore, String classFile, String language)
		{
			NewSuperScriptAction scriptAction = new NewSuperScriptAction(
				datastore, classFile, language);
			return scriptAction.Run();
		}

		public bool CreateUtilityClass(String datastore, String classFile, String language)
		{
			NewUtilityClassAction scriptAction = new NewUtilityClassAction(
				datastore, classFile, language);
			return scriptAction.Run();
		}

		/// <summary>
		/// Unlike InsertVP and InsertTestObject, this does not refresh the asset model afterwards.
		/// </summary>
		public void InsertRecording()
		{
			new RecordIntoAction(dte).Run();
		}

		public void InsertVP()
		{
			new InsertVPAction(dte).Run();
			// Refreshed so the asset lists include the verification point that was just inserted.
			scriptAssets.Refresh();
		}

		public void InsertTestObject()
		{
			new InsertTestObjectAction(dte).Run();
			scriptAssets.Refresh();
		}

		public void InsertDataDrivenCommand()
		{
			new Dp.DatapoolDriverAction(dte).Run();
		}

		public void InsertAssetAtCursor(String name, bool IsTestObject)
		{
			new InsertAssetAction(dte, name, IsTestObject).Run();
			scriptAssets.Refresh();
		}

		public void UpdateHelper()
		{
			new UpdateHelperAction(dte).Run();
		}

		public void EditApplications()
		{
			new ConfigEditAction().Run();
		}

		public void EnableEnvironment()
		{
			new EnablerAction().Run();
		}

		public void ConfigureObjectProperties()
		{
			new ObjectLibraryAction().Run();
		}

		public void Inspect()
		{
			new InspectorAction().Run();
		}

		public void Run()
		{
			// Runs the Visual Studio command that starts the solution without the debugger. Debug
			// below uses "Debug.Start", which attaches it.
			dte.ExecuteCommand("Debug.StartWithoutDebugging","");
		}

		public void Debug()
		{
			dte.ExecuteCommand("Debug.Start","");
		}

		/// <summary>
		/// A true fCreate makes a new datastore at the location; false opens an existing one. The
		/// result is what the chosen action reports.
		/// </summary>
		public bool CreateDatastore(String datastoreLocation, String datastoreName, bool fCreate)
		{
			if (fCreate)
			{
				Project.NewDatastoreAction createDatastore =
					new Project.NewDatastoreAction(
					dte,
					datastoreLocation,
					datastoreName);
				return createDatastore.Run();
			}
			else
			{
				Project.OpenDatastoreAction openDatastore =
					new Project.OpenDatastoreAction(
					dte,
					datastoreLocation,
					datastoreName);
				return openDatastore.Run();
			}
		}

		/// <summary>
		/// optionValue goes to the refresh action unchanged. RegisterDatastore passes 0 and then
		/// changes one option itself.
		/// </summary>
		public void RefreshDatastore(String datastoreLocation, int optionValue)
		{
			new VisualStudio.Project.RefreshDatastoreAction(dte, datastoreLocation, optionValue).Run();
		}

		public bool CreateMap(String datastore, String mapFile)
		{
			Map.NewMapAction createMap = new Map.NewMapAction(dte, datastore, mapFile);
			return createMap.Run();
		}

		public void MergeMap(String datastore, String mapFile)
		{
			new Map.MergeMapAction(dte, datastore, mapFile).Run();
			// Source-control status is refreshed because the merge changes map files on disk.
			new Cm.Automation().SourceCodeControlRefreshStatus();
			scriptAssets.Refresh();
		}

		public String SelectDatapoolName()
		{
			return scriptAssets.SelectDatapoolName();
		}

		/// <summary>
		/// Does nothing if InitDatapoolAccess has not run yet.
		/// </summary>
		public void InsertColumn(String variableName, String variableType, int columnInx)
		{
			if (datapoolAccess != null)
			{
				datapoolAccess.InsertColumn(variableName, variableType, columnInx);
			}
		}

		public bool CheckDpStruct(String strDatastore, String strOldName, String strNewName)
		{
			return scriptAssets.CheckDpStruct(strDatastore, strOldName, strNewName);
		}

		public void SetStoreDatapool(String dpName)
		{
			scriptAssets.SetStoreDatapool(dpName);
		}

		public void RemoveDatapoolAssociation()
		{
			scriptAssets.RemoveDatapoolAssociation();
		}

		public bool IsPrivateDatapool(String datapoolName)
		{
			return scriptAssets.IsPrivateDatapool(datapoolName);
		}

		public bool IsDatapool(String datapoolName)
		{
			return scriptAssets.IsDatapool(datapoolName);
		}

		public void AskToDeletePrivateDatapool()
		{
			scriptAssets.AskToDeletePrivateDatapool();
		}

		public bool CreateDatapool(String datastore, String datapoolFile)
		{
			Dp.NewDatapoolAction createDatapool = new Dp.NewDatapoolAction(dte, datastore, datapoolFile);
			return createDatapool.Run();
		}

		public void ExportDatapool(String datastore, String datapoolFile)
		{
			new Dp.ExportDatapoolAction(dte, datastore, datapoolFile).Run();
		}

		public bool DpAssociateScript(String datastore, String datapoolFile)
		{
			return new Dp.DpAssociateScriptAction(dte, datastore, datapoolFile).Run();
		}

		public void EditFile(String datastore, String filename, String mapId, String script)
		{
			OpenAssetAction openasset = new OpenAssetAction(datastore,
				filename, mapId, script);

			openasset.Run();
		}

		/// <summary>
		/// Stores the map path relative to the datastore by cutting off the datastore prefix, so
		/// mapFile must begin with the datastore string. For example, datastore "C:\ds" and map
		/// "C:\ds\maps\a.rftmap" store "\maps\a.rftmap". Substring throws if mapFile is shorter
		/// than datastore.
		/// </summary>
		public void SetMapDefault(String datastore, String mapFile)
		{
			String mapName = mapFile.Substring(datastore.Length);

			Project.Datastore.SetDefaultMapName(datastore, mapName);
		}

		public void ClearMapDefault(String datastore)
		{
			Project.Datastore.ClearDefaultMapName(datastore);
		}

		/// <summary>
		/// Rebuilds the full path by prefixing the datastore to the stored relative name, the
		/// reverse of SetMapDefault. The comparison ignores case and takes either separator.
		/// </summary>
		public bool IsDefaultMap(String datastore, String mapFile)
		{
			String defaultMapFile = datastore +
				Project.Datastore.GetDefaultMapName(datastore);

			// A third argument of true makes String.Compare ignore case. For example, "C:/ds" +
			// "\maps\a" becomes "C:\ds\maps\a", which equals "c:\DS\maps\a" and gives 0.
			return 0 == String.Compare(defaultMapFile.Replace('/', '\\'), mapFile.Replace('/', '\\'), true);
		}

		public void OpenTestObject(String testObjectName)
		{
			scriptAssets.OpenTestObject(testObjectName);
		}

		public void OpenVP(String vpName)
		{
			scriptAssets.OpenVP(vpName);
		}

		public void OpenMap()
		{
			scriptAssets.OpenMap();
		}

		public void OpenSuperScript()
		{
			scriptAssets.OpenSuperScript();
		}

		public bool HasSuperScript()
		{
			return scriptAssets.HasSuperScript();
		}

		public String GetFtNetReference()
		{
			return Services.FtInstallOptions.GetFtNetReference();
		}

		public String AskSuperScriptName()
		{
			return scriptAssets.AskSuperScriptName();
		}

		public void InsertAsCallScript(String datastore, String file, bool isFolder)
		{
			new InsertCallScriptAction(dte, datastore, file, isFolder).Run();
		}

		public String GetDatapool()
		{
			return scriptAssets.GetDatapool();
		}

		public void CreateLocalDatapool()
		{
			scriptAssets.CreateLocalDatapool();
		}

		public void OpenLog(String logFolderName)
		{
			// Resolves the log file inside the folder first, then opens that file.
			String logFile = Services.LogManager.GetLogFile(logFolderName);
			Services.LogManager.openLog(logFile);
		}

		public void OpenComparator(String fileSystemItem)
		{
			new Log.OpenComparatorAction(fileSystemItem).Run();
		}

		public void OpenScreenSnapshot(String logFolderName)
		{
			new Log.OpenScreenSnapshotAction(logFolderName).Run();
		}

		public bool HasActualVP(String logFolderName)
		{
			return Vp.Impl.VPManager.HasActualVP(logFolderName);
		}

		/// <summary>
		/// GetNextActualVP takes no folder, so VPManager keeps the position of the walk between
		/// these two calls. Call the First method before the Next one.
		/// </summary>
		public String GetFirstActualVP(String logFolderName)
		{
			return Vp.Impl.VPManager.GetFirstActualVPName(logFolderName);
		}

		public String GetNextActualVP()
		{
			return Vp.Impl.VPManager.GetNextActualVPName();
		}

		public String GetVPNameFromActual(String vpActual)
		{
			return Vp.Impl.VPManager.GetVPNameFromActual(vpActual);
		}

		public String GetScreenSnapshot(String logFolderName)
		{
			// The snapshot has a fixed file name inside the log folder. The result is its full
			// path when the file exists, otherwise null.
			System.IO.FileInfo screenSnapshot =
				new System.IO.FileInfo(
				logFolderName + @"\rational_ft_screensnapshot.jpg");

			if (screenSnapshot.Exists)
			{
				return screenSnapshot.FullName;
			}
			else
			{
				return null;
			}
		}

		public bool HasLog(String logFolderName)
		{
			return Services.LogManager.HasLog(logFolderName);
		}

		/// <summary>
		/// Acts on the datastore and script that scriptAssets currently holds, so UpdateAssets must
		/// have selected that script first.
		/// </summary>
		public void HighlightTestObject(String testObjectName)
		{
			new HighlightTestObjectAction(
				scriptAssets.GetDatastore(),
				scriptAssets.GetScriptName(),
				testObjectName).Run();
		}

		public void InterfaceSummary(String testObjectName)
		{
			new InterfaceSummaryAction(
				scriptAssets.GetDatastore(),
				scriptAssets.GetScriptName(),
				testObjectName).Run();
		}

		/// <summary>
		/// Selects the datastore and script that the asset getters and asset actions in this class
		/// answer for.
		/// </summary>
		public void UpdateAssets(String datastore, String script)
		{
			scriptAssets.Update(dte, datastore, script);
		}

		public void UpdateAssociatedScripts(String datastore, String datapoolFile,
			String oldName, String newName)
		{
			new Dp.DpUpdateAssociateScriptAction(dte, datastore, datapoolFile,
				oldName, newName).Run();
		}

		public bool IsScript()
		{
			return scriptAssets.IsScript();
		}

		public String GetDatapoolCaption()
		{
			return scriptAssets.GetDatapoolCaption();
		}

		public String GetMapCaption()
		{
			return scriptAssets.GetMapCaption();
		}

		public String GetScriptHelperCaption()
		{
			return scriptAssets.GetScriptHelperCaption();
		}

		public String GetSuperScriptCaption()
		{
			return scriptAssets.GetSuperScriptCaption();
		}

		public String GetScriptName()
		{
			return scriptAssets.GetScriptName();
		}

		public String GetDatapoolName()
		{
			return scriptAssets.GetDatapoolName();
		}

		/// <summary>
		/// Like the other First/Next pairs, the Next call has no argument and continues a walk held
		/// inside scriptAssets.
		/// </summary>
		public String GetFirstVPName()
		{
			return scriptAssets.GetFirstVPName();
		}

		public String GetNextVPName()
		{
			return scriptAssets.GetNextVPName();
		}

		public String GetFirstTestObjectName()
		{
			return scriptAssets.GetFirstTestObjectName();
		}

		public String GetNextTestObjectName()
		{
			return scriptAssets.GetNextTestObjectName();
		}

		public String GetRole(String testObjectName)
		{
			return scriptAssets.GetRole(testObjectName);
		}

		public void AddSelectedTestObjectName(String name)
		{
			scriptAssets.AddSelectedTestObjectName(name);
		}

		public void AddPrivateDatapool()
		{
			scriptAssets.AddPrivateDatapool();
		}

		public void AddSelectedVPName(String name)
		{
			scriptAssets.AddSelectedVPName(name);
		}

		public void ClearSelectedAssets()
		{
			scriptAssets.ClearSelectedAssets();
		}

		/// <summary>
		/// Refreshes the asset model only when the delete succeeds. A failed delete returns false
		/// and leaves the model as it was.
		/// </summary>
		public bool DeleteSelectedAssets()
		{
			DeleteAssetAction deleteAsset = new DeleteAssetAction(scriptAssets);
			if (deleteAsset.Run())
			{
				scriptAssets.Refresh();
				return true;
			}
			else
			{
				return false;
			}
		}
		
		public void RenameAsset(String oldName, String newName, bool isTestObject)
		{
			RenameAssetAction action =
				new RenameAssetAction(dte,
					scriptAssets.GetDatastore(),
					scriptAssets.GetScriptName(),
					isTestObject);
			action.RenameAsset(oldName, newName);
			
			// Refreshes even when the rename changed nothing, because the action returns no result
			// to test.
			scriptAssets.Refresh();
		}

		public bool DeleteLog(String log)
		{
			return Services.LogManager.RemoveLogAssets(log);
		}

		/// <summary>
		/// A path whose attributes include Directory is deleted as a log folder. Any other path is
		/// deleted as a file of unknown type, in the manner eHow gives.
		/// </summary>
		public bool DeleteFile(String file, DeleteHow eHow)
		{
			System.IO.FileInfo fileInf = new System.IO.FileInfo(file);
			System.IO.FileAttributes attributes = fileInf.Attributes;
			if ((attributes & System.IO.FileAttributes.Directory) != 0)
			{
				return new Project.DeleteAction(file, Project.RationalType.LOG, eHow).Run();
			}
			else
			{
				return new Project.DeleteAction(file, Project.RationalType.UNKNOWN, eHow).Run();
			}
		}

		public bool RenameScript(String scriptFile, String newScriptFile)
		{
			return new Project.RenameAction(scriptFile, newScriptFile, Project.RationalType.SCRIPT).Run();
		}

		/// <summary>
		/// The action runs first and is then asked whether the file ended up checked out. That
		/// answer is the return value.
		/// </summary>
		public bool CheckoutOnDemand(String filename)
		{
			CheckoutOnDemandAction action = new CheckoutOnDemandAction(filename);
			action.run();
			return action.IsCheckedOut();
		}

		/// <summary>
		/// Runs the operation on the files (separated by '|') as the IDE's source-control commands
		/// do: the details dialog when a problem needs one, then the operation; a check-out is
		/// reserved or not as the check-out options say. Returns whether it ran without a problem.
		/// </summary>
		public bool SourceControl(CMOperation eOperation, String files, String comment)
		{
			// A plain check-out becomes a reserved or unreserved one, according to the check-out
			// preference.
			if (eOperation == CMOperation.CHECKOUT_OPERATION)
				eOperation = ClearCasePreferencesMgr.GetInstance().GetReserved()
					? CMOperation.CHECKOUT_RESERVED_OPERATION : CMOperation.CHECKOUT_UNRESERVED_OPERATION;
			SelectionItemMgr selectionItemMgr = new SelectionItemMgr();
			// String.Split keeps empty entries. For example, "a||b" appends "a", an empty string
			// and "b".
			foreach (String file in files.Split('|'))
				selectionItemMgr.Append(file);
			selectionItemMgr.BuildSelectionList(eOperation, comment);
			// If building the selection list found a problem that forces a cancel, the operation
			// never runs and the result is false.
			bool bRan = !selectionItemMgr.DoesProblemCauseCancel();
			if (bRan)
			{
				selectionItemMgr.Run();
				// After a run, the result is true only if no problem occurred during the
				// operation.
				bRan = !selectionItemMgr.IsProblemInOperation();
			}
			// Status is refreshed whether or not the operation ran.
			new Automation().SourceCodeControlRefreshStatus();
			return bRan;
		}

		public void ShowSourceControlOptions(CShpSCCCOMMAND eCommand)
		{
			ClearCasePreferencesMgr.GetInstance().Show(eCommand);
		}

		public bool CopyScript(String scriptFile, String newScriptFile)
		{
			return new Project.CopyAction(scriptFile, newScriptFile, Project.RationalType.SCRIPT).Run();
		}

		public bool CopyFile(String filename, String newFileName)
		{
			return new Project.CopyAction(filename, newFileName, Project.RationalType.UNKNOWN).Run();
		}

		public void DisableClearCaseIntegration()
		{
			// Disable ClearCase integration
			Privaro.Test.Ft.Cm.ClearCase.GetInstance().SetCMInterface(2);
		}

		public bool IsClearCaseRunning()
		{
			return Privaro.Test.Ft.Cm.ClearCase.GetInstance().IsClearCaseRunning();
		}


		public void ShowPendingCheckins(bool bShow)
		{
			new Automation().ShowPendingCheckins(bShow);
		}

		public bool IsPendingCheckinsVisible()
		{
			return new Automation().IsPendingCheckinsVisible();
		}

		public bool RenameProject(String sOldProject, String sNewProject)
		{
			return new Project.RenameAction(sOldProject, sNewProject, Project.RationalType.PROJECT).Run();
		}

		public bool RenameFile(String oldFile, String newFile)
		{
			// The asset model is refreshed after the rename whatever its result, and the rename's
			// result is returned.
			bool result = new Project.RenameAction(oldFile, newFile, Project.RationalType.UNKNOWN).Run();
			scriptAssets.Refresh();
			return result;
		}


		public bool DeleteScript(String file, DeleteHow eHow)
		{
			return new Project.DeleteAction(file, Project.RationalType.SCRIPT, eHow).Run();
		}

		/// <summary>
		/// Returns the delete mode that DeleteFile and DeleteScript later take as eHow.
		/// </summary>
		public DeleteHow GetDeleteHow(String file)
		{
			return new Project.CanDeleteAction(file).Run();
		}

		public String GetScriptText(int labelWidth, String fontName, float size)
		{
			return scriptAssets.GetScriptText(labelWidth, fontName, size);
		}

		public void SelectCurrentItem()
		{
			new Project.SynchronizeWithEditorAction(dte, scriptAssets.GetScriptName()).Run();
		}

		public void SetToPlaybackMode()
		{
			ideModes.SetToPlayback();
		}

		public void SetDebug(bool isDebug)
		{
			ideModes.SetDebug(isDebug);
		}

		public void SetToAfterPlaybackMode()
		{
			ideModes.SetToAfterPlayback();
		}

		public void VerifyTestFolderName(String name, String lang)
		{
			VisualStudio.Folder.NewFolderAction.VerifyTestFolderName(name, lang);
		}

		public void VerifyScriptName(String datastore, String name, String lang)
		{
			VisualStudio.Script.NewScriptAction.VerifyScriptName(datastore, name, lang);
		}

		public void VerifyDatapoolName(String datastore, String name, String lang)
		{
			VisualStudio.Dp.NewDatapoolAction.VerifyDatapoolName(datastore, name, lang);
		}

		public bool EnsureAppToolClosed()
		{
			return Services.Ide.AppToolService.EnsureAppToolClosed(new UIMessage(), 0);
		}

		/// <summary>
		/// Runs two separate one-time steps. The default-JRE enabler runs when its stored flag is
		/// false or the install timestamp has changed. The default-environments enabler runs while
		/// its option default is still true.
		/// </summary>
		public void EnableDefaultEnvironments()
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			String preferenceLabel = "DefaultJREIsEnabled";
			bool reenable = !store.GetBoolean(preferenceLabel);

			String timestampLabel = "RFT_InstallTimestamp";
			String savedTimestamp = store.GetString(timestampLabel);
			String currentTimestamp = GetInstallTimestamp();

			// A missing saved timestamp, or one that differs from the current install, forces a
			// rerun. For example, a saved "638..." against a current "0" (core jar absent) reruns
			// the enabler.
			reenable |= savedTimestamp == null ||
				!currentTimestamp.Equals(savedTimestamp);

			if (reenable)
			{
				new EnableDefaultJREAction().Run();
				// Saving the flag and the timestamp makes the next call skip this step until the
				// install file changes.
				store.SetValue(preferenceLabel, true);
				store.SetValue(timestampLabel, currentTimestamp);
			}

			String optionName = "rt.enable_default_environments";
			MergedOption option = MergedOptions.GetOption(optionName);
			// Reads the option's default value, not a user setting. That value must be a bool, or
			// the cast throws.
			reenable = (bool) ((OptionDefinitionJava) option).GetDefaultValue();
			if (reenable)
			{
				new EnableDefaultEnvironmentsAction().Run();
				// Overriding the default with false and storing it makes this step run only once.
				option.OverrideDefaultValue(false);
				MergedOptions.Store();
			}
		}

		/// <summary>
		/// Converts the core jar's last-write time in ticks to a decimal string. It returns "0"
		/// when the jar is missing, so a later install changes the value.
		/// </summary>
		private String GetInstallTimestamp()
		{
			System.IO.FileInfo ftcore = new System.IO.FileInfo(
				Sys.OperatingSystem.GetIvoryInstall() + @"\rational_ft_core.jar");
			long lastModified = ftcore.Exists ? ftcore.LastWriteTime.Ticks : 0;
			return "" + lastModified;
		}

		public void RegisterDatastore(String datastore, String logicalName, bool register)
		{
			if (register)
			{
				new Tm.RegisterDatastoreAction(datastore, logicalName).Run();
			}
			else
			{
				new Tm.UnRegisterDatastoreAction(datastore).Run();
			}
			
			Project.RefreshDatastoreAction actionRefreshDatastore =
				new Project.RefreshDatastoreAction(
				dte,
				datastore,
				0);

			// Refreshes the datastore after registering or unregistering it, but with the
			// test-manager association update turned off.
			actionRefreshDatastore.SetRefreshOption(Project.RefreshDatastoreAction.O_UPDATE_TM_ASSOC, false);

			actionRefreshDatastore.Run();
		}

		public bool IsTestManagerInstalled()
		{
			return Services.TestManager.IsTestManagerInstalled();
		}

		public bool IsLoggedIn()
		{
			// GetInstance may return null. That case counts as not logged in instead of throwing.
			Services.TestManager instance = Services.TestManager.GetInstance();

			return instance != null && instance.IsLoggedIn();
		}

		public bool CanDatastoreBeRegistered(String datastore)
		{
			return Services.TestManager.CanDatastoreBeRegistered(datastore);
		}

		public bool CanDatastoreBeUnRegistered(String datastore)
		{
			return Services.TestManager.CanDatastoreBeUnRegistered(datastore);
		}

		public void Import(String datastore)
		{
			new DataTransfer.ImportAction(datastore).Run();
		}

		public void Export(String datastore)
		{
			new DataTransfer.ExportAction(datastore).Run();
		}

		public String GetProjectName(String datastore)
		{
			return Services.Ide.DatastorePropertyPageService.GetProjectName(datastore);
		}

		public String GetProjectPath(String datastore)
		{
			return Services.Ide.DatastorePropertyPageService.GetProjectPath(datastore);
		}

		public String GetScriptSourceUID(String datastore)
		{
			return Services.Ide.DatastorePropertyPageService.GetScriptSourceUID(datastore);
		}

		public String GetScriptSourceName(String srcUID)
		{
			Services.TestManager  testManager = Services.TestManager.GetInstance();
			return testManager.GetScriptSourceNameByUID(srcUID);
		}

		public String GetScriptSourcePath(String srcUID)
		{
			Services.TestManager	testManager = Services.TestManager.GetInstance();
			return testManager.GetScriptSourcePathByUID(srcUID);
		}

		public void LoadColorPrefs()
		{
			Ui.UIColor.Load();
		}

		public void SetColor(String key, byte red, byte green, byte blue)
		{
			// FromArgb with three components gives a fully opaque colour. GetColor and
			// GetDefaultColor return only R, G and B, dropping alpha.
			System.Drawing.Color color =
				System.Drawing.Color.FromArgb(red, green, blue);
				
			Privaro.Test.Ft.Ui.UIColor.SetColor(key, color);
		}

		public void GetColor(String key, out byte red, out byte green, out byte blue)
		{
			System.Drawing.Color color =
				Privaro.Test.Ft.Ui.UIColor.GetColor(key);

			red = color.R;
			green = color.G;
			blue = color.B;
		}

		public void GetDefaultColor(String key, out byte red, out byte green, out byte blue)
		{
			System.Drawing.Color color =
				Privaro.Test.Ft.Ui.UIColor.GetDefaultColor(key);

			red = color.R;
			green = color.G;
			blue = color.B;
		}


		public void SaveColorPrefs()
		{
			Privaro.Test.Ft.Ui.UIColor.Save();
		}

		public String GetCategoryDescription(String category)
		{
			return optionsManager.GetCategoryDescription(category);
		}

		public String GetFirstOptionName(String category)
		{
			// Starts a walk over a category's options. GetNextOptionName continues it.
			return optionsManager.GetFirstOptionName(category);
		}

		public String GetNextOptionName()
		{
			
			return optionsManager.GetNextOptionName();
		}

		public int GetOptionType()
		{
			// Takes no option name, so the option it describes is chosen by state held inside
			// optionsManager. The same holds for GetLabel, GetValue, GetDefault and the
			// legal-value walk.
			return optionsManager.GetOptionType();
		}

		public String GetLabel()
		{
			return optionsManager.GetLabel();
		}

		public object GetValue()
		{
			return optionsManager.GetValue();
		}

		public object GetDefault()
		{
			return optionsManager.GetDefault();
		}

		public String GetFirstLegalValue()
		{
			return optionsManager.GetFirstLegalValue();
		}

		public String GetNextLegalValue()
		{
			return optionsManager.GetNextLegalValue();
		}

		public void RestoreDefaultValue(String option)
		{
			optionsManager.RestoreDefaultValue(option);
		}

		public bool IsDefaultValueOverridden(String option)
		{
			return optionsManager.IsDefaultValueOverridden(option);
		}

		public void OverrideDefaultValue(String option, Object optionvalue)
		{
			optionsManager.OverrideDefaultValue(option, optionvalue);
		}

		public String ValidateValue(String option, String optionvalue)
		{
			return optionsManager.ValidateValue(option, optionvalue);
		}

		public void Store()
		{
			// Persists the option values held by the options manager.
			optionsManager.Store();
		}

		// ScriptAssure options
		public void ScriptAssureUpdateAdvValues(int recognitionValue, int warningValue,
			out int recogThresholdValue, out int recogLastChanceValue, out int recogAmbiguousValue,
			out int recogWarningValue)
		{
			optionsManager.ScriptAssureUpdateAdvValues(recognitionValue, warningValue,
				out recogThresholdValue, out recogLastChanceValue, out recogAmbiguousValue,
				out recogWarningValue);
		}
		public void ScriptAssureUpdateStdValues(out int recognitionValue, out int warningValue,
			int recogThresholdValue, int recogLastChanceValue, int recogAmbiguousValue,
			int recogWarningValue, out bool recognitionEnabled, out bool warningEnabled)
		{
			optionsManager.ScriptAssureUpdateStdValues(out recognitionValue, out warningValue,
				recogThresholdValue, recogLastChanceValue, recogAmbiguousValue,
				recogWarningValue, out recognitionEnabled, out warningEnabled);
		}

		public String ScriptAssureGetErrorText(int number)
		{
			return optionsManager.ScriptAssureGetErrorText(number);
		}

		// Monitor Window options
		public void SetHighlightValues(byte red, byte green, byte blue,
			int borderWidth, int flashSpeed, int displayTime)
		{
			optionsManager.SetHighlightValues(red, green, blue,
				borderWidth, flashSpeed, displayTime);
		}

		public void GetHighlightValues(out byte red, out byte green, out byte blue,
			out int borderWidth, out int flashSpeed, out int displayTime)
		{
			optionsManager.GetHighlightValues(out red, out green, out blue,
				out borderWidth, out flashSpeed, out displayTime);
		}

		public void GetDefaultHighlightValues(out byte red, out byte green, out byte blue,
			out int borderWidth, out int flashSpeed, out int displayTime)
		{
			optionsManager.GetDefaultHighlightValues(out red, out green, out blue,
				out borderWidth, out flashSpeed, out displayTime);
		}

		public bool IsMonitorVisibleDuringPlayback(out bool visibleDefault)
		{
			return optionsManager.IsMonitorVisibleDuringPlayback(out visibleDefault);
		}

		public void SetMonitorVisibleDuringPlayback(bool visible)
		{
			optionsManager.SetMonitorVisibleDuringPlayback(visible);
		}

		public void SetRecorderMonitorValues(bool displayRecorderToolbarOnly,
			bool includeTimeStampInTheMessage,
			bool showHelpOnStartup,
			byte rError, byte gError, byte bError,
			byte rWarning, byte gWarning, byte bWarning,
			byte rInfo, byte gInfo, byte bInfo,
			int messageLevelFilter)
		{
			optionsManager.SetRecorderMonitorValues(displayRecorderToolbarOnly,
				includeTimeStampInTheMessage, showHelpOnStartup,
				rError, gError, bError,
				rWarning, gWarning, bWarning,
				rInfo, gInfo, bInfo,
				messageLevelFilter);
		}

		public void GetRecorderMonitorValues(out bool displayRecorderToolbarOnly,
			out bool includeTimeStampInTheMessage,
			out bool showHelpOnStartup,
			out byte rError, out byte gError, out byte bError,
			out byte rWarning, out byte gWarning, out byte bWarning,
			out byte rInfo, out byte gInfo, out byte bInfo,
			out int messageLevelFilter)
		{
			optionsManager.GetRecorderMonitorValues(out displayRecorderToolbarOnly,
				out includeTimeStampInTheMessage,
				out showHelpOnStartup,
				out rError, out gError, out bError,
				out rWarning, out gWarning, out bWarning,
				out rInfo, out gInfo, out bInfo,
				out messageLevelFilter);
		}

		public void GetDefaultRecorderMonitorValues(out bool displayRecorderToolbarOnly,
			out bool includeTimeStampInTheMessage,
			out bool showHelpOnStartup,
			out byte rError, out byte gError, out byte bError,
			out byte rWarning, out byte gWarning, out byte bWarning,
			out byte rInfo, out byte gInfo, out byte bInfo,
			out int messageLevelFilter)
		{
			optionsManager.GetDefaultRecorderMonitorValues(out displayRecorderToolbarOnly,
				out includeTimeStampInTheMessage,
				out showHelpOnStartup,
				out rError, out gError, out bError,
				out rWarning, out gWarning, out bWarning,
				out rInfo, out gInfo, out bInfo,
				out messageLevelFilter);
		}

		public void GetAutomaticEnablement(out bool automaticEnablement)
		{
			// Reads the stored value and casts it to bool. A missing or non-bool value makes the
			// cast throw.
			automaticEnablement = (bool) OptionDefaults.Get(
				"rt.automatic_enablement");
		}

		public void SetAutomaticEnablement(bool automaticEnablement)
		{
			// Writes the value and persists it at once, unlike the other option setters, which
			// wait for Store.
			OptionDefaults.Set("rt.automatic_enablement", automaticEnablement);
			OptionDefaults.Store();
		}

		public void GetDefaultAutomaticEnablement(out bool automaticEnablement)
		{
			// Returns the merged option's default, which can differ from the current value that
			// GetAutomaticEnablement reads.
			automaticEnablement = (bool) MergedOptions.GetOption(
				"rt.automatic_enablement").GetDefault();
		}

		public void SetIDEStateValues(int run, int record, int debug)
		{
			optionsManager.SetIDEStateValues(run, record, debug);
		}

		public void GetIDEStateValues(out int run, out int record, out int debug)
		{
			optionsManager.GetIDEStateValues(out run, out record, out debug);
		}

		public void GetIDEStateDefaults(out int run, out int record, out int debug)
		{
			optionsManager.GetIDEStateDefaults(out run, out record, out debug);
		}

        public void GetTmLogTypeWarning(out bool bValue)
        {
			// A plain preference-store flag, read and written outside the options manager.
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			bValue = store.GetBoolean("Tm.Log.Type.Warning");
        }
        public void SetTmLogTypeWarning(bool bValue)
        {
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			store.SetValue("Tm.Log.Type.Warning", bValue );
 		}

		/// <summary>
		/// Must run before any template method. Calling it again replaces the manager for another
		/// datastore or language.
		/// </summary>
		public void InitTemplateManager(String datastore, String language)
		{
			this.templateManager = new TemplateManager(datastore, language);
		}
		
		public String GetFirstTemplateType()
		{
			return templateManager.GetFirstTemplateType();
		}
		
		public String GetNextTemplateType()
		{
			return templateManager.GetNextTemplateType();
		}
		
		public String GetTemplateText(String type)
		{
			return templateManager.GetTemplateText(type);
		}
		
		public void SetTemplateText(String type, String content)
		{
			System.IO.FileInfo templateFile = templateManager.GetTemplateFile(type);
			// The template file is written only if it could be checked out. Otherwise the new
			// content is dropped without notice.
			if (CheckoutOnDemand(templateFile.FullName))
			{
				templateManager.StoreTemplate(templateFile, content);
			}
		}

		public String GetDefaultTemplateText(String type)
		{
			return templateManager.GetDefaultTemplateText(type);
		}
		
		public void OpenTemplateInEditor(String type)
		{
			System.IO.FileInfo template = templateManager.GetTemplateFile(type);
			// Opens the template file in its primary view, then makes the returned window visible.
			EnvDTE.Window window = dte.OpenFile(
				EnvDTE.Constants.vsViewKindPrimary, template.FullName);
			window.Visible = true;
		}

		public void InitDatastoreProperties(String datastore)
		{
			this.datastoreProperties =
				new Services.Ide.DatastorePropertyPageService(datastore);
		}
		
		public void InitScriptProperties(String datastore, String script)
		{
			this.scriptProperties =
				new Services.Ide.ScriptPropertyPageService(datastore, script);
		}

		public void InitDatapoolAccess()
		{
			this.datapoolAccess = new Datapool.Access.DatapoolAccess();
		}

		public String AskTestObjectMapName(String datastore, String suggested)
		{
			return new Map.SelectMapDialog().AskForMapName(datastore, suggested);
		}
		
		public String AskBaseClassName(String datastore, String language, String suggested,
			bool forDatastore)
		{
			return new SelectHelperSuperclassDialog().AskForBaseClassName(datastore, language,
				suggested);
		}
		
		public String AskTestDatapoolName(String datastore, String suggested, bool forDatastore)
		{
			return new Dp.SelectDatapoolDialog().AskForDatapoolName(datastore, suggested);
		}

		public String GetDefaultDatastoreBaseClassName()
		{
			return datastoreProperties.GetDefaultHelperSuperClass();
		}

		public String GetDatastoreBaseClassName()
		{
			return datastoreProperties.GetHelperSuperClass();
		}

		public void SetDatastoreBaseClassName(String name)
		{
			datastoreProperties.SetHelperSuperClass(name);
		}

		public String GetDefaultDatastoreMapName()
		{
			return datastoreProperties.GetDefaultMapName();
		}

		/// <summary>
		/// Returns the stored default map name, or the datastore's built-in default when none is
		/// stored. A stored name whose file no longer exists is cleared and replaced by the
		/// built-in default.
		/// </summary>
		public String GetDatastoreMapName()
		{
			String defaultMap = datastoreProperties.GetDefaultMapName();
			String datastore = datastoreProperties.GetDatastore();
			String map = Project.Datastore.GetDefaultMapName(datastore);

			// Both null and an empty string mean that no map is stored.
			if (map == null || map.Equals(""))
			{
				map = defaultMap;
			}

			if (map.Equals(defaultMap) == false)
			{
				System.IO.FileInfo mapFile =
					new System.IO.FileInfo(datastore + @"\" + map.Trim('\\'));

				if (mapFile.Exists == false)
				{
					// Clears the stale entry, so later calls skip this existence check.
					Project.Datastore.ClearDefaultMapName(datastore);
					map = defaultMap;
				}
			}

			return map;
		}

		public void SetDatastoreMapName(String map)
		{
			String datastore = datastoreProperties.GetDatastore();
			// Null, empty or the built-in default clears the stored name instead of saving it.
			if (map == null || (map == datastoreProperties.GetDefaultMapName()) ||
				map == "")
			{
				Project.Datastore.ClearDefaultMapName(datastore);
			}
			else
			{
				// Normalizes the name to exactly one leading backslash and none at the end. For
				// example, "maps\a.rftmap\" becomes "\maps\a.rftmap".
				map = @"\" + map.Trim('\\');
				Project.Datastore.SetDefaultMapName(datastore, map);
			}
		}

		public String GetDatastoreVersion()
		{
			return datastoreProperties.GetDatastoreVersion();
		}

		public void SetScriptProperties(String superclass, String testdatapool)
		{
			scriptProperties.SetScriptProperties(superclass, testdatapool);
		}

		/// <summary>
		/// The superclass, datapool and map all come from the script property service that
		/// InitScriptProperties created.
		/// </summary>
		public void GetScriptProperties(out String superclass, out String datapool,
			out String map)
		{
			superclass = scriptProperties.GetHelperSuperClass();
			datapool = scriptProperties.GetDatapoolName();
			map = scriptProperties.GetMapName();
		}

		public String GetDefaultScriptBaseClassName()
		{
			return scriptProperties.GetDefaultHelperSuperClass();
		}
		
		public String GetIteratorClass()
		{
			return scriptProperties.GetIteratorClass();
		}
		
		public void SetIteratorClass(String iteratorclass)
		{
			scriptProperties.SetIteratorClass(iteratorclass);
		}
		
		public String GetDefaultDatapoolName()
		{
			return scriptProperties.GetDefaultDatapool();
		}

		public void SetDatastoreProperties(String datastoreLocation, String datastoreName)
		{
			// Goes through the DTE's Visual Basic project collection. Only the first project whose
			// full name starts with the location, ignoring case, is changed, and then the loop
			// breaks.
			EnvDTE.Projects projects = (EnvDTE.Projects) dte.GetObject("VBProjects");
			foreach (EnvDTE.Project project in projects)
			{
				if (project.FullName.ToLower().StartsWith(datastoreLocation.ToLower()))
				{
					try
					{
						// Spaces become underscores, so "My Tests" gives the namespace "My_Tests".
						// A failure to set the property is ignored, and the references are still
						// added.
						project.Properties.Item("RootNamespace").Value =
							datastoreName.Replace(" ", "_");
					}
					catch (System.Exception)
					{
					}
					
					
					VSLangProj.VSProject vsProject =
						(VSLangProj.VSProject) project.Object;

					String[] References =
						Application.ScriptCompile.GetCustomizationAssemblies();

					for (int index = 0; index < References.Length; ++index)
					{
						VSLangProj.Reference reference =
							vsProject.References.Add(References[index]);
						// With CopyLocal false, the build refers to the assembly where it lies
						// instead of copying it into the output folder.
						reference.CopyLocal = false;
					}
					
					References =
							Application.ScriptCompile.GetInstallDirAssemblies();

					for (int index = 0; index < References.Length; ++index)
					{
						VSLangProj.Reference reference =
							vsProject.References.Add(References[index]);
						reference.CopyLocal = false;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Removes references whose files are gone, then adds any customization or
		/// install-directory assembly that the matching project lacks.
		/// </summary>
		public void ResetReferences(String datastoreLocation)
		{
			EnvDTE.Projects projects = (EnvDTE.Projects) dte.GetObject("VBProjects");
			foreach (EnvDTE.Project project in projects)
			{
				if (project.FullName.ToLower().StartsWith(datastoreLocation.ToLower()))
				{
					VSLangProj.VSProject vsProject =
						(VSLangProj.VSProject) project.Object;
					// Project references are indexed from 1, so the loop runs up to and including
					// Count.
					for (int index = 1;
						index <= vsProject.References.Count;
						++index)
					{
						VSLangProj.Reference reference =
							vsProject.References.Item(index);
						System.IO.FileInfo file =
							new System.IO.FileInfo(reference.Path);

						if (!file.Exists)
						{
							reference.Remove();
							// Removing an entry shifts later ones down by one, so stepping back
							// checks the same slot again. With references A, B (missing) and C,
							// removing B at 2 puts C at 2, which is checked next.
							--index;
						}
					}
					
					String[] References =
						Application.ScriptCompile.GetCustomizationAssemblies();

					for (int index = 0; index < References.Length; ++index)
					{
						// Find returns null when the project has no such reference. Only then is
						// the assembly added.
						VSLangProj.Reference reference = vsProject.References.Find(
							References[index]);

						if (reference == null)
						{
							reference = vsProject.References.Add(References[index]);
							reference.CopyLocal = false;
						}
					}

					References =
						Application.ScriptCompile.GetInstallDirAssemblies();

					for (int index = 0; index < References.Length; ++index)
					{
						VSLangProj.Reference reference = vsProject.References.Find(
							References[index]);

						if (reference == null)
						{
							reference = vsProject.References.Add(References[index]);
							reference.CopyLocal = false;
						}
					}
					break;
				}
			}
		}

		public void CloseDatastore(String datastoreLocation)
		{
			Application.FtClientManager.CloseClient(datastoreLocation);
		}

		public void LoadDatapool(String datapoolFile)
		{
			// Requires InitDatapoolAccess to have run. The column, row and cell calls that follow
			// act on the loaded datapool.
			this.datapoolAccess.LoadDatapool(datapoolFile);
		}

		public void UnloadDatapool(String datapoolFile)
		{
			this.datapoolAccess.UnloadDatapool(datapoolFile);
		}

		public void GetDatapoolParam(out int ColCount, out int RowCount)
		{
			datapoolAccess.GetDatapoolParam(out ColCount, out RowCount);
		}	

		public String GetColumnName(int ColumnInx)
		{
			return datapoolAccess.GetColumnName(ColumnInx);
		}

		public void SetColumnName(int ColumnInx, String sColumnName)
		{
			datapoolAccess.SetColumnName(ColumnInx, sColumnName);
		}

		public void SetSuggestedClassName(int ColumnInx, String sColumnName)
		{
			datapoolAccess.SetSuggestedClassName(ColumnInx, sColumnName);
		}

		public int GetVariableCount()
		{
			return datapoolAccess.GetVariableCount();
		}

		public int GetRecordCount()
		{
			return datapoolAccess.GetRecordCount();
		}
		
		public int GetCellCount(int RowInx)
		{
			return datapoolAccess.GetCellCount(RowInx);
		}

		public Object GetCellValue(int RowInx, int CellInx, int nTypeInx)
		{
			return datapoolAccess.GetCellValue(RowInx, CellInx, nTypeInx);
		}

		public void SetCellValue(int RowInx, int CellInx, int nTypeInx, Object cellValue)
		{
			datapoolAccess.SetCellValue(RowInx, CellInx, nTypeInx, cellValue);
		}

		public String GetColTypeName (int ColInx)
		{
			return datapoolAccess.GetColTypeName(ColInx);
		}


		public int GetColumnType(int ColInx)
		{
			return datapoolAccess.GetColumnType(ColInx);
		}

		public String GetSuggestedClassName(int ColInx)
		{
			return datapoolAccess.GetSuggestedClassName(ColInx);
		}


		public void SetColumnType(int ColInx, int colType)
		{
			datapoolAccess.SetColumnType(ColInx, colType);
		}

		public void MoveVariable(int VarInxSrc, int VarInxDest)
		{
			datapoolAccess.MoveVariable(VarInxSrc, VarInxDest);
		}

		public void RemoveVariable(int VarInx)
		{
			datapoolAccess.RemoveVariable(VarInx);
		}
		
		public void MoveRecord(int RecInxSrc, int RecInxDest)
		{
			datapoolAccess.MoveRecord(RecInxSrc, RecInxDest);
		}

		public void RemoveRecord(int RowInx)
		{
			datapoolAccess.RemoveRecord(RowInx);
		}

		public void SaveData()
		{
			datapoolAccess.SaveData();
		}

		public void SaveDataAs(String newDatapoolFile)
		{
			datapoolAccess.SaveDataAs(newDatapoolFile);
		}

		public int ObjectCellEditor(int RowInx, int CellInx)
		{
			return datapoolAccess.ObjectCellEditor(RowInx, CellInx);
		}

		/// <summary>
		/// GetNextEnumLiteral continues from the cell given here, so this call must come first.
		/// </summary>
		public int GetFirstEnumLiteral(int RowInx, int CellInx, out String sLiteral)
		{
			return datapoolAccess.GetFirstEnumLiteral(RowInx, CellInx, out sLiteral);
		}

		public String GetNextEnumLiteral()
		{
			return datapoolAccess.GetNextEnumLiteral();
		}

		public void GetFirstIteratorClassName(out String iterName, out String iterClass)
		{
			datapoolAccess.GetFirstIteratorClassName(out iterName, out iterClass);
		}

		public void GetNextIteratorClassName(out String iterName, out String iterClass)
		{
			datapoolAccess.GetNextIteratorClassName(out iterName, out iterClass);
		}

		public void InsertRowColumn(int nRowInx, String sValue)
		{
			datapoolAccess.InsertRowColumn(nRowInx, sValue);
		}

		public void InsertRow(int nRowInx)
		{
			datapoolAccess.InsertRow(nRowInx);
		}

		public int FtAdapterState(String dpName)
		{
			return datapoolAccess.FtAdapterState(dpName);
		}

		public void ReloadDatapool(String dpName)
		{
			datapoolAccess.ReloadDatapool(dpName);
		}

		public string FindLiteral(bool strings, bool numbers, bool booleans, bool searchup)
		{
			// Find, Replace and GetFindLine each obtain the substitution tool for the shared DTE
			// through SubstitutionTool.Get.
			return Dp.SubstitutionTool.Get(dte).Find(strings, numbers, booleans, searchup);
		}

		public void ReplaceLiteral(string datapoolFile, string text, string columnName,
			bool addToDatapool)
		{
			Dp.SubstitutionTool.Get(dte).Replace(datapoolFile, text, columnName, addToDatapool);
		}

		public void GetFindLine(out int nLine, out bool bLine)
		{
			Dp.SubstitutionTool.Get(dte).GetFindLine(out nLine, out bLine);
		}

		/// <summary>
		/// Dialogs get the plain font at the given size, and banners get the bold font one point
		/// larger. For example, 9 gives bold 10.
		/// </summary>
		public void SetDialogFont(String name, int size)
		{
			Value.FontInfo dialogFont = new Value.FontInfo(name,
				Sys.Graphical.FontStyles.PLAIN, size);
			
			rational_ide ide = rational_ide.GetIDE();
			
			ide.SetDialogFont(dialogFont);
			
			dialogFont = new Value.FontInfo(name,
				Sys.Graphical.FontStyles.BOLD, size + 1);
			
			ide.SetBannerFont(dialogFont);
		}

		/// <summary>
		/// Only the plain style at the given size is set, as in SetVPCFont and SetVPEFont.
		/// </summary>
		public void SetOMEFont(String name, int size)
		{
			Value.FontInfo omeFont = new Value.FontInfo(name,
				Sys.Graphical.FontStyles.PLAIN, size);

			rational_ide ide = rational_ide.GetIDE();

			ide.SetOMEFont(omeFont);
		}

		public void SetVPCFont(String name, int size)
		{
			Value.FontInfo vpcFont = new Value.FontInfo(name,
				 Sys.Graphical.FontStyles.PLAIN, size);

			rational_ide ide = rational_ide.GetIDE();

			ide.SetVPCFont(vpcFont);
		}

		public void SetVPEFont(String name, int size)
		{
			Value.FontInfo vpeFont = new Value.FontInfo(name,
				 Sys.Graphical.FontStyles.PLAIN, size);

			rational_ide ide = rational_ide.GetIDE();

			ide.SetVPEFont(vpeFont);
		}
	}
}
