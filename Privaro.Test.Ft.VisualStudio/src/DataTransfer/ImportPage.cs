/*
 * Provides the first import wizard page, where the user names the transfer file to import. The
 * control's text box and browse button store the name and call ValidatePage, which sets the page's
 * error message and completion state. SetVisible sets the page texts, restores the last saved path
 * from preferences on the first show, and validates. SavePersistentValues stores the current name
 * back. CanFlipToNextPage allows moving on only when the client reports matching files for that
 * name, which ImportOverwritePage then lists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System.IO;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
	/// <summary>
	/// Wizard Page
	/// </summary>
	public class ImportPage : WizardPage
	{

		/// <summary>
		/// Preference key under which the import path is saved and restored.
		/// </summary>
		const string DESTINATION_NAME_ID = "Rational.Test.Ft.VisualStudio.DataTransfer.ImportPage.destination";

		#region fields
		private string datastore;
		private ImportPageControl pageControl;
		/// <summary>
		/// Ensures the saved path is restored only once, so showing the page again keeps what the
		/// user typed.
		/// </summary>
		bool fFirstTimeVisible = true;
		#endregion

		public ImportPage (string datastore)
		{
			// Users are allowed to import data from anywhere
			// else when importing.
			this.datastore = datastore;
			pageControl = new ImportPageControl (this);
			SetControl (pageControl);
		}

		#region Interface Methods
		/// <summary>
		/// When this method is invoked, the page must make sure it is displaying it's data correctly.
		/// </summary>
		public override void SetVisible(bool visible) 
		{
			if (visible)
			{	
				// Initialize the image, title, and description
				SetImage(7);
				SetTitle (Message.Fmt("vs.importpage.title"));
				SetDescription (Message.Fmt("vs.importpage.description"));
				pageControl.labelSpecifyFileForImport.Text = Message.Fmt("vs.importpage.destination_label");
				pageControl.buttonBrowse.Text = Message.Fmt("vs.importpage.browse");
				pageControl.fileDialogFilterName = Message.Fmt("exportpage.filedialogfiltername");
				FtClientManager.GetClient(datastore, false);
				RestorePersistentValues();
			}
		}

		public string GetImportFileName()
		{
			return pageControl.GetImportFileName();
		}

		public override void PerformHelp()
		{
			rational_ide.GetIDE().OpenHelp("ImportProjectItemsPage.htm");
		}

		/// <summary>
		/// Save the field state on the page.
		/// </summary>
		public void SavePersistentValues()
		{
			PreferenceStore preferences = PreferenceStore.GetPreferenceStore();
			preferences.SetValue(DESTINATION_NAME_ID, GetImportFileName());
		}
			
		protected void RestorePersistentValues() 
		{
			if (fFirstTimeVisible == true)
			{
				PreferenceStore preferences = PreferenceStore.GetPreferenceStore();
				// Setting Text raises TextChanged when the value differs, which stores the name in
				// the control.
				pageControl.importNameField.Text = preferences.GetString(DESTINATION_NAME_ID);
				fFirstTimeVisible = false;
			}
			// Validates even when the restored text was unchanged and so raised no TextChanged.
			ValidatePage();
		}

		public bool ValidatePage()
		{
			return IsImportFileValid(pageControl.importNameField.Text.Trim());
		}


		protected bool IsImportFileValid(string importFile)
		{
			// Cleared first so an error from an earlier check does not remain; the page is
			// complete again only once the file has passed every check.
			SetErrorMessage(null);
			SetPageComplete(false);
			// An empty name leaves no error message but keeps the page incomplete.
			if (importFile.Equals("")) 
			{
				pageControl.importNameField.Focus();
				SetPageComplete (false);
				return false;
			}
			
			// Checked before File.Exists, which returns false for a directory and would otherwise
			// produce the "does not exist" message.
			if (Directory.Exists(importFile))
			{
				SetErrorMessage(Message.Fmt ("importpage.import_file_notbe_directory"));
				pageControl.importNameField.Focus();
				return false;
			}

			if (!File.Exists(importFile))
			{
				SetErrorMessage(Message.Fmt ("importpage.import_file_not_exist"));
				pageControl.importNameField.Focus();
				return false;
			}

			FileStream fileStream = null;
			try 
			{
				// The file is opened only to prove it can be read and is closed in finally; an
				// open failure such as denied access shows an error dialog and leaves the page
				// incomplete.
				fileStream = new FileStream(importFile, FileMode.Open, FileAccess.Read);
				if (!fileStream.CanRead) 
				{
					SetErrorMessage(Message.Fmt("importpage.import_file_cannot_read"));
					pageControl.importNameField.Focus();
					return false;
				}
			} 
			catch (Exception e)
			{
				new UIMessage(). ShowThrowableAsErrorDetail(Message.Fmt("importpage.import_file_open_failed"), e);
				return false;
			}
			finally
			{
				if (fileStream != null)
					fileStream.Close();
			}

			bool isValid = true;
			try
			{
				// Content check by the client; an exception shows the same error dialog and marks
				// the file invalid.
				if (!FtClientManager.GetClient(datastore, false).ValidateDataTransferFile(importFile))
				{
					SetErrorMessage(Message.Fmt("importpage.import_file_invalid"));
					pageControl.importNameField.Focus();
					isValid = false;
				}
			}
			catch (Exception e)
			{
				new UIMessage(). ShowThrowableAsErrorDetail(Message.Fmt("importpage.import_file_open_failed"), e);
				isValid = false;
			}
			SetPageComplete(isValid);
			return isValid;
		}

		/// <summary>
		/// Queries the client on every call; a null or empty match list blocks moving to the next
		/// page.
		/// </summary>
		public override bool CanFlipToNextPage()
		{
			string srcFile = GetImportFileName();
			rational_ft_client fClient = FtClientManager.GetClient(datastore, false);
			string[] xferFiles = fClient.GetMatchingDataTransferFiles(datastore, srcFile);
			if (xferFiles == null || xferFiles.Length == 0)
				return false;
			return true;
		}
		#endregion

	}

	/// <summary>
	/// Page User Control
	/// </summary>
	public class ImportPageControl : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Button buttonBrowse;
		public System.Windows.Forms.Label labelSpecifyFileForImport;
		public System.Windows.Forms.TextBox importNameField;
		public System.Windows.Forms.Label errorLabel;
		public string fileDialogFilterName;
		private string importFileName;
		private ImportPage page;
		
		public ImportPageControl(ImportPage page) 
		{
			InitializeComponent();
			this.page = page;
		}

		#region Component Designer generated code
		// Required method for Designer support - do not modify
		// the contents of this method with the code editor
		private void InitializeComponent()
		{
			this.labelSpecifyFileForImport = new System.Windows.Forms.Label();
			this.importNameField = new System.Windows.Forms.TextBox();
			this.buttonBrowse = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelSpecifyFileForImport
			// 
			this.labelSpecifyFileForImport.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelSpecifyFileForImport.Location = new System.Drawing.Point(8, 8);
			this.labelSpecifyFileForImport.Name = "labelSpecifyFileForImport";
			this.labelSpecifyFileForImport.Size = new System.Drawing.Size(512, 16);
			this.labelSpecifyFileForImport.TabIndex = 2;
			this.labelSpecifyFileForImport.Text = "labelSpecifyFileForImport";
			// 
			// importNameField
			// 
			this.importNameField.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.importNameField.Location = new System.Drawing.Point(8, 32);
			this.importNameField.Name = "importNameField";
			this.importNameField.Size = new System.Drawing.Size(392, 21);
			this.importNameField.TabIndex = 3;
			this.importNameField.Text = "";
			this.importNameField.TextChanged += new System.EventHandler(this.textBoxSpecifyFileForImport_TextChanged);
			// 
			// buttonBrowse
			// 
			this.buttonBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonBrowse.Location = new System.Drawing.Point(424,24);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new System.Drawing.Size(88, 32);
			this.buttonBrowse.TabIndex = 4;
			this.buttonBrowse.Text = "buttonBrowse";
			this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
			// 
			// ImportPageControl
			// 
			this.Controls.Add(this.buttonBrowse);
			this.Controls.Add(this.importNameField);
			this.Controls.Add(this.labelSpecifyFileForImport);
			this.Name = "ImportPageControl";
			this.Size = new System.Drawing.Size(536, 256);
			this.ResumeLayout(false);
		}
		#endregion

		#region Event Handling Methods

		private void textBoxSpecifyFileForImport_TextChanged(object sender, System.EventArgs e)
		{
			// The raw text is stored; GetImportFileName trims it on read.
			importFileName = importNameField.Text;
			page.ValidatePage();
		}

		private void buttonBrowse_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			// Shows only *.rftvdtr files, labelled with the name SetVisible assigned to
			// fileDialogFilterName.
			fileDialog.Filter = fileDialogFilterName + " (*.rftvdtr)|*.rftvdtr";
			fileDialog.FilterIndex = 1 ;
			fileDialog.RestoreDirectory = true ;
			if(fileDialog.ShowDialog() == DialogResult.OK )
			{
				// Setting Text also raises TextChanged when it differs, so validation can run
				// twice here.
				importNameField.Text = fileDialog.FileName;
				importFileName = importNameField.Text;
				page.ValidatePage();
			}
			fileDialog.Dispose();
		}
		#endregion

		#region Implements

		public string GetImportFileName()
		{
			// The field stays null until the first text change or browse, so an empty string is
			// returned until then.
			if (importFileName == null)
				importFileName = "";
			return importFileName.Trim();
		}

		#endregion	
	}
}
