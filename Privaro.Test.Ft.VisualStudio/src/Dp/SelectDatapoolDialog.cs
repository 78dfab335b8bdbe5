/*
 * Offers a choice of datapool for a script: the private datapool, shown under a localized label,
 * then every shared datapool found by walking the datastore's folder tree. AskForDatapoolName
 * fills the list, shows the form and returns the clicked or typed name on OK. The text box and the
 * list keep each other in step, and after the first key or click OK stays enabled only while the
 * text names a listed entry.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Lets the user pick a script's datapool: its private datapool or one of the datastore's
	/// shared datapools, named relative to the datastore.
	/// </summary>
	internal class SelectDatapoolDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView listViewDatapools;
		private System.Windows.Forms.TextBox textBoxDatapoolName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelDatapoolName;
		private System.Windows.Forms.Button buttonHelp;

		private string LOCAL_DATAPOOL = Message.Fmt("vs.local_datapool");

		public SelectDatapoolDialog()
		{
			this.Text = Message.Fmt("vs.selectdatapooldialog.title");
			InitializeComponent();
			labelDatapoolName.Text = Message.Fmt("vs.selectdatapooldialog.label");
			buttonOK.Text = Message.Fmt("vs.selectdatapooldialog.ok");
			buttonCancel.Text = Message.Fmt("vs.selectdatapooldialog.cancel");
			buttonHelp.Text = Message.Fmt("vs.selectdatapooldialog.help");
		}

		/// <summary>
		/// Shows the dialog modally and returns the chosen name on OK, or currentDatapool on any
		/// other result. A null currentDatapool preselects the private datapool.
		/// </summary>
		public string AskForDatapoolName(string datastore, string currentDatapool)
		{
			// The trailing backslash goes so that Substring(datastore.Length + 1) below skips
			// exactly one separator: with datastore C:\ds\, the file C:\ds\sub\P is listed as
			// sub\P.
			datastore = datastore.TrimEnd('\\');
			listViewDatapools.Items.Clear();
			ListViewItem local = new ListViewItem(LOCAL_DATAPOOL);
			local.Selected = currentDatapool == null || currentDatapool.Equals(LOCAL_DATAPOOL);
			listViewDatapools.Items.Add(local);
			AddDatapools(datastore, new DirectoryInfo(datastore), currentDatapool);
			// OK starts enabled, so pressing it at once returns this text; a null currentDatapool
			// leaves the box empty, and OK then returns an empty string.
			this.textBoxDatapoolName.Text = currentDatapool;

			if (this.ShowDialog() == DialogResult.OK)
			{
				return this.textBoxDatapoolName.Text;
			}
			return currentDatapool;
		}

		/// <summary>
		/// Lists the shared datapools in the folder and, but for the special folders, below it.
		/// </summary>
		private void AddDatapools(string datastore, DirectoryInfo folder, string currentDatapool)
		{
			foreach (FileInfo file in folder.GetFiles())
			{
				// Shared datapools are told by suffix alone, compared without regard to case with
				// the suffix of FileManager.SHARED_DATAPOOL.
				if (String.Compare(FileManager.GetFileSuffix(file.FullName), FileManager.GetFileSuffix(FileManager.SHARED_DATAPOOL), true) == 0)
				{
					ListViewItem item = new ListViewItem(file.FullName.Substring(datastore.Length + 1).Replace('/', '\\'));
					item.Selected = item.Text.Equals(currentDatapool);
					listViewDatapools.Items.Add(item);
				}
			}
			foreach (DirectoryInfo child in folder.GetDirectories())
			{
				// A subfolder is searched only when CheckForSpecialFolders gives an empty string
				// for its datastore-relative path.
				if (FileManager.CheckForSpecialFolders(child.FullName.Substring(datastore.Length).Trim('\\')).Equals(""))
					AddDatapools(datastore, child, currentDatapool);
			}
		}

		private void InitializeComponent()
		{
			this.textBoxDatapoolName = new System.Windows.Forms.TextBox();
			this.listViewDatapools = new System.Windows.Forms.ListView();
			this.labelDatapoolName = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.textBoxDatapoolName.Location = new System.Drawing.Point(8, 264);
			this.textBoxDatapoolName.Name = "textBoxDatapoolName";
			this.textBoxDatapoolName.Size = new System.Drawing.Size(272, 20);
			this.textBoxDatapoolName.TabIndex = 0;
			this.textBoxDatapoolName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxDatapoolName_KeyUp);
			this.listViewDatapools.HideSelection = false;
			this.listViewDatapools.Location = new System.Drawing.Point(8, 16);
			this.listViewDatapools.MultiSelect = false;
			this.listViewDatapools.Name = "listViewDatapools";
			this.listViewDatapools.Size = new System.Drawing.Size(272, 216);
			this.listViewDatapools.TabIndex = 1;
			this.listViewDatapools.View = System.Windows.Forms.View.List;
			this.listViewDatapools.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewDatapools_MouseUp);
			this.labelDatapoolName.AutoSize = true;
			this.labelDatapoolName.Location = new System.Drawing.Point(8, 240);
			this.labelDatapoolName.Name = "labelDatapoolName";
			this.labelDatapoolName.TabIndex = 2;
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(48, 288);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 3;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(128, 288);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonHelp.Location = new System.Drawing.Point(208, 288);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(72, 24);
			this.buttonHelp.TabIndex = 5;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 319);
			this.ControlBox = false;
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelDatapoolName);
			this.Controls.Add(this.listViewDatapools);
			this.Controls.Add(this.textBoxDatapoolName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectDatapoolDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// OK is enabled only while the typed text matches a listed name exactly.
		/// </summary>
		private void textBoxDatapoolName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Clearing first means that text matching no entry, compared exactly and with case,
			// leaves nothing selected and OK disabled.
			listViewDatapools.SelectedItems.Clear();
			foreach (ListViewItem item in listViewDatapools.Items)
			{
				if (textBoxDatapoolName.Text == item.Text)
				{
					item.Selected = true;
					buttonOK.Enabled = true;
					return;
				}
			}
			buttonOK.Enabled = false;
		}

		/// <summary>
		/// Clicking a datapool takes its name; clicking where none is selected clears it and
		/// disables OK.
		/// </summary>
		private void listViewDatapools_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// MultiSelect is off, so the first selected item is the only one.
			if (listViewDatapools.SelectedItems.Count > 0)
			{
				textBoxDatapoolName.Text = listViewDatapools.SelectedItems[0].Text;
				buttonOK.Enabled = true;
			}
			else
			{
				textBoxDatapoolName.Text = "";
				buttonOK.Enabled = false;
			}
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			rational_ide.GetIDE().OpenHelp("SelectDatapoolHelp.htm");
		}
	}
}
