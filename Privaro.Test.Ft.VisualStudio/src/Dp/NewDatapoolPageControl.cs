/*
 * Builds the input panel for the new-datapool page: a name combo box filled from the saved import
 * preferences, buttons to browse Test Manager or the file system, a CSV separator list and a
 * first-row-header checkbox. Each change to the name text runs ValidatePage. ValidatePage checks
 * that the file exists and has a supported suffix, sets the header checkbox, and reports an error
 * or completion to the owning page. Browse results are inserted at the top of the list and
 * selected, and the drop-down is widened to fit them. The wizard reads the getters when it
 * finishes, and GetImportFile also records the chosen file in the preferences.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;

using Privaro.Test.Ft.Datapool.Impl;
using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Dp 
{
	internal class NewDatapoolPageControl : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// The space and tab entries are localized display labels, which GetSeparator maps back to
		/// the actual characters.
		/// </summary>
		private string[] CSV_SEPARATORS = { ",", ";", ":", Message.Fmt("vs.csv.separator.space"), 
											  Message.Fmt("vs.csv.separator.tab"), "*" };
		private ImageList imageListSmall;
		private ImageList imageListLarge;

		private string importFile = null;
		private String browseFile = null;
		private String separator = null;

		private DPImportPreferences prefs = null;
		private String[] fileNames = null;
		private bool bPageComplete = false;
        private bool bKeyPress = false;
        private bool bTestManager = false;

		private TestManager tm;

		/// <summary>
		/// Holds the widest measured name plus two pixels, shared by the constructor and both
		/// browse handlers, so the drop-down width only ever grows.
		/// </summary>
		private int nWidth = 0;
		// This is the page that contains all the user controls, so we can notify it
		//  when certain events occur (example:  triggering validation events causing
		//  the Next button to be enabled or grayed).
		private NewDatapoolPage page = null; 
        private System.Drawing.Size preferredSize;
        public System.Windows.Forms.ComboBox comboBoxDatapoolName;
        public System.Windows.Forms.Label labelImportDatapool;
        public System.Windows.Forms.Button buttonBrowseTM;
        public System.Windows.Forms.Button buttonBrowseFS;
        public System.Windows.Forms.Label labelSeparator;
        public System.Windows.Forms.ComboBox comboBoxSeparators;
        public System.Windows.Forms.CheckBox checkBoxHeader;
        public System.Windows.Forms.Label labelExplain;
        public System.Windows.Forms.GroupBox groupBoxCSVformatoptions;

		public NewDatapoolPageControl(NewDatapoolPage page) 
		{
			InitializeComponent();
			this.page = page;
			prefs = DPImportPreferences.GetDPImportPreferences();
			fileNames = prefs.GetFileNameArray();

			// This section is for calculating and setting the DropDownWidth for the ComboBox
			if (fileNames != null)
			{
				// Example: names measuring 250 and 340 pixels leave nWidth at 342, which exceeds
				// the 296-pixel combo, so DropDownWidth becomes 342.
				Graphics graphics = comboBoxDatapoolName.CreateGraphics();			
				// We add an empty string to the ComboBox, since it is usually empty.		
				comboBoxDatapoolName.Items.Add("");
				for (int i = 0; i < fileNames.Length; i++)
				{
                    preferredSize = graphics.MeasureString(fileNames[i], comboBoxDatapoolName.Font).ToSize();
					comboBoxDatapoolName.Items.Add(fileNames[i]);
					if (preferredSize.Width + 2 > nWidth)
						nWidth = preferredSize.Width + 2;
				}
				//now everything fits
				if (nWidth > comboBoxDatapoolName.Width)
					comboBoxDatapoolName.DropDownWidth = nWidth;
				graphics.Dispose();
				if (fileNames.Length > 0)
					comboBoxDatapoolName.SelectedText = "";
			}

			tm = TestManager.GetInstance();
            // Browsing Test Manager is allowed only when an instance exists and is logged in.
            bTestManager = tm != null && tm.IsLoggedIn();
			if (!bTestManager)
				buttonBrowseTM.Enabled = false;
			
			// Same header rule as ValidatePage: a CSV file with a same-named .spc file beside it
			// disables the checkbox, and so does any non-CSV or empty name; for example,
			// C:\data\a.csv disables it when C:\data\a.spc exists.
			importFile = comboBoxDatapoolName.Text;

			if (importFile.Length!=0)
			{
				if (FileManager.GetFileSuffix(importFile).ToLower().Equals("csv"))
				{
					String directory = FileManager.GetDirectory(importFile);
					String prefix = FileManager.StripDirectory(importFile);
					prefix = FileManager.StripFileSuffix(prefix);
					String csvSmartDataFile = directory+Path.DirectorySeparatorChar+prefix+".spc";
					FileInfo fi = new FileInfo(csvSmartDataFile);
					if (fi.Exists)
						checkBoxHeader.Enabled = false;
					else
						checkBoxHeader.Enabled = true;
				}
				else
					checkBoxHeader.Enabled = false;
			}
			else
				checkBoxHeader.Enabled = false;

			// Selecting index 0 raises SelectedIndexChanged, so separator starts as "," before
			// GetSeparator can be read.
			comboBoxSeparators.Items.AddRange(CSV_SEPARATORS);
			comboBoxSeparators.SelectedIndex = 0;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.components = new System.ComponentModel.Container();
            this.imageListLarge = new System.Windows.Forms.ImageList(this.components);
            this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
            this.labelImportDatapool = new System.Windows.Forms.Label();
            this.comboBoxDatapoolName = new System.Windows.Forms.ComboBox();
            this.buttonBrowseTM = new System.Windows.Forms.Button();
            this.buttonBrowseFS = new System.Windows.Forms.Button();
            this.labelSeparator = new System.Windows.Forms.Label();
            this.comboBoxSeparators = new System.Windows.Forms.ComboBox();
            this.checkBoxHeader = new System.Windows.Forms.CheckBox();
            this.labelExplain = new System.Windows.Forms.Label();
            this.groupBoxCSVformatoptions = new System.Windows.Forms.GroupBox();
            this.SuspendLayout();
            // 
            // imageListLarge
            // 
            this.imageListLarge.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListLarge.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListSmall
            // 
            this.imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelImportDatapool
            // 
            this.labelImportDatapool.Location = new System.Drawing.Point(8, 0);
            this.labelImportDatapool.Name = "labelImportDatapool";
            this.labelImportDatapool.Size = new System.Drawing.Size(0, 17);
            this.labelImportDatapool.TabIndex = 0;
            this.labelImportDatapool.AutoSize = true;
            this.labelImportDatapool.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // comboBoxDatapoolName
            // 
            this.comboBoxDatapoolName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comboBoxDatapoolName.Location = new System.Drawing.Point(8, 24);
            this.comboBoxDatapoolName.Name = "comboBoxDatapoolName";
            this.comboBoxDatapoolName.Size = new System.Drawing.Size(296, 21);
            this.comboBoxDatapoolName.TabIndex = 1;
            this.comboBoxDatapoolName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.comboBoxDatapoolName_KeyPress);
            this.comboBoxDatapoolName.TextChanged += new System.EventHandler(this.comboBoxDatapoolName_TextChanged);
            this.comboBoxDatapoolName.LostFocus += new System.EventHandler(this.comboBoxDatapoolName_LostFocus);
            // 
            // buttonBrowseTM
            // 
            this.buttonBrowseTM.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBrowseTM.Location = new System.Drawing.Point(312, 24);
            this.buttonBrowseTM.Name = "buttonBrowseTM";
            this.buttonBrowseTM.Size = new System.Drawing.Size(120, 24);
            this.buttonBrowseTM.TabIndex = 2;
            this.buttonBrowseTM.Click += new System.EventHandler(this.buttonBrowseTM_Click);
            // 
            // buttonBrowseFS
            // 
            this.buttonBrowseFS.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBrowseFS.Location = new System.Drawing.Point(440, 24);
            this.buttonBrowseFS.Name = "buttonBrowseFS";
            this.buttonBrowseFS.Size = new System.Drawing.Size(80, 24);
            this.buttonBrowseFS.TabIndex = 3;
            this.buttonBrowseFS.Click += new System.EventHandler(this.buttonBrowseFS_Click);
            // 
            // labelSeparator
            // 
            this.labelSeparator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelSeparator.Location = new System.Drawing.Point(16, 72);
            this.labelSeparator.Name = "labelSeparator";
            this.labelSeparator.Size = new System.Drawing.Size(76, 17);
            this.labelSeparator.TabIndex = 4;
            this.labelSeparator.Text = "labelSeparator";
            this.labelSeparator.AutoSize = true;
            // 
            // comboBoxSeparators
            // 
            this.comboBoxSeparators.Location = new System.Drawing.Point(24, 96);
            this.comboBoxSeparators.Name = "comboBoxSeparators";
            this.comboBoxSeparators.Size = new System.Drawing.Size(56, 21);
            this.comboBoxSeparators.TabIndex = 5;
            this.comboBoxSeparators.SelectedIndexChanged += new System.EventHandler(this.comboBoxSeparators_SelectedIndexChanged);
            this.comboBoxSeparators.TextChanged += new System.EventHandler(this.comboBoxSeparators_SelectedIndexChanged);
            // 
            // checkBoxHeader
            // 
            this.checkBoxHeader.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxHeader.Location = new System.Drawing.Point(16, 144);
            this.checkBoxHeader.Name = "checkBoxHeader";
            this.checkBoxHeader.Size = new System.Drawing.Size(248, 24);
            this.checkBoxHeader.TabIndex = 6;
            // 
            // labelExplain
            // 
            this.labelExplain.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelExplain.Location = new System.Drawing.Point(16, 176);
            this.labelExplain.Name = "labelExplain";
            this.labelExplain.Size = new System.Drawing.Size(63, 17);
            this.labelExplain.TabIndex = 7;
            this.labelExplain.Text = "labelExplain";
            this.labelExplain.AutoSize = true;
            // 
            // groupBoxCSVformatoptions
            // 
            this.groupBoxCSVformatoptions.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBoxCSVformatoptions.Location = new System.Drawing.Point(8, 48);
            this.groupBoxCSVformatoptions.Name = "groupBoxCSVformatoptions";
            this.groupBoxCSVformatoptions.Size = new System.Drawing.Size(504, 168);
            this.groupBoxCSVformatoptions.TabIndex = 8;
            this.groupBoxCSVformatoptions.TabStop = false;
            this.groupBoxCSVformatoptions.Text = "groupBoxCSVformatoptions";
            // 
            // NewDatapoolPageControl
            // 
            this.Controls.Add(this.labelExplain);
            this.Controls.Add(this.labelImportDatapool);
            this.Controls.Add(this.comboBoxDatapoolName);
            this.Controls.Add(this.buttonBrowseTM);
            this.Controls.Add(this.buttonBrowseFS);
            this.Controls.Add(this.labelSeparator);
            this.Controls.Add(this.comboBoxSeparators);
            this.Controls.Add(this.checkBoxHeader);
            this.Controls.Add(this.groupBoxCSVformatoptions);
            this.Name = "NewDatapoolPageControl";
            this.Size = new System.Drawing.Size(536, 288);
            this.ResumeLayout(false);

		}
		#endregion
		private void buttonBrowseTM_Click(object sender, System.EventArgs e)
		{
			// A non-empty result goes to the top of the list and is selected; the page is
			// revalidated in either case.
			browseFile = new SelectTMDatapoolDialog().AskForDatafileName(tm);

			if (browseFile.Length!=0)
			{
				comboBoxDatapoolName.BeginUpdate();
				comboBoxDatapoolName.Items.Insert(0,browseFile);
				comboBoxDatapoolName.EndUpdate();
				comboBoxDatapoolName.SelectedIndex = 0;
                Graphics graphics = comboBoxDatapoolName.CreateGraphics();
                preferredSize = graphics.MeasureString(browseFile, comboBoxDatapoolName.Font).ToSize();
				if (preferredSize.Width + 2 > nWidth)
					nWidth = preferredSize.Width + 2;
				//update DropDownWidth
				if (nWidth > comboBoxDatapoolName.Width)
					comboBoxDatapoolName.DropDownWidth = nWidth;
				graphics.Dispose();
			}
			ValidatePage();
		}

		private void buttonBrowseFS_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			// FilterIndex is 1-based, so the CSV filter is shown first, followed by the two
			// datapool suffixes.
			openFileDialog.Filter = "csv files (*.csv)|*.csv|rftdp files (*.rftdp)|*.rftdp|rftxdp files (*.rftxdp)|*.rftxdp";
			openFileDialog.FilterIndex = 1;

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				comboBoxDatapoolName.BeginUpdate();
				comboBoxDatapoolName.Items.Insert(0,openFileDialog.FileName);
				comboBoxDatapoolName.EndUpdate();
				comboBoxDatapoolName.SelectedIndex = 0;
                Graphics graphics = comboBoxDatapoolName.CreateGraphics();
                preferredSize = graphics.MeasureString(openFileDialog.FileName, comboBoxDatapoolName.Font).ToSize();
				if (preferredSize.Width + 2 > nWidth)
					nWidth = preferredSize.Width + 2;
				//update DropDownWidth
				if (nWidth > comboBoxDatapoolName.Width)
					comboBoxDatapoolName.DropDownWidth = nWidth;
				graphics.Dispose();
			}
			// The dialog is disposed whether or not the user pressed OK.
			openFileDialog.Dispose();
			ValidatePage();
		}

		/// <summary>
		/// Also wired to TextChanged, so a typed separator is captured as well as a list selection.
		/// </summary>
		private void comboBoxSeparators_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			separator = comboBoxSeparators.Text;
		}

		/// <summary>
		/// A non-empty name must exist and end in csv or one of the two datapool suffixes, compared
		/// without case; any failure sets an error, leaves bPageComplete false and returns before
		/// the checkbox is touched. An empty name skips both checks.
		/// </summary>
		private void ValidatePage()
		{
			importFile = comboBoxDatapoolName.Text;
			if (importFile.Length != 0)
			{
				// If the file in the combo box does not exist, render the datapool name in the dialog box invalid and display an appropriate message.
				FileInfo impFile = new FileInfo(importFile);
				if (!impFile.Exists)
				{
					page.SetErrorMessage(Message.Fmt("wsw.datapoolpreferencespage.noexists"));
					bPageComplete = false;
					return;
				}
				// If the file in the combo box is not one of csv, rftdp, or rftxdp, render the datapool name in the dialog box invalid and display an appropriate message.
				String fileSuffix = FileManager.GetFileSuffix(importFile);
				// Example: "Data.CSV" passes because the third argument makes the comparison
				// ignore case.
				if (String.Compare(fileSuffix,"csv",true)== 0
					|| String.Compare(fileSuffix,FileManager.GetFileSuffix(FileManager.SHARED_DATAPOOL),true)== 0
					|| String.Compare(fileSuffix,FileManager.GetFileSuffix(FileManager.PRIVATE_DATAPOOL),true) == 0)
				{
					//do nothing otherwise
				}
				else
				{
					page.SetErrorMessage(Message.Fmt("wsw.datapoolpreferencespage.wrongtype"));
					bPageComplete = false;
					return;
				}
			}
			else
				checkBoxHeader.Enabled = false;

			if (FileManager.GetFileSuffix(importFile).ToLower().Equals("csv"))
			{
				String directory = FileManager.GetDirectory(importFile);
				String prefix = FileManager.StripDirectory(importFile);
				prefix = FileManager.StripFileSuffix(prefix);
				String csvSmartDataFile = directory+Path.DirectorySeparatorChar+prefix+".spc";
				FileInfo fi = new FileInfo(csvSmartDataFile);
				if (fi.Exists)
					checkBoxHeader.Enabled = false;
				else
					checkBoxHeader.Enabled = true;
			}
			else
				checkBoxHeader.Enabled = false;
			
			// override the default
			page.SetDescription(Message.Fmt("vs.newdatapoolpage.desc"));
			
			// But it's a complete description now
			bPageComplete = true;
		}

		/// <summary>
		/// A non-empty name is added to the preferences and saved, so the next control built from
		/// GetFileNameArray lists it.
		/// </summary>
		public String GetImportFile()
		{
			if (!importFile.Equals(""))
			{
				prefs.Add(importFile);
				prefs.Save();		// notify UI that the file list has changed.
			}
			return importFile;
		}

		/// <summary>
		/// The localized space and tab labels become " " and "\t", and other values such as ";" or
		/// typed text are returned as they are; because the field is overwritten, later calls
		/// return the character itself.
		/// </summary>
		public String GetSeparator()
		{
			if (separator.Equals(Message.Fmt("vs.csv.separator.space")))
				separator = " ";
			else if (separator.Equals(Message.Fmt("vs.csv.separator.tab")))
				separator = "\t";
			return separator;
		}


		/// <summary>
		/// A disabled checkbox yields false even when it is ticked, so non-CSV files or files with
		/// an .spc never report a header row.
		/// </summary>
		public bool IsFirstRowHeader()
		{
			if (!checkBoxHeader.Enabled)
				return false;
			return checkBoxHeader.Checked;
		}
		
		public bool IsSecondRowType()
		{
			return false;
		}

		/// <summary>
		/// Revalidates on every call, so the result follows the current combo text.
		/// </summary>
		public bool IsPageComplete()
		{
			ValidatePage();
			return bPageComplete;
		}

        /// <summary>
        /// Copies the text without validating it, so importFile matches what the user left in the
        /// box.
        /// </summary>
        private void comboBoxDatapoolName_LostFocus(object sender, EventArgs e)
        {
            importFile = comboBoxDatapoolName.Text;
        }

		private void comboBoxDatapoolName_TextChanged(object sender, EventArgs e)
		{
			// Every text change pushes completion to the page before the combo takes focus again.
			ValidatePage();
			page.SetPageComplete(bPageComplete);
            comboBoxDatapoolName.Focus();

            // Only changes that follow a keystroke move the caret after the last character; the
            // flag is cleared, so browse or list selections are not affected.
            if (bKeyPress)
            {
                // update for IR SFIR00363557 
                String text = comboBoxDatapoolName.Text;
                comboBoxDatapoolName.SelectionStart = text.Length;
                bKeyPress = false;
            }
		}

        private void comboBoxDatapoolName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Read and cleared by the next TextChanged.
            bKeyPress = true;
        }


	} // end internal class NewDatapoolPageControl
} // end namespace // end file NewDatapoolPageControl.cs
