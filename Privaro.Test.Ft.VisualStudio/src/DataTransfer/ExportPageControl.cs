/*
 * Provides the export page's panel: a checkbox tree of files, a destination text box and a browse
 * button. Checking a node passes its state down to its descendants and rebuilds the list of
 * checked nodes, while typing or browsing updates the stored destination text. After each such
 * change the owning ExportPage is asked to revalidate, and it can read the current state through
 * GetCheckedNodes and GetDestinationText.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Ui.WizardDialog;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
    internal class ExportPageControl : System.Windows.Forms.UserControl
    {
        public System.Windows.Forms.ImageList imageAssets;
        public System.Windows.Forms.Label labelSpecifyFileForExport;
        public System.Windows.Forms.Label labelSelectFiles;
        public System.Windows.Forms.TreeView treeViewFiles;
        public System.Windows.Forms.Button buttonBrowse;
        public System.Windows.Forms.TextBox exportNameField;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the export path and is set only in exportNameField_TextChanged, so it stays null
        /// until the text box's text changes.
        /// </summary>
        private string destinationText;

        /// <summary>
        /// Checked tree nodes in pre-order, rebuilt from scratch by AddToList after each user check
        /// change.
        /// </summary>
        ArrayList list = new ArrayList();

        public string fileDialogFilterName;
        private ExportPage page;

        public ExportPageControl(ExportPage page)
        {
            // This call is required by the Windows.Forms Designer.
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExportPageControl));
            this.imageAssets = new System.Windows.Forms.ImageList(this.components);
            this.labelSelectFiles = new System.Windows.Forms.Label();
            this.treeViewFiles = new System.Windows.Forms.TreeView();
            this.labelSpecifyFileForExport = new System.Windows.Forms.Label();
            this.exportNameField = new System.Windows.Forms.TextBox();
            this.buttonBrowse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // imageAssets
            // 
            this.imageAssets.ImageSize = new Size(16, 16);
            this.imageAssets.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageAssets.ImageStream")));
            this.imageAssets.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelSelectFiles
            // 
            this.labelSelectFiles.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelSelectFiles.Location = new System.Drawing.Point(8, 8);
            this.labelSelectFiles.Name = "labelSelectFiles";
            this.labelSelectFiles.Size = new System.Drawing.Size(488, 16);
            this.labelSelectFiles.TabIndex = 0;
            this.labelSelectFiles.Text = "labelSelectFiles";
            // 
            // treeViewFiles
            // 
            this.treeViewFiles.CheckBoxes = true;
            this.treeViewFiles.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.treeViewFiles.ImageList = this.imageAssets;
            this.treeViewFiles.Location = new System.Drawing.Point(8, 32);
            this.treeViewFiles.Name = "treeViewFiles";
            this.treeViewFiles.Size = new System.Drawing.Size(520, 160);
            this.treeViewFiles.TabIndex = 1;
            this.treeViewFiles.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewFiles_AfterCheck);
            // 
            // labelSpecifyFileForExport
            // 
            this.labelSpecifyFileForExport.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.labelSpecifyFileForExport.Location = new System.Drawing.Point(8, 200);
            this.labelSpecifyFileForExport.Name = "labelSpecifyFileForExport";
            this.labelSpecifyFileForExport.Size = new System.Drawing.Size(512, 16);
            this.labelSpecifyFileForExport.TabIndex = 2;
            this.labelSpecifyFileForExport.Text = "labelSpecifyFileForExport";
            // 
            // exportNameField
            // 
            this.exportNameField.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.exportNameField.Location = new System.Drawing.Point(16, 224);
            this.exportNameField.Name = "exportNameField";
            this.exportNameField.Size = new System.Drawing.Size(392, 21);
            this.exportNameField.TabIndex = 3;
            this.exportNameField.Text = "";
            this.exportNameField.TextChanged += new System.EventHandler(this.exportNameField_TextChanged);
            // 
            // buttonBrowse
            // 
            this.buttonBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.buttonBrowse.Location = new System.Drawing.Point(432, 224);
            this.buttonBrowse.Name = "buttonBrowse";
            this.buttonBrowse.Size = new System.Drawing.Size(88, 24);
            this.buttonBrowse.TabIndex = 4;
            this.buttonBrowse.Text = "buttonBrowse";
            this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // ExportPageControl
            // 
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                            this.buttonBrowse,
                                                                            this.exportNameField,
                                                                            this.labelSpecifyFileForExport,
                                                                            this.treeViewFiles,
                                                                            this.labelSelectFiles});
            this.Name = "ExportPageControl";
            this.Size = new System.Drawing.Size(536, 256);
            this.ResumeLayout(false);
        }
        #endregion

        #region Event Handlers

        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog saveFileDialog;

            saveFileDialog = new SaveFileDialog();

            // With fileDialogFilterName set to "Data" the dialog shows "Data (*.rftvdtr)" and
            // lists only files with that extension.
            saveFileDialog.Filter = this.fileDialogFilterName + " (*.rftvdtr)|*.rftvdtr";
            saveFileDialog.FilterIndex = 1 ;
            saveFileDialog.RestoreDirectory = true ;
            if(saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Setting the text raises TextChanged when the value differs, which stores
                // destinationText and validates before the explicit call below.
                this.exportNameField.Text = saveFileDialog.FileName;
                page.ValidatePage(saveFileDialog.FileName);
            }
            saveFileDialog.Dispose();
        }

        public string GetDestinationText()
        {
            return destinationText;
        }

        private void CheckAllChildNodes(TreeNode treeNode, bool  nodeChecked)
        {
            foreach ( TreeNode node in treeNode.Nodes )
            {
                node.Checked = nodeChecked;

                if ( node.Nodes.Count > 0 )
                {
                    // If the current child_node has child_nodes of its own,recursively calls the method again
                    this.CheckAllChildNodes(node, nodeChecked);
                }
            }
        }

        //Properly checks child nodes when parent node is checked
        private void treeViewFiles_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Checks set from code, as in CheckAllChildNodes, arrive with Action Unknown; skipping
            // them stops each cascaded child from rerunning the cascade and rebuilding the list.
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node.Nodes.Count > 0)
                {
                    this.CheckAllChildNodes(e.Node, e.Node.Checked);
                }
                this.AddToList();
            }
        }

        public void AddToList()
        {
            // Clearing first stops unchecked nodes from lingering and checked nodes from being
            // added twice.
            list.Clear();
            AddToList(treeViewFiles.Nodes);
            page.ValidatePage(destinationText);
        }

        private void AddToList(TreeNodeCollection nodes)
        {
            foreach( TreeNode node in nodes)
            {
                if( node.Checked )
                {
                    list.Add(node);
                }
                // Recursing for every node, checked or not, also finds checked descendants under
                // unchecked parents.
                AddToList(node.Nodes);
            }
        }

        private void exportNameField_TextChanged(object sender, System.EventArgs e)
        {
            destinationText = exportNameField.Text;
            page.ValidatePage(destinationText);
        }

        public ArrayList GetCheckedNodes()
        {
            // Returns the field itself, so callers see later rebuilds.
            return list;
        }
        #endregion
    }
}
