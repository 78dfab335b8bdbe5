/*
 * Windows Forms control holding the script name and location fields of the new-script page.
 * Browsing writes the chosen folder into the location field. Any text change in either field calls
 * the owning page's ValidatePage, so validation runs on every keystroke. SetParams supplies the
 * folder dialog's title and message; NewScriptPage calls it each time the page becomes visible.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Script 
{
	public class NewScriptPageControl : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Button buttonBrowse;
		public System.Windows.Forms.Label scriptNameLabel;
		public System.Windows.Forms.Label scriptLocationLabel;
		public System.Windows.Forms.TextBox scriptNameField;
		public System.Windows.Forms.TextBox scriptLocationField;
		private NewScriptPage page;
		private String selectedFolder;
		private String browseDialogTitle;
		private String browseDialogMessage;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public NewScriptPageControl(NewScriptPage page)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.page = page;
		}

		public void SetParams(String browseDialogTitle, String browseDialogMessage) 
		{
			this.browseDialogTitle = browseDialogTitle;
			this.browseDialogMessage = browseDialogMessage;
		}		

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.scriptLocationField = new System.Windows.Forms.TextBox();
			this.scriptNameField = new System.Windows.Forms.TextBox();
			this.scriptNameLabel = new System.Windows.Forms.Label();
			this.scriptLocationLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.buttonBrowse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.buttonBrowse.Location = new System.Drawing.Point(424, 46);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(88, 24);
			this.buttonBrowse.TabIndex = 6;
			this.buttonBrowse.Text = "buttonBrowse";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// scriptLocationField
			// 
			this.scriptLocationField.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.scriptLocationField.Location = new System.Drawing.Point(136, 48);
			this.scriptLocationField.Name = "scriptLocationField";
			this.scriptLocationField.Size = new System.Drawing.Size(264, 21);
			this.scriptLocationField.TabIndex = 5;
			this.scriptLocationField.Text = "";
			this.scriptLocationField.TextChanged += new System.EventHandler(this.scriptLocationField_TextChanged);
			// 
			// scriptNameField
			// 
			this.scriptNameField.Location = new System.Drawing.Point(136, 16);
			this.scriptNameField.Name = "scriptNameField";
			this.scriptNameField.Size = new System.Drawing.Size(264, 21);
			this.scriptNameField.TabIndex = 7;
			this.scriptNameField.Text = "";
			this.scriptNameField.TextChanged += new System.EventHandler(this.scriptNameField_TextChanged);
			// 
			// scriptNameLabel
			// 
			this.scriptNameLabel.AutoSize = true;
			this.scriptNameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.scriptNameLabel.Location = new System.Drawing.Point(8, 18);
			this.scriptNameLabel.Name = "scriptNameLabel";
			this.scriptNameLabel.Size = new System.Drawing.Size(87, 17);
			this.scriptNameLabel.TabIndex = 8;
			this.scriptNameLabel.Text = "scriptNameLabel";
			// 
			// scriptLocationLabel
			// 
			this.scriptLocationLabel.AutoSize = true;
			this.scriptLocationLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.scriptLocationLabel.Location = new System.Drawing.Point(8, 50);
			this.scriptLocationLabel.Name = "scriptLocationLabel";
			this.scriptLocationLabel.Size = new System.Drawing.Size(99, 17);
			this.scriptLocationLabel.TabIndex = 9;
			this.scriptLocationLabel.Text = "scriptLocationLabel";
			// 
			// NewScriptPageControl
			// 
			this.Controls.Add(this.scriptLocationLabel);
			this.Controls.Add(this.scriptNameLabel);
			this.Controls.Add(this.scriptNameField);
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.scriptLocationField);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this.Name = "NewScriptPageControl";
			this.Size = new System.Drawing.Size(520, 256);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			// A null result leaves the location field unchanged; otherwise setting Text raises
			// TextChanged and so validates the page.
			String folder = new FolderBrowser(this.Handle, selectedFolder, browseDialogTitle, browseDialogMessage).OpenDialog();
			if (folder != null) 
			{
				this.scriptLocationField.Text = folder;
			}
		}

		private void scriptNameField_TextChanged(object sender, System.EventArgs e)
		{
			page.ValidatePage();
			this.scriptNameField.Focus();
		}

		private void scriptLocationField_TextChanged(object sender, System.EventArgs e)
		{
			page.ValidatePage();
			this.scriptLocationField.Focus();
		}
		
		public String GetLocation() 
		{
			// Trailing backslashes are stripped so "C:\ds\" and "C:\ds" give the same location,
			// which ValidatePage joins with "\\" and the script name.
			return this.scriptLocationField.Text.TrimEnd(new Char[] {'\\'});
		}
		
		public String GetScriptName() 
		{
			// Returned exactly as typed; ValidatePage rejects any dot in it.
			return this.scriptNameField.Text;
		}
	}
}
