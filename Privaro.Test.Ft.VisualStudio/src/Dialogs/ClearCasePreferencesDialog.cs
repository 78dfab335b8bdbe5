/*
 * Edits two ClearCase preferences: whether checkouts are reserved or unreserved, and whether
 * undoing a checkout keeps a .keep copy. A caller primes the controls with SetReserved and
 * SetCreateKeep, shows the form, and reads GetReserved and GetCreateKeep back. OK and Cancel end
 * the dialog with their own DialogResult, and Escape acts as Cancel. All labels come from the
 * message catalog once the designer code has built the controls.
 */
namespace Privaro.Test.Ft.VisualStudio.Dialogs
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	/// <summary>
	/// The ClearCase options: how files are checked out, and whether undoing a checkout keeps the
	/// checked-out file as .keep.
	/// </summary>
	internal class ClearCasePreferencesDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label CheckoutPreferencesLabelText;
		private System.Windows.Forms.RadioButton ReservedButton;
		private System.Windows.Forms.RadioButton UnreservedButton;
		private System.Windows.Forms.CheckBox CreateKeepCheckBox;
		private System.Windows.Forms.Button CMOKButton1;
		private System.Windows.Forms.Button CMHelpButton1;
		private System.Windows.Forms.Button CMCancelButton1;

		/// <summary>
		/// Return true if the user wants a reserved checkout
		/// </summary>
		public bool GetReserved()
		{
			// Only the reserved button is read; the designer checks Unreserved, so a dialog never
			// given SetReserved answers false.
			return ReservedButton.Checked;
		}

		public void SetReserved( bool bReserved )
		{
			// Both buttons are set so that exactly one is checked for either value, overriding the
			// designer's default of Unreserved.
			ReservedButton.Checked = bReserved;
			UnreservedButton.Checked = !bReserved;
		}

		/// <summary>
		/// Return true if undoing a checkout keeps the file as .keep
		/// </summary>
		public bool GetCreateKeep()
		{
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

		public ClearCasePreferencesDialog()
		{
			// InitializeComponent must run first, because InitControlText writes the Text of the
			// controls it creates and would meet null fields otherwise.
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
			CMCancelButton1.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.cancel");
			CMHelpButton1.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.help");
			CMOKButton1.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.ok");

			// Radio buttons and check box
			UnreservedButton.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.unreserved");
			ReservedButton.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.reserved");
			CreateKeepCheckBox.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.createkeep");

			// Form text
			this.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog");

			// Label text
			CheckoutPreferencesLabelText.Text = Privaro.Test.Ft.Util.Message.Fmt("vs.clearcasepreferencesdialog.label");
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CheckoutPreferencesLabelText = new System.Windows.Forms.Label();
			this.ReservedButton = new System.Windows.Forms.RadioButton();
			this.UnreservedButton = new System.Windows.Forms.RadioButton();
			this.CreateKeepCheckBox = new System.Windows.Forms.CheckBox();
			this.CMOKButton1 = new System.Windows.Forms.Button();
			this.CMHelpButton1 = new System.Windows.Forms.Button();
			this.CMCancelButton1 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// CheckoutPreferencesLabelText
			// 
			this.CheckoutPreferencesLabelText.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CheckoutPreferencesLabelText.Location = new System.Drawing.Point(2, 2);
			this.CheckoutPreferencesLabelText.Name = "CheckoutPreferencesLabelText";
			this.CheckoutPreferencesLabelText.Size = new System.Drawing.Size(320, 57);
			this.CheckoutPreferencesLabelText.TabIndex = 0;
			// 
			// ReservedButton
			// 
			this.ReservedButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.ReservedButton.Location = new System.Drawing.Point(13, 72);
			this.ReservedButton.Name = "ReservedButton";
			this.ReservedButton.Size = new System.Drawing.Size(299, 21);
			this.ReservedButton.TabIndex = 1;
			// 
			// UnreservedButton
			// 
			this.UnreservedButton.Checked = true;
			this.UnreservedButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.UnreservedButton.Location = new System.Drawing.Point(13, 104);
			this.UnreservedButton.Name = "UnreservedButton";
			this.UnreservedButton.Size = new System.Drawing.Size(299, 21);
			this.UnreservedButton.TabIndex = 2;
			this.UnreservedButton.TabStop = true;
			// 
			// CreateKeepCheckBox
			// 
			this.CreateKeepCheckBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CreateKeepCheckBox.Location = new System.Drawing.Point(13, 136);
			this.CreateKeepCheckBox.Name = "CreateKeepCheckBox";
			this.CreateKeepCheckBox.Size = new System.Drawing.Size(320, 21);
			this.CreateKeepCheckBox.TabIndex = 3;
			// 
			// CMOKButton1
			// 
			this.CMOKButton1.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.CMOKButton1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CMOKButton1.Location = new System.Drawing.Point(80, 168);
			this.CMOKButton1.Name = "CMOKButton1";
			this.CMOKButton1.Size = new System.Drawing.Size(80, 24);
			this.CMOKButton1.TabIndex = 4;
			// 
			// CMHelpButton1
			// 
			this.CMHelpButton1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CMHelpButton1.Location = new System.Drawing.Point(256, 168);
			this.CMHelpButton1.Name = "CMHelpButton1";
			this.CMHelpButton1.Size = new System.Drawing.Size(80, 24);
			this.CMHelpButton1.TabIndex = 6;
			this.CMHelpButton1.Click += new System.EventHandler(this.CMHelpButton1_Click);
			// 
			// CMCancelButton1
			// 
			this.CMCancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CMCancelButton1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(0)));
			this.CMCancelButton1.Location = new System.Drawing.Point(168, 168);
			this.CMCancelButton1.Name = "CMCancelButton1";
			this.CMCancelButton1.Size = new System.Drawing.Size(80, 24);
			this.CMCancelButton1.TabIndex = 5;
			// 
			// ClearCasePreferencesDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CMCancelButton1;
			this.ClientSize = new System.Drawing.Size(339, 198);
			this.Controls.Add(this.CMCancelButton1);
			this.Controls.Add(this.CMHelpButton1);
			this.Controls.Add(this.CMOKButton1);
			this.Controls.Add(this.CreateKeepCheckBox);
			this.Controls.Add(this.CheckoutPreferencesLabelText);
			this.Controls.Add(this.UnreservedButton);
			this.Controls.Add(this.ReservedButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ClearCasePreferencesDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.KeyPreview = true;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ClearCasePreferencesDialog_KeyUp);
			this.ResumeLayout(false);

		}
		#endregion

		private void CMHelpButton1_Click(object sender, System.EventArgs e)
		{
			PerformHelp();
		}

		private void ClearCasePreferencesDialog_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so F1 reaches this handler whichever control has focus.
			if ( e.KeyCode == System.Windows.Forms.Keys.F1 )
			{
				PerformHelp();
			}
		}

		public void PerformHelp()
		{
			// The Help button and F1 both end here and open the IDE's help at the ClearCase
			// options topic.
			rational_ide.GetIDE().OpenHelp( "NT_CC_Options.htm" );
		}
	}
}
