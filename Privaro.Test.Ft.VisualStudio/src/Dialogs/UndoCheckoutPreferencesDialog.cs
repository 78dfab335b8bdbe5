/*
 * Edits one undo-checkout preference, whether the checked-out file is kept as .keep, in a form
 * laid out like the ClearCase options but without the checkout choice. The caller sets the check
 * box with SetCreateKeep, shows the form and reads GetCreateKeep back; OK and Cancel end it with
 * their DialogResult, and Escape acts as Cancel.
 */
namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// The undo-checkout option: whether the checked-out file is kept as .keep.
	/// </summary>
	internal class UndoCheckoutPreferencesDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox CreateKeepCheckBox;
		private System.Windows.Forms.Button CMOKButton1;
		private System.Windows.Forms.Button CMHelpButton1;
		private System.Windows.Forms.Button CMCancelButton1;

		/// <summary>
		/// Return true if the checked-out file is to be kept as .keep
		/// </summary>
		public bool GetCreateKeep()
		{
			// Unchecked unless SetCreateKeep or the user ticks it, since the designer leaves the
			// box at its default.
			return CreateKeepCheckBox.Checked;
		}

		public void SetCreateKeep( bool bCreateKeep )
		{
			CreateKeepCheckBox.Checked = bCreateKeep;
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UndoCheckoutPreferencesDialog()
		{
			// The controls must exist before InitControlText sets their text from the message
			// catalog.
			InitializeComponent();
			InitControlText();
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

		private void InitControlText() {
			// Text for buttons
			CMCancelButton1.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.undocheckoutpreferencesdialog.cancel");
			CMHelpButton1.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.undocheckoutpreferencesdialog.help");
			CMOKButton1.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.undocheckoutpreferencesdialog.ok");

			// Check box
			CreateKeepCheckBox.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.undocheckoutpreferencesdialog.createkeep");

			// Form text
			this.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.undocheckoutpreferencesdialog");
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CreateKeepCheckBox = new System.Windows.Forms.CheckBox();
			this.CMOKButton1 = new System.Windows.Forms.Button();
			this.CMHelpButton1 = new System.Windows.Forms.Button();
			this.CMCancelButton1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// CreateKeepCheckBox
			// 
			this.CreateKeepCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CreateKeepCheckBox.Location = new System.Drawing.Point(13, 16);
			this.CreateKeepCheckBox.Name = "CreateKeepCheckBox";
			this.CreateKeepCheckBox.Size = new System.Drawing.Size(320, 21);
			this.CreateKeepCheckBox.TabIndex = 0;
			// 
			// CMOKButton1
			// 
			this.CMOKButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.CMOKButton1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CMOKButton1.Location = new System.Drawing.Point(80, 56);
			this.CMOKButton1.Name = "CMOKButton1";
			this.CMOKButton1.Size = new System.Drawing.Size(80, 24);
			this.CMOKButton1.TabIndex = 1;
			// 
			// CMHelpButton1
			// 
			this.CMHelpButton1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CMHelpButton1.Location = new System.Drawing.Point(256, 56);
			this.CMHelpButton1.Name = "CMHelpButton1";
			this.CMHelpButton1.Size = new System.Drawing.Size(80, 24);
			this.CMHelpButton1.TabIndex = 3;
			this.CMHelpButton1.Click += new System.EventHandler(this.CMHelpButton1_Click);
			// 
			// CMCancelButton1
			// 
			this.CMCancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CMCancelButton1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CMCancelButton1.Location = new System.Drawing.Point(168, 56);
			this.CMCancelButton1.Name = "CMCancelButton1";
			this.CMCancelButton1.Size = new System.Drawing.Size(80, 24);
			this.CMCancelButton1.TabIndex = 2;
			// 
			// UndoCheckoutPreferencesDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CMCancelButton1;
			this.ClientSize = new System.Drawing.Size(339, 86);
			this.Controls.Add(this.CMCancelButton1);
			this.Controls.Add(this.CMHelpButton1);
			this.Controls.Add(this.CMOKButton1);
			this.Controls.Add(this.CreateKeepCheckBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UndoCheckoutPreferencesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.KeyPreview = true;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.UndoCheckoutPreferencesDialog_KeyUp);
			this.ResumeLayout(false);

		}
		#endregion

		private void CMHelpButton1_Click(object sender, System.EventArgs e)
		{
			PerformHelp();
		}

		private void UndoCheckoutPreferencesDialog_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview lets the form see F1 before the focused control does.
			if ( e.KeyCode == System.Windows.Forms.Keys.F1 )
			{
				PerformHelp();
			}
		}

		public void PerformHelp()
		{
			// Help and F1 both open the undo-checkout options topic.
			rational_ide.GetIDE().OpenHelp( "NT_CC_UncheckoutOpts.htm" );
		}
	}
}
