using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// A wizard page that lets the user select the scripts to associate a datapool with.
	/// </summary>
    internal class DpAssociateScriptPage : WizardPage
    {
        private string datapoolFile;
        private DatastoreDefinition dd;

        /// <summary>
        /// These values double as image indexes into the control's image list and as node kinds;
        /// GetSelectedScriptsToAssoc tells scripts apart by ImageIndex alone.
        /// </summary>
        private const int PROJECT = 0;
		private const int FOLDER = 1;
		private const int SCRIPT = 2;
        private DpAssociateScriptPageControl pageControl = null;
        private const string DESTINATION_NAME_ID = "Rational.Test.Ft.VisualStudio.Dp.AssociateScriptPage.destination";
        private string datastore = null;
        private bool isVisible = false;

        private System.Collections.ArrayList datastoreList = new System.Collections.ArrayList();
        private System.Collections.ArrayList fileNameList = new System.Collections.ArrayList();

        /// <summary>
        /// Construct the page given the name of the datastore.
        /// </summary>
        /// <param name="datastore">A string containing the name of the datastore.</param>
        /// <param name="datapoolFile">A string containing the file name of the datapool file.</param>
        public DpAssociateScriptPage(string datastore, string datapoolFile)
        {
            pageControl = new DpAssociateScriptPageControl(this);
            this.SetControl(pageControl);
            // A trailing backslash is dropped so that every later Substring(datastore.Length)
            // leaves the separator at the front, which callers then trim.
            this.datastore = datastore.TrimEnd('\\');
            
            // The datapool path is made relative by cutting off the datastore and its separator, so
            // it must start with the datastore; a path outside it throws or gives a wrong name.
            this.datapoolFile = datapoolFile.Substring(this.datastore.Length + 1);
            dd = DatastoreDefinition.Get(datastore);
        }

        public override void SetVisible(bool visible)
        {
            this.isVisible = visible;
            // The tree is rebuilt each time the page is shown.
            if (visible == true) {
				// Suspend layout to avoid onslaught of layout as the
				// page is fully constructed.
				pageControl.SuspendLayout();
				
				SetImage(4);
				SetTitle(Message.Fmt("vs.dpassociatescriptpage.title"));
				SetDescription(Message.Fmt("vs.dpassociatescriptpage.desc"));
				pageControl.labelScripts.Text = Message.Fmt("vs.dpselectscripts.label");

                string rootName;
                // The root label is the last path segment, e.g. "C:\\proj\\Tests" shows "Tests";
                // with no backslash the whole name is used.
                int index = datastore.LastIndexOf('\\');
                if (index != -1) {
                    rootName = datastore.Substring(index + 1);
                } else {
                    rootName = datastore;
                }
                
                //create the root node for tree view
                TreeNode rootNode = new TreeNode(rootName, PROJECT, PROJECT);
                rootNode.Checked = false;
                pageControl.treeViewScripts.Nodes.Clear();
                pageControl.treeViewScripts.Nodes.Add(rootNode);

                //add first level child nodes
                AddNodes(datastore, rootNode.Nodes);
                // Rebuilding the checked list here also runs ValidatePage, so the page starts
                // incomplete until something is ticked.
                pageControl.AddToList();

				pageControl.ResumeLayout();
            }
        }

        /// <summary>
        /// adds all the child nodes in the tree view
        /// </summary>
        /// <param name="folder">name of the root folder (ie. datastore name)</param>
        /// <param name="nodes">node collection to add the child nodes to</param>
        private void AddNodes(string folder, TreeNodeCollection nodes)
        {
            DirectoryInfo rootDirectory = new DirectoryInfo(folder);
            DirectoryInfo[] directories = rootDirectory.GetDirectories();
            string folderName;
            foreach (DirectoryInfo child in directories) {
                // CheckForSpecialFolders returns an empty string for folders that may be shown;
                // any other result means the folder is skipped with its whole subtree.
                folderName = child.FullName.Substring(datastore.Length).Trim('\\');
                folderName = FileManager.CheckForSpecialFolders(folderName);
                if (folderName.Equals("")) {
                    TreeNode tn = new TreeNode(child.Name, FOLDER, FOLDER);
                    tn.Checked = false;
                    nodes.Add(tn);
                    AddNodes(child.FullName, tn.Nodes);
                }
            }

            FileInfo[] files = rootDirectory.GetFiles();
            foreach (FileInfo child in files) {
                if (dd.IsScript(child)) {
                    AddNode(child, nodes, SCRIPT);
                }
            }
            
        }

        private void AddNode(FileInfo fileInfo, TreeNodeCollection nodes, int index)
        {
            // The display name is the file name without its extension, e.g. "Login.cs" shows
            // "Login".
            string dispName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
            TreeNode treeNode = new TreeNode(dispName, index, index);
            treeNode.Checked = false;
            treeNode.Tag = fileInfo.FullName;
            nodes.Add(treeNode);
        }

        public override void PerformHelp()
        {
            rational_ide.GetIDE().OpenHelp("dpassociatescriptpage.htm");
        }

        public void GetSelectedScriptsToAssoc()
        {
            // Only checked nodes showing the script image are used; checked folders and the root
            // only serve to tick their children.
            object[] nodes = pageControl.GetCheckedNodes().ToArray();
            foreach (object o in nodes) {
                TreeNode node = (TreeNode)o;
                if (node.ImageIndex == SCRIPT) {
                    string fullscriptFilename = (string)node.Tag;
                    fullscriptFilename = fullscriptFilename.Substring(datastore.Length).Trim('\\');
                    Add(datastore, fullscriptFilename); // This will add the item to the list.
                }
            }
        }

        public string[] GetDatastores()
        {
            object[] objs = datastoreList.ToArray();
            string[] datastores = new string[objs.Length];
            for (int i = 0; i < objs.Length; i++) {
                datastores[i] = (string)objs[i];
            }
            return datastores;
        }

        public string[] GetScripts()
        {
            object[] objs = fileNameList.ToArray();
            string[] scripts = new string[objs.Length];
            for (int i = 0; i < objs.Length; i++) {
                scripts[i] = (string)objs[i];
            }
            return scripts;
        }
        
        /// <summary>
        /// Add a pair of the datastore and filename to the lists of each.
        /// </summary>
        /// <param name="datastore">A string containing the datastore.</param>
        /// <param name="filename">A string containing the filename without the datastore.</param>
        private void Add(string datastore, string filename)
        {
            // Duplicates are dropped by relative file name, which keeps the two lists the same
            // length and index-aligned.
            filename = filename.TrimStart('\\');
            if (!fileNameList.Contains(filename)) {
                fileNameList.Add(filename);
                datastoreList.Add(datastore);
            }
        }

        /// <summary>
        /// Validate that we have proper values.
        /// </summary>
        public void ValidatePage()
        {
            SetErrorMessage(null);
            ArrayList cnodes = pageControl.GetCheckedNodes();
            if (cnodes == null) {
				SetPageComplete(false);
				return;
			}
            if (cnodes.Count == 0) {
                SetPageComplete(false);
                return;
            }
            SetPageComplete(true);

            // Leave focus on the script tree.
            pageControl.treeViewScripts.Focus();
        }

        /// <summary>
        /// Handle associating the selected script(s) with the new datapool. Checkout
        /// the script(s) first.
        /// </summary>
        /// <returns>Returns true if it is successful.</returns>
        public bool Associate()
        {
            object[] scriptList = GetScripts();
            System.Collections.ArrayList wList = new System.Collections.ArrayList(scriptList.Length);
            System.Collections.ArrayList sList = new System.Collections.ArrayList(scriptList.Length);
            // The full path gives a stable form to compare against each script's current datapool
            // path.
            string newDpPath = new FileInfo(datastore + Path.DirectorySeparatorChar + datapoolFile).FullName;
            for (int i = 0; i < scriptList.Length; i++) {
                string fileName = datastore + Path.DirectorySeparatorChar + scriptList[i];
                // Each script is checked out first; scripts that stay checked in are skipped
                // silently and are not updated.
                CheckoutOnDemandAction coda = new CheckoutOnDemandAction(fileName);
                coda.run();
                if (coda.IsCheckedOut()) {
                    FileInfo scriptFile = new FileInfo(fileName);
                    if (dd.IsScript(scriptFile)) {
                        string scriptName = fileName.Substring(datastore.Length + 1);
                        scriptName = FileManager.StripFileSuffix(scriptName);
                        ScriptDefinition sd = ScriptDefinition.Load(datastore, scriptName);
                        string dpFile = sd.GetDatapoolName();
                        // A script already linked to a private datapool, or to a different shared
                        // one, is listed so the user can confirm replacing it.
                        if (dpFile != null && !dpFile.Equals("")) {
                            if (sd.IsPrivateDatapool()) {
                                dpFile = Message.Fmt("scriptdefinition.local_datapool");
                                string warn = scriptName + "--" + dpFile;
                                wList.Add(warn);
                            } else {
                                string dpPath = new FileInfo(datastore + Path.DirectorySeparatorChar + dpFile).FullName;
                                if (!dpPath.Equals(newDpPath)) {
                                    string warn = scriptName + "--" + dpFile;
                                    wList.Add(warn);
                                }
                            }
                        }
                        sList.Add(sd);
                    }
                }
            }

            // Nothing is written until the user agrees to all warnings; answering no leaves every
            // script untouched.
            if (wList.Count != 0) {
                string q = Message.Fmt("vs.assocwithscriptpage.warning");
                UIMessage dsMessage = new UIMessage();
                bool retVal = dsMessage.AskYesNoQuestion(q, wList.ToArray());
                if (!retVal) {
                    return false;
                }
            }

            for (int i = 0; i < sList.Count; i++) {
                ScriptDefinition sd = (ScriptDefinition)sList[i];
                sd.SetDatapoolName(datapoolFile);
                string scriptName = sd.GetScriptName();
                try {
                    // The first failed store stops the loop, so scripts earlier in the list stay
                    // updated and later ones do not.
                    ScriptDefinition.Store(sd, datastore, scriptName);
                } catch (RationalTestException e) {
                    UIMessage dsMessage = new UIMessage();
                    dsMessage.ShowThrowableAsError(e);
                    return false;
                }
            }
            return true;
        }
    }
}
