/*
 * Holds the asset list and the reconnect check box that the merge page fills and reads. The box is
 * enabled only while at least one selected item is tagged as a script. GetUseMap reports the
 * choice only while the box is enabled, so a choice made earlier does not count once every
 * selected script is deselected.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Map
{
	internal class MergeMapSelectPageControl : UserControl
	{
		private System.Windows.Forms.ImageList imageAssets;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Public so the page can set its text from the message catalog.
		/// </summary>
		public System.Windows.Forms.CheckBox checkReconnect;
		/// <summary>
		/// Public so the page can fill it and read its selection.
		/// </summary>
		public System.Windows.Forms.ListView listAssets;
		private bool useMap;

		public MergeMapSelectPageControl()
		{
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MergeMapSelectPageControl));
            this.imageAssets = new System.Windows.Forms.ImageList(this.components);
            this.listAssets = new System.Windows.Forms.ListView();
            this.checkReconnect = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // imageAssets
            // 
            this.imageAssets.ImageSize = new System.Drawing.Size(16, 16);
            this.imageAssets.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageAssets.ImageStream")));
            this.imageAssets.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // listAssets
            // 
            this.listAssets.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listAssets.Location = new System.Drawing.Point(0, 0);
            this.listAssets.Name = "listAssets";
            this.listAssets.Size = new System.Drawing.Size(528, 224);
            this.listAssets.SmallImageList = this.imageAssets;
            this.listAssets.TabIndex = 5;
            this.listAssets.View = System.Windows.Forms.View.Details;
            // Details view shows only the items of its columns.
            this.listAssets.Columns.Add("", 524, System.Windows.Forms.HorizontalAlignment.Left);
            this.listAssets.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listAssets.SelectedIndexChanged += new System.EventHandler(this.listAssets_SelectedIndexChanged);
            // 
            // checkReconnect
            // 
            this.checkReconnect.Enabled = false;
            this.checkReconnect.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkReconnect.Location = new System.Drawing.Point(12, 232);
            this.checkReconnect.Name = "checkReconnect";
            this.checkReconnect.Size = new System.Drawing.Size(512, 16);
            this.checkReconnect.TabIndex = 6;
            this.checkReconnect.Text = "checkReconnect";
            this.checkReconnect.CheckedChanged += new System.EventHandler(this.checkReconnect_CheckedChanged);
            // 
            // MergeMapSelectPageControl
            // 
            this.Controls.Add(this.checkReconnect);
            this.Controls.Add(this.listAssets);
            this.Name = "MergeMapSelectPageControl";
            this.Size = new System.Drawing.Size(536, 256);
            this.ResumeLayout(false);

		}
		#endregion

		private void checkReconnect_CheckedChanged(object sender, System.EventArgs e)
		{
			// The choice is kept in a field so the page can read it. It follows Checked, and counts
			// only while the option is enabled.
			useMap = checkReconnect.Checked;
		}

		public bool GetUseMap()
		{
			return useMap && checkReconnect.Enabled;
		}

		private void listAssets_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Enables the box at the first selected script found and stops looking. An empty
			// selection, or one with only maps, disables it. Checked is left alone, so the earlier
			// choice comes back when a script is selected again.
			IEnumerator enumerator = listAssets.SelectedItems.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				ListViewItem item = (ListViewItem) enumerator.Current;
				if ((CopyTestObjectsAssetType) item.Tag == CopyTestObjectsAssetType.SCRIPT)
				{
					checkReconnect.Enabled = true;
					return;
				}
			}
			checkReconnect.Enabled = false;
		}
	}
}
