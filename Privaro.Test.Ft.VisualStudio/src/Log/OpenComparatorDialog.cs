/*
 * A modal form lists the actual verification-point files in one log folder, shows each by its VP
 * name, and opens the comparator for the one the user picks. The constructor stores the folder,
 * localizes the texts and fills the list, with the first entry preselected. The list and the text
 * box stay in step: clicking an item copies its name into the box, and typing an exact name
 * selects that item. Both paths enable or disable View and OK together. View and OK both call the
 * shared OpenComparator with the folder and the selected item's tagged file; OK also closes the
 * form through its DialogResult.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Vp.Impl;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Log
{
	/// <summary>
	/// Lets the user pick one of the verification points in a log folder to compare.
	/// </summary>
	public class OpenComparatorDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.ImageList imageListSmall;
		private System.Windows.Forms.Label labelVpName;
		private System.Windows.Forms.ListView listViewVPs;
		private System.Windows.Forms.TextBox textBoxVPName;
		private System.Windows.Forms.Button buttonViewResults;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelFailedVps;

		/// <summary>
		/// The folder that is searched for actual VPs, and also the log folder passed to the
		/// comparator.
		/// </summary>
		private string logFolder;

		public OpenComparatorDialog(string logFolder)
		{
			//
			// Required for Windows Form Designer support
			//
			this.logFolder = logFolder;
			// InitializeComponent never assigns Text, so the title set here stays.
			this.Text = Message.Fmt("vs.opencomparatordialog.open_comparator_title");
			InitializeComponent();
			this.labelFailedVps.Text = Message.Fmt("vs.opencomparatordialog.failedvps");
			this.labelVpName.Text = Message.Fmt("vs.opencomparatordialog.labelvpname");
			this.buttonViewResults.Text = Message.Fmt("vs.opencomparatordialog.viewresults");
			this.buttonOK.Text = Message.Fmt("vs.opencomparatordialog.ok");
			this.buttonCancel.Text = Message.Fmt("vs.opencomparatordialog.cancel");
			this.buttonHelp.Text = Message.Fmt("vs.opencomparatordialog.help");

			// This must run after InitializeComponent and after logFolder is set, because it uses
			// both.
			LoadListView();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The component container, which holds the image list, is disposed only on an explicit
			// Dispose.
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
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OpenComparatorDialog));
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOK = new System.Windows.Forms.Button();
			this.labelVpName = new System.Windows.Forms.Label();
			this.listViewVPs = new System.Windows.Forms.ListView();
			this.imageListSmall = new System.Windows.Forms.ImageList(components);
			this.textBoxVPName = new System.Windows.Forms.TextBox();
			this.buttonViewResults = new System.Windows.Forms.Button();
			this.labelFailedVps = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(312, 320);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(72, 24);
			this.buttonHelp.TabIndex = 11;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(232, 320);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 10;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(152, 320);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 9;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// labelVpName
			// 
			this.labelVpName.AutoSize = true;
			this.labelVpName.Location = new System.Drawing.Point(8, 264);
			this.labelVpName.Name = "labelVpName";
			this.labelVpName.Size = new System.Drawing.Size(0, 16);
			this.labelVpName.TabIndex = 6;
			// 
			// listViewVPs
			// 
			this.listViewVPs.FullRowSelect = true;
			this.listViewVPs.HideSelection = false;
			this.listViewVPs.Location = new System.Drawing.Point(8, 40);
			this.listViewVPs.MultiSelect = false;
			this.listViewVPs.Name = "listViewVPs";
			this.listViewVPs.Size = new System.Drawing.Size(376, 216);
			this.listViewVPs.SmallImageList = this.imageListSmall;
			this.listViewVPs.TabIndex = 5;
			this.listViewVPs.View = System.Windows.Forms.View.Details;
			this.listViewVPs.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewVPs_MouseUp);
			// 
			// imageListSmall
			// 
			this.imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
			this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// textBoxVPName
			// 
			this.textBoxVPName.Location = new System.Drawing.Point(8, 288);
			this.textBoxVPName.Name = "textBoxVPName";
			this.textBoxVPName.Size = new System.Drawing.Size(376, 20);
			this.textBoxVPName.TabIndex = 7;
			this.textBoxVPName.Text = "";
			this.textBoxVPName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxVPName_KeyUp);
			// 
			// buttonViewResults
			// 
			this.buttonViewResults.Location = new System.Drawing.Point(24, 320);
			this.buttonViewResults.Name = "buttonViewResults";
			this.buttonViewResults.Size = new System.Drawing.Size(120, 24);
			this.buttonViewResults.TabIndex = 8;
			this.buttonViewResults.Click += new System.EventHandler(this.buttonViewResults_Click);
			// 
			// labelFailedVps
			// 
			this.labelFailedVps.AutoSize = true;
			this.labelFailedVps.Location = new System.Drawing.Point(16, 8);
			this.labelFailedVps.Name = "labelFailedVps";
			this.labelFailedVps.Size = new System.Drawing.Size(0, 16);
			this.labelFailedVps.TabIndex = 12;
			// 
			// OpenComparatorDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(390, 350);
			this.ControlBox = false;
			this.Controls.Add(this.labelFailedVps);
			this.Controls.Add(this.buttonViewResults);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelVpName);
			this.Controls.Add(this.listViewVPs);
			this.Controls.Add(this.textBoxVPName);
			this.Controls.Add(this.buttonHelp);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "OpenComparatorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// This assumes the folder holds at least one actual VP. Items[0] throws on an empty list,
		/// and a null result fails the loop. Run only opens the dialog when there are two or more.
		/// </summary>
		private void LoadListView()
		{
			string [] actuals = VPManager.GetActualVPs(logFolder);
			// Details view shows only the items of its columns.
			this.listViewVPs.Columns.Add("", this.listViewVPs.ClientSize.Width, HorizontalAlignment.Left);
			this.listViewVPs.HeaderStyle = ColumnHeaderStyle.None;
			foreach(string actual in actuals)
			{
				string vp = VPManager.GetVPNameFromActual(actual);
				ListViewItem item = new ListViewItem(vp, 0);
				// Tag holds the actual file name for the comparator; Text shows only the VP name.
				item.Tag = actual;
				this.listViewVPs.Items.Add(item);
			}
			// Preselecting the first item lets OK work right away without a click.
			this.listViewVPs.Items[0].Selected = true;
			this.textBoxVPName.Text = this.listViewVPs.Items[0].Text;
		}

		//Opens the comparator for the selected vp; also used by buttonOK.
		private void buttonViewResults_Click(object sender, System.EventArgs e)
		{
			// With no selection, an error is shown and no comparator opens.
			if (this.listViewVPs.SelectedItems.Count > 0)
			{
				ListViewItem sel = listViewVPs.SelectedItems[0];
					OpenComparatorAction.OpenComparator(logFolder,(string)sel.Tag);
			}
			else
			{
				string msg = Message.Fmt("vs.opencomparatorpage.open_error");
				new UIMessage().ShowError(msg);
			}
		}

		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// OK reuses the View handler, so both buttons open the same selection.
			this.buttonViewResults_Click(sender, e);
		}

		/// <summary>
		/// Typing selects an item only on an exact, case-sensitive name match; otherwise View and
		/// OK are disabled.
		/// </summary>
		private void textBoxVPName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The selection is cleared first, so text that matches no item leaves nothing
			// selected.
			this.listViewVPs.SelectedItems.Clear();
			foreach (ListViewItem item in this.listViewVPs.Items)
			{
				// "vp1" does not match "VP1".
				if (this.textBoxVPName.Text == item.Text)
				{
					item.Selected = true;
					this.buttonViewResults.Enabled = true;
					this.buttonOK.Enabled = true;
					return;
				}
			}
			this.buttonViewResults.Enabled = false;
			this.buttonOK.Enabled = false;
		}

		/// <summary>
		/// Clicking on empty space clears the selection, so the text box and buttons are reset too.
		/// </summary>
		private void listViewVPs_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// On MouseUp the list has already updated its selection, so it is read here.
			if (listViewVPs.SelectedItems.Count > 0)
			{
				ListViewItem item = listViewVPs.SelectedItems[0];
				textBoxVPName.Text = item.Text;
				this.buttonViewResults.Enabled = true;
				this.buttonOK.Enabled = true;
			}
			else
			{
				this.textBoxVPName.Text = "";
				this.buttonViewResults.Enabled = false;
				this.buttonOK.Enabled = false;
			}

		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			rational_ide.GetIDE().OpenHelp("OpenComparatorPage.html");
		}

	}
}
