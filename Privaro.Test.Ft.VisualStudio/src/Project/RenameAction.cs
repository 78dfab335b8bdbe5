/*
 * Renames a script, a file or folder, or a project in a test datastore by building CM transactions
 * from an old and a new path. Run enables the StateCache for its duration and picks a branch by
 * type code. Scripts are renamed by their dotted datastore-relative name. Log folders are renamed
 * by absolute path, and other folders only when empty and given a valid name. Files are renamed by
 * short name; after that, datapool and map renames rewrite the script definitions that refer to
 * them, and a renamed default map stays the default. Projects rename the project file and its
 * companion .vbproj together. A ClearCaseException is shown and gives false; the monitor is closed
 * and the cache disabled whatever happens.
 */
namespace Privaro.Test.Ft.VisualStudio.Project
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Windows.Forms;
	using Privaro.Test.Ft.Cm;
	using Privaro.Test.Ft.Vp;
	using Privaro.Test.Ft.Vp.Impl;
	using Privaro.Test.Ft.Script.Impl;
	using Privaro.Test.Ft.Script;
	using Privaro.Test.Ft.Util;
    using Privaro.Test.Ft.VisualStudio.Cm;
    using Privaro.Test.Ft.VisualStudio.Dialogs;
    using IOSys = System.Environment;
    using Message = Privaro.Test.Ft.Util.Message;

    
	internal class RenameAction :  BaseAction
	{
		/// <summary>
		/// Kind codes for the type argument; a code with no case does nothing, and Run returns
		/// true.
		/// </summary>
		const int TYPE_SCRIPT = 1;
		const int TYPE_FILE_OR_FOLDER = 3;
		const int TYPE_PROJECT = 4;
		const int FILE_TYPE_MAP = FileManager.SHARED_MAP;
		const int FILE_TYPE_DATAPOOL = FileManager.SHARED_DATAPOOL;

		string oldFilePath;
		string newFilePath;
        int type;
        PathUtil m_util = new PathUtil();

		public RenameAction(string oldFilePath, string newFilePath,int type)
		{
			this.oldFilePath = oldFilePath;
			this.newFilePath = newFilePath;
            this.type = type;
		}

        /// <summary>
        /// True when "_logs" appears anywhere in the path, not only in its last part, so
        /// C:\ds\Script1_logs\sub also counts.
        /// </summary>
        protected bool IsLog(string sPath)
        {
            int i = sPath.LastIndexOf("_logs");
            if (i == -1)
                return false;
            return true;
        }

		public bool Run()
		{
            UIFeedback monitor = new UIFeedback();
            try
            {
                Automation auto = new Automation();
                // Switched on for this Run and switched off again in finally, whatever the
                // outcome.
                StateCache.GetInstance().Enable();
                switch (type)
                {
                    case TYPE_SCRIPT:
                        ScriptDefinition sd = m_util.GetScriptDefinitionFromScriptFileName(oldFilePath);
                        CMScriptTransaction source = new CMScriptTransaction(sd, monitor);
                        // The new script name is datastore
                        // relative, without extension and dot separated, so "a\b\Script1.vb"
                        // becomes "a.b.Script1".
                        string newName = m_util.StripExtension(m_util.GetDatastoreRelativeFileName(sd.GetDatastore(), newFilePath));
                        newName = m_util.ConvertSlashToDot(newName);
                        source.RenameTo(newName);
                        // The active document is closed once the script has been renamed.
                        auto.CloseActive(false);
                        break;
                    case TYPE_FILE_OR_FOLDER:
                        DiskObj dObjOld = new DiskObj(oldFilePath);
                        string sDataStore = m_util.GetDatastoreFromFileName(oldFilePath);	
                        if (dObjOld.IsDirectory())
                        {
                            // Log folders are renamed directly by absolute path, with no emptiness
                            // or name check.
                            if (IsLog(oldFilePath))
                            {
                                CMFileTransaction t = new CMFileTransaction(oldFilePath);
                                string sNewName = new DiskObj(newFilePath).GetPath();
                                t.RenameToAbsolute(sNewName);
                            }
                            else
                            {
                                DirectoryInfo oldDir = new DirectoryInfo(oldFilePath); 
                                // Any entry, file or subfolder, makes the folder count as
                                // non-empty; the user is told, nothing is renamed, and Run still
                                // returns true.
                                String[] children = Directory.GetFileSystemEntries(oldFilePath, "*.*");
                                if (children.Length > 0)
                                {
                                    string msg = Message.Fmt("vs.renameaction.renamedir");
                                    string caption = Message.Fmt("ide.tool_title");
                                    MessageBox.Show(msg, caption);
                                }
                                else
                                {
                                    ArrayList oldList = new ArrayList();
                                    oldList.Add(oldFilePath);
                                    string folderName = null;
                                    try
                                    {
                                        // The new name is checked as a test folder name for vb
                                        // scripts; any failure is rethrown as ClearCaseException,
                                        // so the catch below shows its message and Run returns
                                        // false.
                                        folderName = DatastoreDefinition.GetDatastoreRelativeName(new FileInfo(newFilePath));
                                        ScriptDefinition.VerifyTestFolderName(folderName, "vb");
                                    }
                                    catch (Exception e)
                                    {
                                        throw new ClearCaseException(e.Message);
                                    }

                                    // A one-item list transaction rooted at the datastore renames
                                    // the folder to the full new path.
                                    CMListTransaction t = new CMListTransaction(sDataStore,monitor);
                                    t.MakeListFromPaths(oldList.GetEnumerator());
                                    t.RenameTo(newFilePath); 
                                }
                            }        
                        }
                        else
                        {
                            string suffix = FileManager.GetFileSuffix(oldFilePath);
                            int nType = FileManager.GetFileType(suffix);
                            CMFileTransaction t = new CMFileTransaction(oldFilePath,monitor);
                            FileInfo fileNew = new FileInfo(newFilePath);
                            // Files are renamed by the new base name without extension: a new path
                            // ending in New.txt gives New.
                            string sNewName = m_util.StripExtension(fileNew.Name);
                            string sOldShortName = DatastoreDefinition.GetDatastoreRelativeName(new FileInfo(oldFilePath));
                            // Whether the renamed map is the datastore's default is decided before
                            // the rename, while the old short name still applies.
                            bool bDefaultMap = false;
                            if (nType == FILE_TYPE_MAP)
                            {
                                string sDefaultMap = Datastore.GetDefaultMapName(sDataStore);
                                if (sDefaultMap != null)                                
                                {
                                    // The stored default map name may start with a separator,
                                    // either one. It is put in stored form and stripped so the
                                    // name compares equal to the datastore-relative old name.
                                    sDefaultMap = sDefaultMap.Replace('/', '\\');
                                    if (sDefaultMap.StartsWith("\\"))
                                        sDefaultMap = sDefaultMap.Substring(1);
                                    // Example: a stored /maps/Shared.map becomes maps\Shared.map
                                    // and then matches an old short name of maps\Shared.map.
                                    if (sDefaultMap.Equals(sOldShortName))
                                        bDefaultMap = true;
                                }
                            }
                            t.RenameTo(sNewName);
                            // A map rename leaves the active document open; every other file type
                            // closes it.
                            if (nType != FILE_TYPE_MAP)
                                auto.CloseActive(false);
                            // Reference updates run after the rename, using oldFilePath to find
                            // the scripts that named the old file.
                            if (nType == FILE_TYPE_DATAPOOL)
                            {
                                UpdateDatapoolReferences(sDataStore);
                            }
                            else if (nType == FILE_TYPE_MAP)
                            {
                                UpdateMapReferences(sDataStore);
                            }
                            if (bDefaultMap)
                            {
                                string newShortName = DatastoreDefinition.GetDatastoreRelativeName(fileNew);
                                // The new default is stored with a leading backslash, the form
                                // that is stripped before the comparison above.
                                Datastore.SetDefaultMapName(sDataStore, "\\" + newShortName);
                            }
                        }
                        break;
                    case TYPE_PROJECT:
                        ArrayList oldNameList = new ArrayList();
				        ArrayList newNameList = new ArrayList();
                        // Example: old C:\ds\Tests.proj and new C:\ds\Suite.proj give the lists
                        // Tests.proj, "Tests - <tool title>.vbproj" and Suite.proj, "Suite - <tool
                        // title>.vbproj", passed in matching order and renamed within C:\ds.
                        string sDir = GetProjectDirectory(oldFilePath);
						oldNameList.Add(GetProjectName(oldFilePath));
                        newNameList.Add(GetProjectName(newFilePath));
                        oldNameList.Add(GetVBProjectName(oldFilePath));
                        newNameList.Add(GetVBProjectName(newFilePath));
                        CMListTransaction op = new CMListTransaction(sDir,monitor);
                        op.MakeListFromPaths(oldNameList.GetEnumerator());
				        op.RenameTo(newNameList.GetEnumerator());
                        break;
                }
            }
            catch (ClearCaseException e)
            {
                // Only ClearCaseException is caught here; any other exception leaves Run after
                // finally has run.
                string sMsg = e.Message;
                if (sMsg != null && sMsg.Length > 0)
                    MessageBox.Show(sMsg);
                return false;
            }
            finally
            {
                monitor.Done();
                StateCache.GetInstance().Disable();
            }
			return true;       
		}

        /// <summary>
        /// Fetches and then refreshes the datastore definition and asks it for the scripts that use
        /// the old map name. Each such script is checked out if needed, given the new map name and
        /// stored; the source control status is refreshed once at the end.
        /// </summary>
        protected void UpdateMapReferences(string sDatastore)
        {
            string sOldName = m_util.GetDatastoreRelativeFileName(sDatastore, oldFilePath);
            IEnumerator iter = null;
			DatastoreDefinition dsDef = DatastoreDefinition.Get(sDatastore);
			DatastoreDefinition.Refresh(sDatastore);

            iter = dsDef.GetObjectMapScripts(sOldName);
            PathUtil util = new PathUtil();
            string newName = this.newFilePath;
            // The new path is made datastore-relative only when it is longer than the datastore
            // path; a shorter value is used as it stands.
            if (sDatastore.Length < newName.Length)
            {
                newName = util.GetDatastoreRelativeFileName(sDatastore, newName);
            }
            iter.Reset();
            while (iter.MoveNext()) 
            {
                string inputScriptName = (string)iter.Current;
                ScriptDefinition scriptDef = ScriptDefinition.Load(sDatastore, inputScriptName);
                CMScriptTransaction update = new CMScriptTransaction(scriptDef);
                update.CheckoutIfNecessary("", true, false);
                scriptDef.SetMapName(newName);
                ScriptDefinition.Store(scriptDef,scriptDef.GetScriptDefinitionFile());
			}
        
            Automation auto = new Automation();
            auto.SourceCodeControlRefreshStatus();
        }

        /// <summary>
        /// Same steps as UpdateMapReferences, but for the scripts that use the old datapool, which
        /// are given the new datapool name.
        /// </summary>
        protected void UpdateDatapoolReferences(string sDatastore)
        {
            IEnumerator iter = null;
            string sOldName = m_util.GetDatastoreRelativeFileName(sDatastore, oldFilePath);
            DatastoreDefinition dsDef = DatastoreDefinition.Get(sDatastore);
			DatastoreDefinition.Refresh(sDatastore);

            iter = dsDef.GetDatapoolScripts(sOldName);
            PathUtil util = new PathUtil();
            string newName = this.newFilePath;
            if (sDatastore.Length < newName.Length)
            {
                newName = util.GetDatastoreRelativeFileName(sDatastore, newName);
            }

			iter.Reset();
            while (iter.MoveNext()) 
            {
                string inputScriptName = (string)iter.Current;
                ScriptDefinition scriptDef = ScriptDefinition.Load(sDatastore, inputScriptName);
                CMScriptTransaction update = new CMScriptTransaction(scriptDef);
                update.CheckoutIfNecessary("", true, false);
                scriptDef.SetDatapoolName(newName);
                ScriptDefinition.Store(scriptDef,scriptDef.GetScriptDefinitionFile());
            }

            Automation auto = new Automation();
            auto.SourceCodeControlRefreshStatus();
        }
        
        /// <summary>
        /// Returns the text after the last directory separator, e.g. Tests.proj for
        /// C:\ds\Tests.proj, or null when the path has no separator.
        /// </summary>
        private string GetProjectName(string sProjectLocation)
		{
			int nInd = sProjectLocation.LastIndexOf(Path.DirectorySeparatorChar) + 1;
			if (nInd > 0)
			{
				return sProjectLocation.Substring(nInd, (sProjectLocation.Length-nInd));
			}
			return null;
		}
        /// <summary>
        /// Returns the text before the last separator, e.g. C:\ds for C:\ds\Tests.proj, or null
        /// when the path has no separator.
        /// </summary>
        private string GetProjectDirectory(string sProjectLocation)
		{
			int nInd = sProjectLocation.LastIndexOf(Path.DirectorySeparatorChar) + 1;
			if (nInd > 0)
			{
				return sProjectLocation.Substring(0, nInd-1);
			}
			return null;
		}
        /// <summary>
        /// Builds the companion file name from the project name without its extension, the tool
        /// title and .vbproj: Tests.proj gives "Tests - &lt;title&gt;.vbproj".
        /// </summary>
        private string GetVBProjectName(string sProjectLocation)
		{
            string sName = m_util.StripExtension(GetProjectName(sProjectLocation));
            sName = sName + " - " + Message.Fmt("ide.tool_title") + ".vbproj";
			return sName;
		}
	}
}
