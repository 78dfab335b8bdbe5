/*
 * Lets the user pick a map for a datastore. AskForMapName fills a single-column list with a
 * local-map entry and the datastore's shared maps, then preselects the current map and shows the
 * form modally. On OK it returns the text box contents; otherwise it returns the map it was given.
 * The event handlers keep the list and text box in step. Clicking a row copies its text into the
 * box, and typing selects the row that matches exactly. Either way, OK is enabled only when the
 * text names a listed map.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Map
{
	/// <summary>
	/// Summary description for SelectMapDialog.
	/// </summary>
	internal class SelectMapDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewMaps;
		private System.Windows.Forms.TextBox textBoxMapName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelMapName;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.ImageList imageListSmall;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Localized label for the local-map row; AskForMapName also compares currentMap against it
		/// to decide whether that row starts selected.
		/// </summary>
		private string LOCAL_MAP = Privaro.Test.Ft.Util.Message.Fmt("vs.local_map");

		public SelectMapDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			this.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.selectmapdialog.selectalog");
			InitializeComponent();
			labelMapName.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.selectmapdialog.label");
			buttonOK.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.selectmapdialog.ok");
			buttonCancel.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.selectmapdialog.cancel");
			buttonHelp.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.selectmapdialog.help");
		}
		
		
		public string AskForMapName(string datastore, string currentMap)
		{
			// Trailing backslashes are removed before the lookup, so "C:\ds\\" and "C:\ds" resolve
			// the same datastore.
			datastore = datastore.TrimEnd('\\');

			DatastoreDefinition dds = Privaro.Test.Ft.Script.Impl.DatastoreDefinition.Get(datastore);
			
			// May be null, which is handled below by listing only the local entry.
			IEnumerator maps = dds.GetSharedMaps();
			
			listViewMaps.View  = View.Details;
			listViewMaps.LabelEdit  = false;
			listViewMaps.AllowColumnReorder  = false;
			listViewMaps.CheckBoxes  = false;
			listViewMaps.FullRowSelect  = true;
			listViewMaps.GridLines  = false;
			listViewMaps.Clear();
			// Details view shows only the items of its columns, and Clear drops the columns too.
			listViewMaps.Columns.Add("", listViewMaps.ClientSize.Width, HorizontalAlignment.Left);
			// The single column spans the client width and the header is hidden, so the list reads
			// as a plain list of names.
			listViewMaps.HeaderStyle = ColumnHeaderStyle.None;
			
			// add the local maps
			ListViewItem local = new ListViewItem(LOCAL_MAP, 0);
			// A null currentMap falls back to selecting the local entry.
			if((currentMap == null) || currentMap.Equals(LOCAL_MAP))
			{
				local.Selected = true;
			}
			// The local entry is always first, ahead of any shared maps.
			listViewMaps.Items.Add(local);			
			
			if(maps != null)
			{
				maps.Reset();
				while(maps.MoveNext())
				{
					// add the shared maps
					string map = (string)maps.Current;
					ListViewItem item = new ListViewItem(map, 0);
					listViewMaps.Items.Add(item);
					if(currentMap != null && currentMap.Equals(map))
					{
						item.Selected  = true;
					}
				}
			}
			// A null currentMap leaves the text box empty. The OK button's enabled state is not
			// reset here, so it is only updated once a key or mouse event fires.
			this.textBoxMapName.Text  = currentMap;

			// buttonOK carries DialogResult.OK and is the AcceptButton, so clicking it or pressing
			// Enter closes the form with OK.
			DialogResult result = this.ShowDialog();
			if(result == DialogResult.OK)
			{
				return this.textBoxMapName.Text;
			}
			// On Cancel the caller gets back its own currentMap, not the cleared text box.
			return currentMap;
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The image list was created with components, so disposing components also releases
			// it.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components  = new System.ComponentModel.Container ();
			System.Resources.ResourceManager resources  = new System.Resources.ResourceManager (typeof(SelectMapDialog));
			this.textBoxMapName  = new System.Windows.Forms.TextBox ();
			this.listViewMaps  = new System.Windows.Forms.ListView ();
			this.imageListSmall  = new System.Windows.Forms.ImageList (this.components);
			this.labelMapName  = new System.Windows.Forms.Label ();
			this.buttonOK  = new System.Windows.Forms.Button ();
			this.buttonCancel  = new System.Windows.Forms.Button ();
			this.buttonHelp  = new System.Windows.Forms.Button ();
			this.SuspendLayout ();
			
			// 
			// textBoxMapName 
			// 
			this.textBoxMapName.Location  = new System.Drawing.Point (8, 264);
			this.textBoxMapName.Name  = "textBoxMapName";
			this.textBoxMapName.Size  = new System.Drawing.Size (272, 20);
			this.textBoxMapName.TabIndex  = 0;
			this.textBoxMapName.Text  = "";
			this.textBoxMapName.KeyUp += new System.Windows.Forms.KeyEventHandler (this.textBoxMapName_KeyUp);
			// 
			// listViewMaps 
			// 
			this.listViewMaps.HideSelection = false;
			this.listViewMaps.Location  = new System.Drawing.Point (8, 16);
			this.listViewMaps.MultiSelect = false;
			this.listViewMaps.Name  = "listViewMaps";
			this.listViewMaps.Size  = new System.Drawing.Size (272, 216);
			this.listViewMaps.SmallImageList  = this.imageListSmall;
			this.listViewMaps.TabIndex  = 1;
			this.listViewMaps.View  = System.Windows.Forms.View.Details;
			this.listViewMaps.MouseUp += new System.Windows.Forms.MouseEventHandler (this.listViewMaps_MouseUp);
			// 
			// imageListSmall 
			// 
			this.imageListSmall.ImageSize  = new System.Drawing.Size (16, 16);
			this.imageListSmall.ImageStream  = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject ("imageListSmall.ImageStream")));
			this.imageListSmall.TransparentColor  = System.Drawing.Color.Transparent;
			// 
			// labelMapName 
			// 
			this.labelMapName.AutoSize  = true;
			this.labelMapName.Location  = new System.Drawing.Point (8, 240);
			this.labelMapName.Name  = "labelMapName";
			this.labelMapName.Size  = new System.Drawing.Size (0, 16);
			this.labelMapName.TabIndex  = 2;
			// 
			// buttonOK 
			// 
			this.buttonOK.DialogResult  = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location  = new System.Drawing.Point (48, 288);
			this.buttonOK.Name  = "buttonOK";
			this.buttonOK.Size  = new System.Drawing.Size (72, 24);
			this.buttonOK.TabIndex  = 3;
			// 
			// buttonCancel 
			// 
			this.buttonCancel.DialogResult  = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location  = new System.Drawing.Point (128, 288);
			this.buttonCancel.Name  = "buttonCancel";
			this.buttonCancel.Size  = new System.Drawing.Size (72, 24);
			this.buttonCancel.TabIndex  = 4;
			this.buttonCancel.Click += new System.EventHandler (this.buttonCancel_Click);
			// 
			// buttonHelp 
			// 
			this.buttonHelp.Location  = new System.Drawing.Point (208, 288);
			this.buttonHelp.Name  = "buttonHelp";
			this.buttonHelp.Size  = new System.Drawing.Size (72, 24);
			this.buttonHelp.TabIndex  = 5;
			this.buttonHelp.Click += new System.EventHandler (this.buttonHelp_Click);
			// 
			// SelectMapDialog 
			// 
			this.AcceptButton  = this.buttonOK;
			this.AutoScaleBaseSize  = new System.Drawing.Size (5, 13);
			this.CancelButton  = this.buttonCancel;
			this.ClientSize  = new System.Drawing.Size (292, 319);
			this.ControlBox  = false;
			this.Controls.Add (this.buttonHelp);
			this.Controls.Add (this.buttonCancel);
			this.Controls.Add (this.buttonOK);
			this.Controls.Add (this.labelMapName);
			this.Controls.Add (this.listViewMaps);
			this.Controls.Add (this.textBoxMapName);
			this.FormBorderStyle  = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox  = false;
			this.MinimizeBox  = false;
			this.Name  = "SelectMapDialog";
			this.ShowInTaskbar  = false;
			this.StartPosition  = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout (false);

		}
		#endregion

		/// <summary>
		/// Only clears the box; the DialogResult set on the button is what closes the form, and
		/// AskForMapName ignores the box on Cancel.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.textBoxMapName.Text = "";
		}

		private void textBoxMapName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The comparison is exact and case-sensitive. For example, "local" does not match a
			// row whose text differs in case, so OK is disabled.
			listViewMaps.SelectedItems.Clear();
			foreach(ListViewItem item in listViewMaps.Items)
			{
				if(textBoxMapName.Text == item.Text)
				{
					item.Selected = true;
					buttonOK.Enabled = true;
					return;
				}
			}
			buttonOK.Enabled = false;
		}

		private void listViewMaps_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A mouse-up that leaves nothing selected, such as a click on empty space, clears the
			// box and disables OK.
			ListView.SelectedListViewItemCollection items = listViewMaps.SelectedItems;
			if(items.Count > 0)
			{
				ListViewItem item = items[0];
				textBoxMapName.Text = item.Text;
				buttonOK.Enabled = true;
			}
			else
			{
				textBoxMapName.Text = "";
				buttonOK.Enabled = false;
			}
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			// Opens the named help page through the object returned by rational_ide.GetIDE.
			rational_ide.GetIDE().OpenHelp("SelectTestObjectMapHelp.htm");
		}
	}

}
