/*
 * Shows a label and a checkbox tree of scripts, and keeps a flat list of checked nodes for the
 * DpAssociateScriptPage that owns it. When the user checks a node, every descendant is set to the
 * same state. The checked list is then rebuilt from the whole tree and the page is asked to
 * revalidate, so GetCheckedNodes matches the tree after each user check or AddToList call.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Privaro.Test.Ft;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Control that shows the scripts of the datastore as a checkable tree.
	/// </summary>
    internal class DpAssociateScriptPageControl : UserControl
    {
        public Label labelScripts;

        private DpAssociateScriptPage page;
        /// <summary>
        /// Holds TreeNode objects in the order AddToList visits them: each node before its
        /// children, and siblings in tree order.
        /// </summary>
        private ArrayList list = new ArrayList();

        public TreeView treeViewScripts;
        public ImageList imageAssets;


        private System.ComponentModel.IContainer components;

        public DpAssociateScriptPageControl(DpAssociateScriptPage page)
        {
            InitializeComponent();
            this.page = page;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DpAssociateScriptPageControl));
            this.imageAssets = new System.Windows.Forms.ImageList(this.components);
            this.labelScripts = new System.Windows.Forms.Label();
            this.treeViewScripts = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // imageAssets
            // 
            this.imageAssets.ImageSize = new System.Drawing.Size(16, 16);
            this.imageAssets.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageAssets.ImageStream")));
            this.imageAssets.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelScripts
            // 
            this.labelScripts.Location = new System.Drawing.Point(16, 16);
            this.labelScripts.Name = "labelScripts";
            this.labelScripts.Size = new System.Drawing.Size(496, 16);
            this.labelScripts.TabIndex = 0;
            // 
            // treeViewScripts
            // 
            this.treeViewScripts.CheckBoxes = true;
            this.treeViewScripts.ImageList = this.imageAssets;
            this.treeViewScripts.Location = new System.Drawing.Point(16, 48);
            this.treeViewScripts.Name = "treeViewScripts";
            this.treeViewScripts.Size = new System.Drawing.Size(504, 224);
            this.treeViewScripts.TabIndex = 1;
            this.treeViewScripts.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewScripts_AfterCheck);
            // 
            // DpAssociateScriptPageControl
            // 
            this.Controls.Add(this.labelScripts);
            this.Controls.Add(this.treeViewScripts);
            this.Name = "DpAssociateScriptPageControl";
            this.Size = new System.Drawing.Size(536, 288);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// check all the child nodes
        /// </summary>
        /// <param name="treeNode">node for which we check all the children</param>
        /// <param name="nodeChecked">the checked state to apply to the children</param>
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            foreach (TreeNode node in treeNode.Nodes) {
                node.Checked = nodeChecked;
                if (node.Nodes.Count > 0) {
                    CheckAllChildNodes(node, nodeChecked);
                }
            }
        }
        private void treeViewScripts_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Setting Checked in code, as CheckAllChildNodes does, raises AfterCheck with action
            // Unknown, so skipping those events keeps each child from starting another cascade and
            // list rebuild.
            if (e.Action != TreeViewAction.Unknown) {
                if (e.Node.Nodes.Count > 0) {
                    //Calls the CheckAllChildNodes method, passing in the current Checked value
                    CheckAllChildNodes(e.Node, e.Node.Checked);
                }
				AddToList();
            }

        }

        /// <summary>
        /// The list is cleared first so that unchecked nodes drop out, and ValidatePage runs last
        /// so that it sees the new list.
        /// </summary>
        public void AddToList()
        {
            list.Clear();
            AddToList(treeViewScripts.Nodes);
			page.ValidatePage();
        }
        private void AddToList(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes) {
                if (node.Checked) {
                    list.Add(node);
                }
                AddToList(node.Nodes);
            }
        }
        public ArrayList GetCheckedNodes()
        {
            // Returns the live list, not a copy, so a later AddToList changes what a caller holds.
            return list;
        }
    }
}
