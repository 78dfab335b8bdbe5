using System;
using System.IO;
using System.Windows.Forms;
using System.Collections;

using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
	public class ExportPage : WizardPage
	{
		/// <summary>
		/// These values are image indexes in the tree, and GetSelectedElementsToExport also uses
		/// them to tell node kinds apart.
		/// </summary>
		const int MAP = 0;
		const int SCRIPT = 1;
		const int FOLDER = 2;
		const int LIBRARY = 3;
		const int DATAPOOL = 4;
		const int LOG = 5;
		const int LOGS = 6;

		//
		//  Persistent values
		//
		private const string DESTINATION_NAME_ID = (@"Rational.Test.Ft.VisualStudio.DataTransfer.ExportPage.destination");

		private string datastore;
		private string logstore;
		private ExportPageControl pageControl;
		private DatastoreDefinition dd;

		private ArrayList datastoreList = new ArrayList ();
		private ArrayList fileNameList = new ArrayList ();

		public ExportPage (string datastore) 
		{
			// Trailing backslashes are removed so Substring(datastore.Length) later cuts exactly
			// at the separator.
			this.datastore = datastore.TrimEnd(new char [] {'\\'});
			this.logstore = this.datastore + "_logs";
			this.pageControl = new ExportPageControl (this);
			base.SetControl (pageControl);
			this.dd = DatastoreDefinition.Get (datastore);
		}

		public override void SetVisible (bool visible) 
		{
			if (visible) {
                pageControl.SuspendLayout();
				// Everything is rebuilt each time the page is shown, from a cleared tree.
				base.SetImage (8);
				base.SetTitle (Message.Fmt ("exportpage.title"));
				base.SetDescription (Message.Fmt ("exportpage.description"));
				pageControl.labelSelectFiles.Text = Message.Fmt ("exportpage.selection_label");
				pageControl.labelSpecifyFileForExport.Text = Message.Fmt ("exportpage.destination_label");
				pageControl.buttonBrowse.Text = Message.Fmt ("exportpage.browse");
				pageControl.fileDialogFilterName= Message.Fmt ("exportpage.filedialogfiltername");
                pageControl.treeViewFiles.Nodes.Clear();
                AddLogs();
                AddNodes(datastore, pageControl.treeViewFiles.Nodes);

				RestorePersistentValues ();
				pageControl.AddToList ();
                pageControl.ResumeLayout();
            }

		}

		/*
		 * Adds the logfiles as nodes to the treeView
		 */
		private void AddLogs ()
		{
			DirectoryInfo di = new DirectoryInfo (logstore);
			if (di.Exists) 
			{
                DirectoryInfo[] dis = di.GetDirectories();
				TreeNode logsNode = new TreeNode (Message.Fmt ("exportpage.logs"), LOGS, LOGS);
				pageControl.treeViewFiles.Nodes.Add (logsNode);

				foreach (DirectoryInfo d in dis) 
				{
					TreeNode logNode = new TreeNode (d.Name, LOG, LOG);
					logsNode.Nodes.Add (logNode);
					// Tag holds the full log directory, and its files are exported one by one.
					logNode.Tag = d.FullName;
				}
			}
		}

		/*
		 * Recursively adds datastore elements and subfolders to the treeView control.
		 * Special folders are not shown.
		 */
		private void AddNodes (string folder, TreeNodeCollection nodes) 
		{
            DirectoryInfo di = new DirectoryInfo(folder);
            DirectoryInfo[] dirs = di.GetDirectories();
            string relative;
			foreach(DirectoryInfo d in dirs)
			{
                // relative stores relative path to datastore.
                relative = d.FullName.Substring(datastore.Length).Trim(new char[] { '\\' });

                // Check if we're referencing one of the special folders (e.g. special_java)
                relative = FileManager.CheckForSpecialFolders(relative);

                // Next, add the folder to the node collection unless it is a special folder
                if (relative.Equals(""))
                {
                    TreeNode tn = new TreeNode(d.Name, FOLDER, FOLDER);
                    tn.Checked = true;
                    nodes.Add(tn);
                    AddNodes(d.FullName, tn.Nodes);
                }
			}
        	

			DirectoryInfo dir = new DirectoryInfo(folder);
			FileInfo[] fis = dir.GetFiles();

			foreach(FileInfo fi in fis) 
			{
				if (dd.IsScript(fi)) 
				{
					AddNode(fi, nodes, SCRIPT);
                    // Scripts are taken first and are never tested as another kind.
                    continue;
				}
				if(dd.IsMap(fi)) 
				{
					AddNode(fi, nodes, MAP);
				}
				else if(dd.IsLibrary(fi)) 
				{
					AddNode(fi, nodes, LIBRARY);
				}
				else if(dd.IsDatapool(fi)) 
				{
					AddNode(fi, nodes, DATAPOOL);
				}
			}
		}

		/*
		 * Creates one single node for a datastore element and adds it to the nodelist
		 */
		private void AddNode (FileInfo fileInfo, TreeNodeCollection nodes, int index) 
		{
			// The node shows the name without its extension; Tag keeps the full path.
			string name = fileInfo.Name.Substring (0 , fileInfo.Name.Length - fileInfo.Extension.Length);
			TreeNode tn = new TreeNode (name, index, index);
			tn.Checked = true;
			tn.Tag = fileInfo.FullName;
			nodes.Add (tn);
		}

		/*
		 * Handles help triggered by this wizardpage
		 */
		public override void PerformHelp() 
		{
			rational_ide.GetIDE().OpenHelp ("ExportPage.htm");
		}

		/*
		 * Returns a string with the name of the export file, suffixed with the export file suffix
		 */
		public string GetDestinationValue () 
		{
			// Adds the export suffix unless it is already there, ignoring case: "out" becomes
			// "out." plus the suffix, and empty text stays empty.
			string suffix = "."+FileManager.GetFileSuffix (FileManager.DATA_TRANSFER);
			string destinationValue = pageControl.GetDestinationText ().Trim ();
			if (destinationValue.Length > 0 && !destinationValue.ToLower ().EndsWith (suffix.ToLower ())) 
			{
				destinationValue = destinationValue + suffix;
			}
			// Side effect: gathers the checked files into the export lists each time it is called.
			GetSelectedElementsToExport ();
			return destinationValue;
		}

		/*
		 * Collects all checked elements inside the treeview that should be exported, in place of
		 * those collected before.
		 * Hides the directory structure and adds a "logs" folder.
		 */
		public void GetSelectedElementsToExport ()
		{
			object[] checkedNodes = pageControl.GetCheckedNodes ().ToArray ();
			fileNameList.Clear ();
			datastoreList.Clear ();
			foreach (object o in checkedNodes ) 
			{
				TreeNode node = (TreeNode)o;
				switch (node.ImageIndex) 
				{
					
					case (LOGS) :
						// The log root node adds nothing itself; its checked children are handled
						// one by one.
						continue;
					case (MAP) :
						// Strip off the ServerLocation from the fileName of the MAP
						string map = (string)node.Tag;
						map = map.Substring (datastore.Length).Trim (new char [] { '\\' });
						Add (datastore, map);
						break;
					case (LIBRARY) :
						// Strip off the ServerLocation from the fileName of the LIBRARY
						string library = (string)node.Tag;
						library = library.Substring (datastore.Length).Trim (new char [] { '\\' });
						Add (datastore, library);
						break;
					case (DATAPOOL) :
						// Strip off the ServerLocation from the fileName of the DATAPOOL
						string datapool = (string)node.Tag;
						datapool = datapool.Substring (datastore.Length).Trim (new char [] { '\\' });
						Add (datastore, datapool);
						break;
					case (SCRIPT) :
						// Strip off the ServerLocation from the fileName of the SCRIPT
						string scriptfile = (string)node.Tag;
						scriptfile = scriptfile.Substring (datastore.Length).Trim (new char [] { '\\' });
						Add (datastore, scriptfile);

						// Add the assets the script uses
						AddScriptAssets (scriptfile);
						break;
					case (LOG) :
						// Get the filepath of the selected log including timestamp
						string logpath = (string)node.Tag;
						DirectoryInfo di = new DirectoryInfo (logpath);
						FileInfo[] fis = di.GetFiles ();
						foreach (FileInfo fi in fis) 
						{
							// Strip off the logserver-location
							string logFile = (fi.FullName.Substring (logstore.Length)).Trim (new char [] { '\\' });
							Add (logstore, logFile);
						}
						break;
				}
				
			}
		}

		public string[] GetDatastores () 
		{
			object[] o = datastoreList.ToArray ();
			string[] s = new string [o.Length];
			for(int i=0; i < o.Length; i++) 
			{
				s[i] = (string)o[i];
			}
			return s;
		}

		public string[] GetFiles () 
		{
			object[] o = fileNameList.ToArray ();
			string[] s = new string [o.Length];
			for(int i=0; i < o.Length; i++) 
			{
				s[i] = (string)o[i];
			}
			return s;
		}

		/*
		 * Adds the datastore as well as the filename to their lists
		 */
		private void Add (string datastore, string filename) 
		{
			// A leading backslash in a filename makes navigation inside the
			// exported archive fail. Trim the filename now, prior to adding it
			// to the archive.
			filename = filename.TrimStart(new char[] {'\\', '/'}).Replace('/', '\\');
			// Paths are deduplicated on the file name alone; the first store recorded for a name
			// is kept, so both lists stay the same length and aligned by index.
			if(!fileNameList.Contains(filename)) 
			{
				fileNameList.Add (filename);
				datastoreList.Add (datastore);
			}
		}

		/*
		 * Interprets scriptfiles for their used elements and calls Add for every element
		 */
		private void AddScriptAssets (string scriptfile) 
		{
			// Turns "dir\\Name.vb" into "dir.Name" for loading; assumes a ".vb" suffix.
			string sf = scriptfile.Substring (0 , scriptfile.Length - ".vb".Length).Replace(@"\", ".");
			string name = sf.Trim (new char [] { '\\', '.'});
			ScriptDefinition scriptDef = ScriptDefinition.Load (datastore, name);
			string[] assets = scriptDef.GetScriptAssets (true);
			for(int i=0; i < assets.Length ; i++) 
			{
				Add (datastore, assets[i]);
			}

			// Private maps and datapools are left out of the added entries.
			if (scriptDef.IsPrivateMap() == false) { 
				Add (datastore, scriptDef.GetMapName() );
			}

			if (scriptDef.GetDatapoolName() != null && scriptDef.GetDatapoolName().Length > 0) {
				if (scriptDef.IsPrivateDatapool() == false) { 
					Add(datastore, scriptDef.GetDatapoolName());
				}
			}

		}

		public void SavePersistentValues () 
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore ();

			store.SetValue (DESTINATION_NAME_ID, this.GetDestinationValue ());
		}

		public void ValidatePage (string destinationText)
		{
			SetErrorMessage (null);
			ArrayList al = pageControl.GetCheckedNodes ();
			if (al == null) {
				SetPageComplete (false);
				return;
			}

			if (al.Count == 0) {
				SetPageComplete (false);
				return;
			}

			// Null or empty destination leaves the page incomplete and moves focus to the name
			// field.
			if (destinationText == null) {
				SetPageComplete (false);
				pageControl.exportNameField.Focus ();
				return;
			}

			if (destinationText == "") {
				SetPageComplete (false);
				pageControl.exportNameField.Focus ();
				return;
			}

			try {
				// Only absolute paths are accepted; IsPathRooted throws on invalid path
				// characters, which the catch reports as the same error.
				if (!Path.IsPathRooted (destinationText)) {
					SetPageComplete (false);
					this.SetErrorMessage (Message.Fmt ("exportpage.export_destination_invalid_path"));
					pageControl.exportNameField.Focus();
					return;
				}
			}
			catch {
				SetPageComplete (false);
				this.SetErrorMessage (Message.Fmt ("exportpage.export_destination_invalid_path"));
				pageControl.exportNameField.Focus();
				return;
			}

			if (!EnsureTargetFileIsValid (destinationText)) {
				SetPageComplete (false);
				this.SetErrorMessage (Message.Fmt ("exportpage.export_destination_cannot_write"));
				pageControl.exportNameField.Focus();
				return;
			}
			SetPageComplete (true);
			pageControl.exportNameField.Focus();
		}

		protected bool EnsureTargetFileIsValid (string targetFileName) 
		{
			// the given target file name must not be a directory
			if (Directory.Exists (targetFileName)) {
				return false;
			}
			// if the given target file already exists, it must be a file
			// that is writable
			if (File.Exists(targetFileName)) {
				try {
					// Opening for write checks the file can be overwritten without changing its
					// content.
					FileStream fs = new FileStream (targetFileName, FileMode.Open, FileAccess.Write);
					if (!fs.CanWrite) {
						fs.Close ();
						return false;
					}
					fs.Close ();
				}
				catch (Exception) {
					return false;
				}
			}
			return true;
		}

		protected void RestorePersistentValues () 
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore ();

			pageControl.exportNameField.Text = store.GetString (DESTINATION_NAME_ID);
		}
	}
}
