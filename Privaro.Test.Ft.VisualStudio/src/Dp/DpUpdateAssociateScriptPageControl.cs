/*
 * Shows a checkable tree of scripts and keeps a flat list of the checked nodes for its owning
 * page. When the user checks or unchecks a node, the check spreads to every descendant, the list
 * is rebuilt from the whole tree, and the page is asked to validate itself. The page reads the
 * current selection through GetCheckedNodes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class DpUpdateAssociateScriptPageControl : System.Windows.Forms.UserControl
	{
    #region controls
    public System.Windows.Forms.Label labelScripts;
    public System.Windows.Forms.TreeView treeViewScripts;
    private DpUpdateAssociateScriptPage page;
      public System.Windows.Forms.ImageList imageAssets;
      private System.ComponentModel.IContainer components;
      #endregion
      /// <summary>
      /// Holds the checked TreeNode objects in depth-first order, parents before children.
      /// AddToList rebuilds it from scratch each time, so it keeps no stale or duplicate entries.
      /// </summary>
      ArrayList list = new ArrayList();
		public DpUpdateAssociateScriptPageControl(DpUpdateAssociateScriptPage page)
		{
      InitializeComponent();
      this.page = page;    
		}
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DpUpdateAssociateScriptPageControl));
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
      // DpUpdateAssociateScriptPageControl
      // 
      this.Controls.Add(this.labelScripts);
      this.Controls.Add(this.treeViewScripts);
      this.Name = "DpUpdateAssociateScriptPageControl";
      this.Size = new System.Drawing.Size(536, 288);
      this.ResumeLayout(false);

    }

    private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked) 
    {
      foreach (TreeNode node in treeNode.Nodes) 
      {
        node.Checked = nodeChecked;
        if (node.Nodes.Count > 0) 
        {
          this.CheckAllChildNodes(node, nodeChecked);
        }
      }
    }

    private void treeViewScripts_AfterCheck(object sender, TreeViewEventArgs e)
    {
      // Setting Checked inside CheckAllChildNodes raises AfterCheck again with action Unknown.
      // Skipping those events stops each child from walking its subtree again and rebuilding the
      // list once per node.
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
      list.Clear();
      this.AddToList(this.treeViewScripts.Nodes);
      // Validation runs after the list is rebuilt, so the page sees the current selection.
      this.page.ValidatePage(); 
    }
    /// <summary>
    /// Descends into unchecked nodes too, because a child can be checked while its parent is not.
    /// </summary>
    private void AddToList(TreeNodeCollection nodes)
    {
      foreach (TreeNode node in nodes)
      {
        if (node.Checked == true)
         {
          list.Add(node);
         }
        this.AddToList(node.Nodes);
      }
    }

    /// <summary>
    /// Returns the live list, not a copy. It reflects the last AddToList call and is empty until
    /// one runs.
    /// </summary>
    public ArrayList GetCheckedNodes()
    {
      return list;
    }
  }
}
