/*
 * A user control for the new map page. The empty map button keeps the list disabled, and the copy
 * button enables it. Selecting a script enables the reconnect box. The check box handlers copy
 * Checked into fields, which the page reads through the getters. The owning page sets the texts
 * and fills the list through the public fields. The handlers cast every item tag to
 * CopyTestObjectsAssetType.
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
	/// <summary>
	/// Lets the user choose between an empty map and a copy of chosen scripts and maps, and holds
	/// the reconnect and make-default options.
	/// </summary>
	internal class NewMapCopyTestObjectsPageControl : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.RadioButton radioCreateEmptyMap;
		public System.Windows.Forms.RadioButton radioCopyTestObjects;
		public System.Windows.Forms.CheckBox checkMapDefault;
		public System.Windows.Forms.CheckBox checkReconnect;
		public System.Windows.Forms.ListView listAssets;
		private System.Windows.Forms.ImageList imageAssets;
		private System.ComponentModel.IContainer components;

		private bool useNewMap;
		private bool setMapAsDefault;

		public NewMapCopyTestObjectsPageControl()
		{
			InitializeComponent();
			// The empty map button starts checked, so the list and the reconnect option start
			// disabled to match.
			listAssets.Enabled = false;
			checkReconnect.Enabled = false;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewMapCopyTestObjectsPageControl));
            this.radioCreateEmptyMap = new System.Windows.Forms.RadioButton();
            this.radioCopyTestObjects = new System.Windows.Forms.RadioButton();
            this.checkReconnect = new System.Windows.Forms.CheckBox();
            this.checkMapDefault = new System.Windows.Forms.CheckBox();
            this.listAssets = new System.Windows.Forms.ListView();
            this.imageAssets = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // radioCreateEmptyMap
            // 
            this.radioCreateEmptyMap.Checked = true;
            this.radioCreateEmptyMap.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioCreateEmptyMap.Location = new System.Drawing.Point(16, 8);
            this.radioCreateEmptyMap.Name = "radioCreateEmptyMap";
            this.radioCreateEmptyMap.Size = new System.Drawing.Size(512, 16);
            this.radioCreateEmptyMap.TabIndex = 0;
            this.radioCreateEmptyMap.TabStop = true;
            this.radioCreateEmptyMap.Text = "radioCreateEmptyMap";
            this.radioCreateEmptyMap.CheckedChanged += new System.EventHandler(this.radioCreateEmptyMap_CheckedChanged);
            // 
            // radioCopyTestObjects
            // 
            this.radioCopyTestObjects.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.radioCopyTestObjects.Location = new System.Drawing.Point(16, 24);
            this.radioCopyTestObjects.Name = "radioCopyTestObjects";
            this.radioCopyTestObjects.Size = new System.Drawing.Size(512, 16);
            this.radioCopyTestObjects.TabIndex = 1;
            this.radioCopyTestObjects.Text = "radioCopyTestObjects";
            this.radioCopyTestObjects.CheckedChanged += new System.EventHandler(this.radioCopyTestObjects_CheckedChanged);
            // 
            // checkReconnect
            // 
            this.checkReconnect.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkReconnect.Location = new System.Drawing.Point(16, 224);
            this.checkReconnect.Name = "checkReconnect";
            this.checkReconnect.Size = new System.Drawing.Size(512, 16);
            this.checkReconnect.TabIndex = 3;
            this.checkReconnect.Text = "checkReconnect";
            this.checkReconnect.CheckedChanged += new System.EventHandler(this.checkReconnect_CheckedChanged);
            // 
            // checkMapDefault
            // 
            this.checkMapDefault.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkMapDefault.Location = new System.Drawing.Point(16, 240);
            this.checkMapDefault.Name = "checkMapDefault";
            this.checkMapDefault.Size = new System.Drawing.Size(504, 16);
            this.checkMapDefault.TabIndex = 4;
            this.checkMapDefault.Text = "checkMapDefault";
            this.checkMapDefault.CheckedChanged += new System.EventHandler(this.checkMapDefault_CheckedChanged);
            // 
            // listAssets
            // 
            this.listAssets.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listAssets.HideSelection = false;
            this.listAssets.Location = new System.Drawing.Point(16, 40);
            this.listAssets.Name = "listAssets";
            this.listAssets.Size = new System.Drawing.Size(512, 184);
            this.listAssets.SmallImageList = this.imageAssets;
            this.listAssets.TabIndex = 5;
            this.listAssets.View = System.Windows.Forms.View.Details;
            // Details view shows only the items of its columns.
            this.listAssets.Columns.Add("", 508, System.Windows.Forms.HorizontalAlignment.Left);
            this.listAssets.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listAssets.SelectedIndexChanged += new System.EventHandler(this.listAssets_SelectedIndexChanged);
            // 
            // imageAssets
            // 
            this.imageAssets.ImageSize = new System.Drawing.Size(16, 16);
            this.imageAssets.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageAssets.ImageStream")));
            this.imageAssets.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // NewMapCopyTestObjectsPageControl
            // 
            this.Controls.Add(this.listAssets);
            this.Controls.Add(this.checkMapDefault);
            this.Controls.Add(this.checkReconnect);
            this.Controls.Add(this.radioCopyTestObjects);
            this.Controls.Add(this.radioCreateEmptyMap);
            this.Name = "NewMapCopyTestObjectsPageControl";
            this.Size = new System.Drawing.Size(536, 256);
            this.ResumeLayout(false);

		}
		#endregion

		private void radioCreateEmptyMap_CheckedChanged(object sender, System.EventArgs e)
		{
			// Clearing the selection leaves the page's GetFromFilesArray with no items, and then
			// the wizard creates an empty map.
			listAssets.Enabled = ! radioCreateEmptyMap.Checked;
			if (radioCreateEmptyMap.Checked)
				listAssets.SelectedItems.Clear();
		}

		private void checkReconnect_CheckedChanged(object sender, System.EventArgs e)
		{
			// These fields hold the choices so the page can read them. They follow Checked; the
			// reconnect choice counts only while the option is enabled.
			useNewMap = checkReconnect.Checked;
		}

		public bool GetUseNewMap()
		{
			// For example, if reconnect is checked and the selection is then changed to maps only,
			// this returns false.
			return useNewMap && checkReconnect.Enabled;
		}

		private void checkMapDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			setMapAsDefault = checkMapDefault.Checked;
		
		}

		public bool GetMakeMapAsDefault()
		{
			// There is no enabled check here, so this choice applies to an empty map as well.
			return setMapAsDefault;
		}

		/// <summary>
		/// Selecting the first item gives the copy a starting selection. Leaving this mode disables
		/// the reconnect option.
		/// </summary>
		private void radioCopyTestObjects_CheckedChanged(object sender, System.EventArgs e)
		{
			listAssets.Enabled = radioCopyTestObjects.Checked;
			if (listAssets.Enabled  && listAssets.Items.Count > 0)
			{
				listAssets.Items[0].Selected = true;
				// The page lists scripts before maps, so the option is enabled whenever the data
				// store has at least one script.
				checkReconnect.Enabled = (CopyTestObjectsAssetType) listAssets.Items[0].Tag == CopyTestObjectsAssetType.SCRIPT;
			}
			else
			{
				checkReconnect.Enabled = false;
			}
		}

		/// <summary>
		/// One selected script enables the reconnect option. Only maps, or no selection, disables
		/// it.
		/// </summary>
		private void listAssets_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			IEnumerator enumerator = listAssets.SelectedItems.GetEnumerator();
			enumerator.Reset();
			while (enumerator.MoveNext())
			{
				ListViewItem item = (ListViewItem) enumerator.Current;
				if ((CopyTestObjectsAssetType) item.Tag == CopyTestObjectsAssetType.SCRIPT)
				{
					// One script is enough, so the loop stops at the first script it finds.
					checkReconnect.Enabled = true;
					return;
				}
			}
			checkReconnect.Enabled = false;
		}

	}
}
