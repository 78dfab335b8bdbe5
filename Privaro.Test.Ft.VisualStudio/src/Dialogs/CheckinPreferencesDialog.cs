/*
 * A modal form carries one check box, which callers set before showing it and read afterwards
 * through SetKeepCheckedOut and GetKeepCheckedOut. Layout comes from the form's resources, and the
 * visible texts then come from Message.Fmt keys. OK and Cancel close the form, while the Help
 * button and F1 both open one fixed help topic through the IDE.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	/// <summary>
	/// Modal dialog for the keep-checked-out choice; OK and Cancel close it through their
	/// DialogResult values.
	/// </summary>
	internal class CheckinPreferencesDialog : System.Windows.Forms.Form
	{		
		/// <summary>
		/// The controls are created in InitializeComponent, so they are null until the constructor
		/// has called it.
		/// </summary>
		private System.Windows.Forms.CheckBox KeepCheckedOut;
		private System.Windows.Forms.Button CMOKButton1;
		private System.Windows.Forms.Button CMCancelButton1;
		private System.Windows.Forms.Button CMHelpButton1;

		/// <summary>
		/// Must run after InitializeComponent, because it writes to controls that method creates.
		/// </summary>
		private void InitControlText()
		{
			CMCancelButton1.Text = Message.Fmt("vs.checkinpreferencesdialog.cancel");
			CMHelpButton1.Text = Message.Fmt("vs.checkinpreferencesdialog.help");
			CMOKButton1.Text = Message.Fmt("vs.checkinpreferencesdialog.ok");
			this.Text = Message.Fmt("vs.checkinpreferencesdialog");
			KeepCheckedOut.Text = Message.Fmt("vs.checkinpreferencesdialog.keepcheckedout");
		}
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CheckinPreferencesDialog()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the message texts replace the resource texts.
			InitControlText();
		}
		
		/// <summary>
		/// Reads the live check box state, so it reflects whatever the user last clicked, whether
		/// the form closed with OK or Cancel.
		/// </summary>
		public bool GetKeepCheckedOut()
		{
			return KeepCheckedOut.Checked;
		}
		
		public void SetKeepCheckedOut(bool bKeepCheckedOut)
		{
			KeepCheckedOut.Checked =  bKeepCheckedOut;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The components container is disposed only on an explicit dispose, not during
			// finalization.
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(CheckinPreferencesDialog));
			this.KeepCheckedOut = new System.Windows.Forms.CheckBox();
			this.CMOKButton1 = new System.Windows.Forms.Button();
			this.CMCancelButton1 = new System.Windows.Forms.Button();
			this.CMHelpButton1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// KeepCheckedOut
			// 
			this.KeepCheckedOut.AccessibleDescription = resources.GetString("KeepCheckedOut.AccessibleDescription");
			this.KeepCheckedOut.AccessibleName = resources.GetString("KeepCheckedOut.AccessibleName");
			this.KeepCheckedOut.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("KeepCheckedOut.Anchor")));
			this.KeepCheckedOut.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("KeepCheckedOut.Appearance")));
			this.KeepCheckedOut.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("KeepCheckedOut.BackgroundImage")));
			this.KeepCheckedOut.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("KeepCheckedOut.CheckAlign")));
			this.KeepCheckedOut.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("KeepCheckedOut.Dock")));
			this.KeepCheckedOut.Enabled = ((bool)(resources.GetObject("KeepCheckedOut.Enabled")));
			this.KeepCheckedOut.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("KeepCheckedOut.FlatStyle")));
			this.KeepCheckedOut.Font = ((System.Drawing.Font)(resources.GetObject("KeepCheckedOut.Font")));
			this.KeepCheckedOut.Image = ((System.Drawing.Image)(resources.GetObject("KeepCheckedOut.Image")));
			this.KeepCheckedOut.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("KeepCheckedOut.ImageAlign")));
			this.KeepCheckedOut.ImageIndex = ((int)(resources.GetObject("KeepCheckedOut.ImageIndex")));
			this.KeepCheckedOut.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("KeepCheckedOut.ImeMode")));
			this.KeepCheckedOut.Location = ((System.Drawing.Point)(resources.GetObject("KeepCheckedOut.Location")));
			this.KeepCheckedOut.Name = "KeepCheckedOut";
			this.KeepCheckedOut.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("KeepCheckedOut.RightToLeft")));
			this.KeepCheckedOut.Size = ((System.Drawing.Size)(resources.GetObject("KeepCheckedOut.Size")));
			this.KeepCheckedOut.TabIndex = ((int)(resources.GetObject("KeepCheckedOut.TabIndex")));
			this.KeepCheckedOut.Text = resources.GetString("KeepCheckedOut.Text");
			this.KeepCheckedOut.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("KeepCheckedOut.TextAlign")));
			this.KeepCheckedOut.Visible = ((bool)(resources.GetObject("KeepCheckedOut.Visible")));
			// 
			// CMOKButton1
			// 
			this.CMOKButton1.AccessibleDescription = resources.GetString("CMOKButton1.AccessibleDescription");
			this.CMOKButton1.AccessibleName = resources.GetString("CMOKButton1.AccessibleName");
			this.CMOKButton1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("CMOKButton1.Anchor")));
			this.CMOKButton1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CMOKButton1.BackgroundImage")));
			this.CMOKButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.CMOKButton1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("CMOKButton1.Dock")));
			this.CMOKButton1.Enabled = ((bool)(resources.GetObject("CMOKButton1.Enabled")));
			this.CMOKButton1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("CMOKButton1.FlatStyle")));
			this.CMOKButton1.Font = ((System.Drawing.Font)(resources.GetObject("CMOKButton1.Font")));
			this.CMOKButton1.Image = ((System.Drawing.Image)(resources.GetObject("CMOKButton1.Image")));
			this.CMOKButton1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CMOKButton1.ImageAlign")));
			this.CMOKButton1.ImageIndex = ((int)(resources.GetObject("CMOKButton1.ImageIndex")));
			this.CMOKButton1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("CMOKButton1.ImeMode")));
			this.CMOKButton1.Location = ((System.Drawing.Point)(resources.GetObject("CMOKButton1.Location")));
			this.CMOKButton1.Name = "CMOKButton1";
			this.CMOKButton1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("CMOKButton1.RightToLeft")));
			this.CMOKButton1.Size = ((System.Drawing.Size)(resources.GetObject("CMOKButton1.Size")));
			this.CMOKButton1.TabIndex = ((int)(resources.GetObject("CMOKButton1.TabIndex")));
			this.CMOKButton1.Text = resources.GetString("CMOKButton1.Text");
			this.CMOKButton1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CMOKButton1.TextAlign")));
			this.CMOKButton1.Visible = ((bool)(resources.GetObject("CMOKButton1.Visible")));
			// 
			// CMCancelButton1
			// 
			this.CMCancelButton1.AccessibleDescription = resources.GetString("CMCancelButton1.AccessibleDescription");
			this.CMCancelButton1.AccessibleName = resources.GetString("CMCancelButton1.AccessibleName");
			this.CMCancelButton1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("CMCancelButton1.Anchor")));
			this.CMCancelButton1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CMCancelButton1.BackgroundImage")));
			this.CMCancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CMCancelButton1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("CMCancelButton1.Dock")));
			this.CMCancelButton1.Enabled = ((bool)(resources.GetObject("CMCancelButton1.Enabled")));
			this.CMCancelButton1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("CMCancelButton1.FlatStyle")));
			this.CMCancelButton1.Font = ((System.Drawing.Font)(resources.GetObject("CMCancelButton1.Font")));
			this.CMCancelButton1.Image = ((System.Drawing.Image)(resources.GetObject("CMCancelButton1.Image")));
			this.CMCancelButton1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CMCancelButton1.ImageAlign")));
			this.CMCancelButton1.ImageIndex = ((int)(resources.GetObject("CMCancelButton1.ImageIndex")));
			this.CMCancelButton1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("CMCancelButton1.ImeMode")));
			this.CMCancelButton1.Location = ((System.Drawing.Point)(resources.GetObject("CMCancelButton1.Location")));
			this.CMCancelButton1.Name = "CMCancelButton1";
			this.CMCancelButton1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("CMCancelButton1.RightToLeft")));
			this.CMCancelButton1.Size = ((System.Drawing.Size)(resources.GetObject("CMCancelButton1.Size")));
			this.CMCancelButton1.TabIndex = ((int)(resources.GetObject("CMCancelButton1.TabIndex")));
			this.CMCancelButton1.Text = resources.GetString("CMCancelButton1.Text");
			this.CMCancelButton1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CMCancelButton1.TextAlign")));
			this.CMCancelButton1.Visible = ((bool)(resources.GetObject("CMCancelButton1.Visible")));
			// 
			// CMHelpButton1
			// 
			this.CMHelpButton1.AccessibleDescription = resources.GetString("CMHelpButton1.AccessibleDescription");
			this.CMHelpButton1.AccessibleName = resources.GetString("CMHelpButton1.AccessibleName");
			this.CMHelpButton1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("CMHelpButton1.Anchor")));
			this.CMHelpButton1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("CMHelpButton1.BackgroundImage")));
			this.CMHelpButton1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("CMHelpButton1.Dock")));
			this.CMHelpButton1.Enabled = ((bool)(resources.GetObject("CMHelpButton1.Enabled")));
			this.CMHelpButton1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("CMHelpButton1.FlatStyle")));
			this.CMHelpButton1.Font = ((System.Drawing.Font)(resources.GetObject("CMHelpButton1.Font")));
			this.CMHelpButton1.Image = ((System.Drawing.Image)(resources.GetObject("CMHelpButton1.Image")));
			this.CMHelpButton1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CMHelpButton1.ImageAlign")));
			this.CMHelpButton1.ImageIndex = ((int)(resources.GetObject("CMHelpButton1.ImageIndex")));
			this.CMHelpButton1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("CMHelpButton1.ImeMode")));
			this.CMHelpButton1.Location = ((System.Drawing.Point)(resources.GetObject("CMHelpButton1.Location")));
			this.CMHelpButton1.Name = "CMHelpButton1";
			this.CMHelpButton1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("CMHelpButton1.RightToLeft")));
			this.CMHelpButton1.Size = ((System.Drawing.Size)(resources.GetObject("CMHelpButton1.Size")));
			this.CMHelpButton1.TabIndex = ((int)(resources.GetObject("CMHelpButton1.TabIndex")));
			this.CMHelpButton1.Text = resources.GetString("CMHelpButton1.Text");
			this.CMHelpButton1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("CMHelpButton1.TextAlign")));
			this.CMHelpButton1.Visible = ((bool)(resources.GetObject("CMHelpButton1.Visible")));
			this.CMHelpButton1.Click += new System.EventHandler(this.CMHelpButton1_Click);
			// 
			// CheckinPreferencesDialog
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.CancelButton = this.CMCancelButton1;
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.CMHelpButton1,
																		  this.CMCancelButton1,
																		  this.CMOKButton1,
																		  this.KeepCheckedOut});
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximizeBox = false;
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.MinimizeBox = false;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "CheckinPreferencesDialog";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.ShowInTaskbar = false;
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.KeyPreview = true;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.CheckinPreferencesDialog_KeyUp);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// KeyPreview is set in InitializeComponent, so the form sees F1 even when a child control
		/// has focus.
		/// </summary>
		private void CheckinPreferencesDialog_KeyUp(object sender, KeyEventArgs e)
		{
			// F1 opens the same help topic as PerformHelp.
			if (e.KeyCode == Keys.F1)
			{
				PerformHelp();
			}
		}
	
		private void CMHelpButton1_Click(object sender, System.EventArgs e)
		{
			PerformHelp();
		}

		/// <summary>
		/// Public, so callers can open the same topic without the dialog being shown.
		/// </summary>
		public void PerformHelp()
		{
			rational_ide.GetIDE().OpenHelp("Nt_CC_CheckinOpts.htm");
		}
	}
}
