/*
 * Holds the state behind a view of one script's assets: its loaded ScriptDefinition, the datastore
 * it lives in, and the test objects, verification points and private datapool the user has
 * selected. Update loads the definition and Refresh repeats the last Update; most other members
 * return an empty value or do nothing while no definition is loaded. Verification points and test
 * objects are enumerated through shared cursors, so a GetFirst call must precede the GetNext
 * calls. Datapool members build paths under the datastore, ask the user through dialogs and write
 * changes back with ScriptDefinition.Store.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using EnvDTE;

using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Dp;
using Privaro.Test.Ft.VisualStudio.Script;
using Privaro.Test.Ft.VisualStudio.SuperScript;

using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Assets {
	class ScriptAssets {
		/// <summary>
		/// Filled through the Add methods and read by DeleteAssetAction; ClearSelectedAssets
		/// empties both lists.
		/// </summary>
		ArrayList selectedVPNames= new ArrayList();
		ArrayList selectedTestObjectNames= new ArrayList();
		/// <summary>
		/// Caption of the selected private datapool, or null when none is selected.
		/// </summary>
		string selectedPrivateDatapool= null;

		public ScriptAssets() {
		}

		// the scriptAssets does not depend on any IFtXXX interface or subclass
		// In theory, this is the foundation layer to create an IScirptAsset to replace this class.
		// If the above statement is right (it is very likely right), ScriptAsset can be moved
		// to Privaro.Test.Ft.Script.Impl namespace.
		string datastore= null;
		/// <summary>
		/// Last path computed by GetDatapool; DpStructureChanged also overwrites it with the
		/// resolved new datapool name.
		/// </summary>
		string datapoolName = null;
		string script= null;
		ScriptDefinition scriptDef = null;
		EnvDTE.DTE dte= null;
		DatastoreDefinition dd= null;
		/// <summary>
		/// Cursors for the GetFirst/GetNext pairs; null until the matching GetFirst runs with a
		/// script loaded.
		/// </summary>
		IEnumerator vpNames= null;
		IEnumerator toNames= null;

		public void Refresh()
		{
			// Reloads from disk using the DTE, datastore and script of the last Update call.
			Update(dte, datastore, script);
		}

		public void Update(DTE dte, String datastore, String script) {
			lock (this) {
				// A missing or empty datastore or script, or a definition that fails to load,
				// leaves scriptDef null, which disables most members.
				if (datastore == null || script == null || datastore == "" || script == "") {
					scriptDef= null;
				} else {
					try {
						scriptDef= ScriptDefinition.Load(datastore, script);
					} catch (Exception) {
						scriptDef= null;
					}
				}
				// The arguments are kept even when loading failed, so a later Refresh retries the
				// same script.
				this.datastore= datastore;
				this.script = script;
				this.dte= dte;
			}
		}

		public void ClearSelectedAssets() {
			selectedTestObjectNames.Clear();
			selectedVPNames.Clear();
			selectedPrivateDatapool= null;
		}

		public void AddSelectedTestObjectName(string name) {
			selectedTestObjectNames.Add(name);
		}

		public void AddSelectedVPName(string name) {
			selectedVPNames.Add(name);
		}

		public void AddPrivateDatapool() {
			if (scriptDef != null) {
				string datapoolName= this.scriptDef.GetDatapoolName();
				// Only a datapool whose name counts as private is selected; a shared datapool
				// leaves the previous selection as it was, while no loaded script clears it.
				if (IsPrivateDatapool(datapoolName)) {
					selectedPrivateDatapool= GetDatapoolCaption();
				}
			} else {
				selectedPrivateDatapool= null;
			}
		}

		/// <summary>
		/// Returns the live list, not a copy, so callers see later additions and clears.
		/// </summary>
		public System.Collections.ArrayList GetSelectedTestObjectNames() {
			return selectedTestObjectNames;
		}

		public System.Collections.ArrayList GetSelectedVPNames() {
			return selectedVPNames;
		}

		

		public string GetSelectedPrivateDatapool() {
			return selectedPrivateDatapool;
		}

		public void OpenMap() {
      		if (scriptDef != null) {
				// Passes no map id, unlike OpenTestObject, which passes the test object's map id
				// along with the same map file.
				string filename = datastore + System.IO.Path.DirectorySeparatorChar + scriptDef.GetMapName();
				new OpenAssetAction(datastore, filename, null,scriptDef.GetScriptName()).Run();
			}
		}

		public string GetDatapool() {
			if (scriptDef != null) {
				string dpName= scriptDef.GetDatapoolName();
				// A null name or the localized local-datapool caption leads to the script's
				// private datapool file under the SDS location, though a null name ends as null;
				// an empty name means no datapool and yields null; any other name is taken
				// relative to the datastore.
				if (dpName == null || dpName.Equals(Message.Fmt("vs.local_datapool"))) {
					string fullFileName = FileManager.GetBaseName(scriptDef.GetScriptName()) + "."
										+ FileManager.GetFileSuffix(ITypes.SDS) ;
					String myfilename = datastore
									  + Path.DirectorySeparatorChar
									  + FileManager.GetFileDataStoreLocation(ITypes.SDS)
									  + Path.DirectorySeparatorChar
									  + fullFileName ;
					datapoolName= dpName != null ? myfilename : null;
				} else
					datapoolName = !dpName.Equals("")
								 ? datastore + Path.DirectorySeparatorChar + dpName
								 : null;
			}
			// With no script loaded this returns whatever was last stored in the field.
			return datapoolName;
		}

		public void CreateLocalDatapool() {
			if (scriptDef != null) {
				string name= FileManager.GetFileDataStoreLocation(ITypes.SDS)
						   + Path.DirectorySeparatorChar
						   + FileManager.GetBaseName(scriptDef.GetScriptName())
						   + "." + FileManager.GetFileSuffix(ITypes.SDS);
				string filename= datastore + Path.DirectorySeparatorChar + name;
				FileInfo file= new FileInfo(filename);
				// An existing file is left untouched and the association unchanged; otherwise a
				// new datapool with one equivalence class is saved and its relative path stored in
				// the script definition.
				if (!file.Exists) {
					DatapoolFactory f= DatapoolFactory.Get();
					if (f != null) {
						IDatapool datapool = f.ConstructDatapool();
						datapool.AppendEquivalenceClass(datapool.ConstructEquivalenceClass());
						f.SaveAs(datapool, file);
						scriptDef.SetDatapoolName(name);
						ScriptDefinition.Store(scriptDef, scriptDef.GetScriptDefinitionFile());
					}
				}
			}
		}

		public void OpenTestObject(string testObjectName) {
			if (scriptDef != null) {
				string filename = datastore + System.IO.Path.DirectorySeparatorChar + scriptDef.GetMapName();
				string mapId = scriptDef.GetMapId(testObjectName);
				new OpenAssetAction(datastore, filename, mapId, scriptDef.GetScriptName()).Run();
			}
		}

		public void OpenVP(string vpName) {
			if (scriptDef != null) {
				// VP file names come from the definition as they are, without the datastore prefix
				// used for the map.
				string filename= scriptDef.GetVpFileName(vpName);
				new OpenAssetAction(datastore, filename, null, scriptDef.GetScriptName()).Run();
			}
		}

		public string GetScriptText(int labelWidth, String fontName, float size) {
			if (scriptDef == null)
				return "";
			string t= scriptDef.GetScriptName();

			try { 
				// Measures the name in the given font on a 1x1 bitmap; if it is wider than
				// labelWidth, only the part from the last period on is kept, so tests.Login
				// becomes ....Login (three dots plus the period). A name with no period past index
				// 0, or any drawing error, returns the full name.
				Font f= new Font(fontName,size);
				Bitmap bmap = new Bitmap(1, 1);
				Graphics g = Graphics.FromImage(bmap);
				SizeF sf = g.MeasureString(t, f);
				g.Dispose() ;
				f.Dispose() ;
				bmap.Dispose() ;

				int strWidth = Convert.ToInt32(sf.Width) ;
				if (strWidth > labelWidth) {
					int index = t.LastIndexOf("."); // MAY WORK ONLY FOR ENGLISH
					if (index > 0)
						return "..." + t.Substring(index) ;
				}
			} catch (Exception) {
			}
			return t;
		}

		public String GetDatapoolName() {
			if (scriptDef != null)
				return scriptDef.GetDatapoolName();
			return "";
		}

		public String GetFirstVPName() {
			if (scriptDef != null) {
				// Fetches a fresh enumerator and resets it, restarting the shared cursor that
				// GetNextVPName advances.
				vpNames = scriptDef.GetVpNames();
				vpNames.Reset();
				return GetNextVPName() ;
			}
			return null;
		}

		/// <summary>
		/// Returns null once the cursor is exhausted, or when GetFirstVPName has not run with a
		/// script loaded.
		/// </summary>
		public String GetNextVPName() {
			if (vpNames != null) {
				if (vpNames.MoveNext()) {
					return (String) vpNames.Current;
				} else {
					return null;
				}
			}
			return null;
		}


		public String GetFirstTestObjectName() {
			if (scriptDef != null) {
				// Same cursor scheme as the verification points, using its own toNames enumerator.
				toNames = scriptDef.GetTestObjectNames();
				toNames.Reset();
				return GetNextTestObjectName();
			}
			return null;
		}

		public String GetNextTestObjectName() {
			if (toNames != null) {
				if (toNames.MoveNext()) {
					return (String) toNames.Current;
				} else {
					return null;
				}
			}
			return null;
		}

		public string GetDatapoolCaption() {
			if (scriptDef != null) {
				// A private datapool is shown under the localized local-datapool caption instead
				// of its file name.
				if (scriptDef.IsPrivateDatapool()) {
					return Message.Fmt("vs.local_datapool");
				} else { 
					return scriptDef.GetDatapoolName();
				}
			} else {
				return "";
			}
		}

		public string GetMapCaption() {
			if (scriptDef != null) {
				if (scriptDef.IsPrivateMap()) { 
					return Message.Fmt("vs.local_map");
				}
				else {
					return scriptDef.GetMapName();
				}
			} else {
				return "";
			}
		}

		public bool IsScript()
		{
			return (scriptDef != null);
		}

		public string GetRole(string testObjectName) {
			if (scriptDef != null) {
				// Test objects removed from the map report the role deleted; others report their
				// role in lower case.
				if (scriptDef.IsDeletedFromMap(testObjectName)) {
					return "deleted";
				} else {
					return scriptDef.GetRole(testObjectName).ToLower();
				}
			} else {
				return "";
			}
		}

		public string GetScriptName()
		{
			if (scriptDef != null) {
				return scriptDef.GetScriptName();
			}
			return "";
		}

		public string GetScriptHelperCaption()
		{
			string scriptName= this.GetScriptName();
			// Keeps the text after the last period, or the whole name when there is none
			// (LastIndexOf gives -1), and appends the helper class suffix: app.Login gives Login
			// plus the suffix.
			int lastPeriod= scriptName.LastIndexOf('.');
			string className= scriptName.Substring(lastPeriod + 1);
			return className + FileManager.GetHelperClassNameSuffix();
		}

		public string GetSuperScriptCaption() {
			string scriptCaption= "";
			if (scriptDef != null) {
				scriptCaption= scriptDef.GetHelperSuperClass();
				if (scriptCaption == null || scriptCaption.Equals("")) {
					// An unset superclass is shown as the default base PrivaroTestScript; with no
					// script the caption stays empty.
					scriptCaption= "PrivaroTestScript";
				}
			}
			
			return scriptCaption;
		}

		public void OpenSuperScript() {
			if (scriptDef != null) {
				string scriptPath= scriptDef.GetHelperSuperClass();
				if (scriptPath != null && !scriptPath.Equals("")) {
					// Maps a dotted class name to a .vb file under the datastore, so lib.Base
					// becomes datastore\lib\Base.vb.
					scriptPath= scriptPath.Replace('.', '\\') ;
					scriptPath= this.datastore + "\\" + scriptPath + ".vb";

					Window objWindow = dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, scriptPath);
					objWindow.Visible = true;
				} else {
					// With no custom superclass, the Object Browser window is activated
					// instead of opening a file.
					dte.Windows.Item(EnvDTE.Constants.vsWindowKindObjectBrowser).Activate();
				}
			}
		}

		public bool HasSuperScript() {
			if (scriptDef != null) {
				string scriptPath= scriptDef.GetHelperSuperClass();
				return scriptPath != null && !scriptPath.Equals("");
			}
			return false;
		}

		public string AskSuperScriptName() {
			if (scriptDef != null) {
				string name= new SelectHelperSuperclassDialog().AskForBaseClassName(this.datastore, "vb", scriptDef.GetHelperSuperClass());
				// Choosing the default base or nothing clears the stored superclass; the
				// definition is saved in either case and the dialog's answer is returned as given.
				if (name.Equals("PrivaroTestScript") || name.Equals("")) {
					scriptDef.SetHelperSuperClass(null);
				} else {
					scriptDef.SetHelperSuperClass(name);
				}
				ScriptDefinition.Store(scriptDef, scriptDef.GetScriptDefinitionFile());
				return name;
			}
			return "";
		}

		public string SelectDatapoolName() {
			if (scriptDef != null) {
				string name = new SelectDatapoolDialog().AskForDatapoolName(this.datastore, scriptDef.GetDatapoolName());
				return name;
			}
			return "";
		}

		public void SetStoreDatapool(string datapoolName) {
			if (scriptDef != null) {
				// An empty name keeps the current association, yet the definition is still written
				// back.
				if (!datapoolName.Equals("")) {
					scriptDef.SetDatapoolName(datapoolName);
				} 
				ScriptDefinition.Store(scriptDef, scriptDef.GetScriptDefinitionFile());
			}
		}

		public string GetPrivateDatapoolName() {
			if (scriptDef != null) {
				// Relative path of the script's private datapool: the SDS data location, the
				// script's base name and the SDS suffix.
				return FileManager.GetFileDataStoreLocation(ITypes.SDS) + Path.DirectorySeparatorChar
					  + FileManager.GetBaseName(scriptDef.GetScriptName()) + "."
					  + FileManager.GetFileSuffix(ITypes.SDS);
			}
			return "";
		}

		public bool CheckDpStruct(String datastore, String oldDpName, String newDpName) {
			bool ok = true;
			// Answering No to the structure-change prompt returns false; an unchanged structure
			// returns true without asking.
			if (DpStructureChanged(datastore, oldDpName, newDpName)) {
				System.Windows.Forms.DialogResult ret = MessageBox.Show(Message.Fmt("vs.assocscriptfileaction.structurechanged"),
			 		Message.Fmt("vs.assocscriptfileaction.structurechanged.title"),
			 		MessageBoxButtons.YesNo,
			 		MessageBoxIcon.Question);
			 	if (ret == DialogResult.No) {
			 		ok = false;
			 	}					
			}
			return ok;
		}

		/// <summary>
		/// Reports whether switching from oldName to newName changes the datapool's shape. Private
		/// names are first resolved to actual files, and the resolved new name is saved in
		/// datapoolName. One file existing without the other counts as a change; neither existing
		/// counts as none.
		/// </summary>
		bool DpStructureChanged(String datastore, String oldName, string newName) {
			if (scriptDef == null) {
				return false;		
			}
			
			if (oldName == null || oldName.Equals("")) {
				return false;		
			}
			
			if (IsPrivateDatapool(oldName)) {
				oldName= scriptDef.GetDatapoolName();
			}
			
			if (IsPrivateDatapool(newName)) {
				newName = GetPrivateDatapoolName();
			}

			this.datapoolName = newName;

			FileInfo oldFile = new FileInfo(datastore + "\\" + oldName);
			FileInfo newFile = new FileInfo(datastore + "\\" + newName);

			if ((oldFile.Exists && !newFile.Exists) || (!oldFile.Exists && newFile.Exists)) {
				return true;
			}

			if (!oldFile.Exists && !newFile.Exists) {
				return false;
			}

			IDatapool oldDatapool = null;
			IDatapool newDatapool = null;

			DatapoolFactory dsFactory = DatapoolFactory.Get();
			if (dsFactory != null) {
				int oldNumVars = 0;
				int newNumVars = 0;
				int defEquivClass = -1;
				oldDatapool = dsFactory.Load(oldFile, true);
				// If loading the new datapool throws, the old one is unloaded before the exception
				// propagates.
				try {
					newDatapool = dsFactory.Load(newFile, true);
				} catch (Exception) {
					dsFactory.Unload(oldDatapool);
					throw;
				}

				if (oldDatapool != null && newDatapool != null) {
					defEquivClass = oldDatapool.GetDefaultEquivalenceClassIndex();
					// Variables are counted only when a default equivalence class exists, so a
					// datapool without one counts as having zero.
					if (defEquivClass > -1) {
						oldNumVars = oldDatapool.GetVariableCount();
					}
					defEquivClass = newDatapool.GetDefaultEquivalenceClassIndex();
					if (defEquivClass > -1) {
						newNumVars = newDatapool.GetVariableCount();
					}

					if (oldNumVars != newNumVars) {
						dsFactory.Unload(oldDatapool);
						dsFactory.Unload(newDatapool);
						return true;
					}

					string[] varNames= new string[oldNumVars];

					// Each old variable must exist by name in the new datapool, in any position;
					// suggested types are compared only when both sides report one. Each early
					// return unloads both datapools.
					for (int i = 0; i < varNames.Length; i++) {
						IDatapoolVariable getVar = (IDatapoolVariable)oldDatapool.GetVariable(i);
						varNames[i] = getVar.GetName();
						int newNamePos= newDatapool.GetVariableIndex(varNames[i]);

						if (newNamePos == -1) {
							dsFactory.Unload(oldDatapool);
							dsFactory.Unload(newDatapool);
							return true;
						} else {
							IDatapoolSuggestedType oldSType= null;
							IDatapoolSuggestedType newSType= null;
							getVar = (IDatapoolVariable)oldDatapool.GetVariable(i);
							if (getVar != null) {
								oldSType = getVar.GetSuggestedType();
							}

							getVar = (IDatapoolVariable)newDatapool.GetVariable(newNamePos);
							if (getVar != null) {
								newSType = getVar.GetSuggestedType();
							}

							if (oldSType != null && newSType != null) {
								if (oldSType.GetSuggestedType() != newSType.GetSuggestedType()) {
									dsFactory.Unload(oldDatapool);
									dsFactory.Unload(newDatapool);
									return true;
								}
							}
						}
					}
				}
			}

			// Reached when all checks pass or no factory is available; the datapools are unloaded
			// only when both were loaded.
			if (oldDatapool != null && newDatapool != null) {
				dsFactory.Unload(oldDatapool);
				dsFactory.Unload(newDatapool);
			}
			return false;
		}

		public void AskToDeletePrivateDatapool() {
			if (scriptDef != null) {
				string scriptName = GetScriptName();
				string filename = FileManager.GetFileDataStoreLocation(ITypes.SDS) + Path.DirectorySeparatorChar
					  + FileManager.GetBaseName(scriptName) + "."
					  + FileManager.GetFileSuffix(ITypes.SDS);

				FileInfo file= new FileInfo(datastore + "\\" + filename);

				// The user is asked only when the private datapool file exists; Yes removes it
				// through the script definition.
				if (file.Exists) {
			 		System.Windows.Forms.DialogResult ret = MessageBox.Show(Message.Fmt("vs.assocscriptfileaction.deleteprivate"),
				 		Message.Fmt("vs.assocscriptfileaction.deleteprivate.title"),
				 		MessageBoxButtons.YesNo,
				 		MessageBoxIcon.Question);
				 	if (ret == DialogResult.Yes) {
				 		scriptDef.RemovePrivateDatapool();
				 	}
				}
			}
		}

		public bool IsPrivateDatapool(String datapoolName) {
			if (datapoolName != null) {
				// Any name whose suffix differs from the shared datapool suffix, ignoring case,
				// counts as private; null counts as not private.
				return FileManager.GetFileSuffix(FileManager.SHARED_DATAPOOL).ToUpper()
					!= FileManager.GetFileSuffix(datapoolName).ToUpper();
			}
			return false;
		}

		public void RemoveDatapoolAssociation() {
			UIMessage monitor= new UIMessage();
			bool ok= monitor.AskYesNoQuestion(Message.Fmt("vs.removeassociation.confirm"));
			if (ok) {
				if (scriptDef.IsPrivateDatapool()) {
					this.AskToDeletePrivateDatapool();
				}
				// An empty name marks the script as having no datapool; a store failure is
				// shown.
				scriptDef.SetDatapoolName("");
				try {
					ScriptDefinition.Store(scriptDef, scriptDef.GetScriptDefinitionFile());
				} catch (Exception e) {
					monitor.ShowThrowableAsError(e);
				}
			}
		}

		public bool IsDatapool(string datapoolName) {
			// Without a datastore nothing is a datapool; otherwise the datastore definition
			// decides from the file and is cached in dd.
			if (datastore == "" || datastore == null) {
				return false;
			}
			FileInfo file = new FileInfo(datapoolName);
			dd = DatastoreDefinition.Get(datastore);
			return dd.IsDatapool(file);
		}

		public string GetDatastore() {
			return datastore;
		}
	}
}
