/*
 * Collects the export target for a datapool: a CSV path that is typed or picked through a save
 * dialog, and a field separator that is chosen or typed in a combo box. Text and combo events keep
 * the exportFile and separator fields in step with the controls, and text edits push completeness
 * to the owning ExportDatapoolPage through SetPageComplete. The page reads GetExportFile,
 * GetSeparator and IsFromBrowse when finishing. bFromBrowse records whether the current path came
 * from the save dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class ExportDatapoolPageControl : System.Windows.Forms.UserControl
	{
    public System.Windows.Forms.Label labelExportDatapoolFile;
    public System.Windows.Forms.Label labelFile;
    public System.Windows.Forms.TextBox textBoxCSVFile;
    public System.Windows.Forms.Label labelSeparator;
    public System.Windows.Forms.ComboBox comboBoxSeparators;
    public System.Windows.Forms.Button buttonBrowse;

    private string exportFile;
    private string separator;

    /// <summary>
    /// Space and tab are shown as localized words and mapped back to the real characters in
    /// GetSeparator.
    /// </summary>
    string[] CSV_SEPARATORS = { ",", ";", ":", Message.Fmt("vs.csv.separator.space"), Message.Fmt("vs.csv.separator.tab"), "*"  };
    		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

    /// <summary>
    /// Recomputed only by ValidatePage; any non-empty path, even one of only spaces, counts as
    /// complete.
    /// </summary>
    bool bPageComplete = false;
    bool bFromBrowse = false;

    // constructor
    public ExportDatapoolPageControl(ExportDatapoolPage page)
    {
      InitializeComponent();
      // The text box handler that uses page is attached after the text box's initial Text is set,
      // so no event reaches page before this assignment.
      this.page = page;	
      // Initialize the separator list
      comboBoxSeparators.Items.AddRange(CSV_SEPARATORS);
      // Selecting index 0 raises SelectedIndexChanged, so the separator starts as "," rather than
      // null.
      comboBoxSeparators.SelectedIndex = 0;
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

    private void InitializeComponent()
    {
      this.labelExportDatapoolFile = new System.Windows.Forms.Label();
      this.labelFile = new System.Windows.Forms.Label();
      this.textBoxCSVFile = new System.Windows.Forms.TextBox();
      this.buttonBrowse = new System.Windows.Forms.Button();
      this.labelSeparator = new System.Windows.Forms.Label();
      this.comboBoxSeparators = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // labelExportDatapoolFile
      // 
      this.labelExportDatapoolFile.AutoSize = true;
      this.labelExportDatapoolFile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelExportDatapoolFile.Location = new System.Drawing.Point(16, 16);
      this.labelExportDatapoolFile.Name = "labelExportDatapoolFile";
      this.labelExportDatapoolFile.Size = new System.Drawing.Size(121, 17);
      this.labelExportDatapoolFile.TabIndex = 0;
      this.labelExportDatapoolFile.Text = "labelExportDatapoolFile";
      // 
      // labelFile
      // 
      this.labelFile.AutoSize = true;
      this.labelFile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelFile.Location = new System.Drawing.Point(16, 40);
      this.labelFile.Name = "labelFile";
      this.labelFile.Size = new System.Drawing.Size(45, 17);
      this.labelFile.TabIndex = 1;
      this.labelFile.Text = "labelFile";
      // 
      // textBoxCSVFile
      // 
      this.textBoxCSVFile.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.textBoxCSVFile.Location = new System.Drawing.Point(16, 64);
      this.textBoxCSVFile.Name = "textBoxCSVFile";
      this.textBoxCSVFile.Size = new System.Drawing.Size(368, 21);
      this.textBoxCSVFile.TabIndex = 2;
      this.textBoxCSVFile.Text = "";
      this.textBoxCSVFile.TextChanged += new System.EventHandler(this.textBoxCSVFile_TextChanged);
      // 
      // buttonBrowse
      // 
      this.buttonBrowse.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.buttonBrowse.Location = new System.Drawing.Point(400, 64);
      this.buttonBrowse.Name = "buttonBrowse";
      this.buttonBrowse.Size = new System.Drawing.Size(80, 23);
      this.buttonBrowse.TabIndex = 3;
      this.buttonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
      // 
      // labelSeparator
      // 
      this.labelSeparator.AutoSize = true;
      this.labelSeparator.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.labelSeparator.Location = new System.Drawing.Point(16, 96);
      this.labelSeparator.Name = "labelSeparator";
      this.labelSeparator.Size = new System.Drawing.Size(76, 17);
      this.labelSeparator.TabIndex = 4;
      this.labelSeparator.Text = "labelSeparator";
      // 
      // comboBoxSeparators
      // 
      this.comboBoxSeparators.Location = new System.Drawing.Point(16, 112);
      this.comboBoxSeparators.Name = "comboBoxSeparators";
      this.comboBoxSeparators.Size = new System.Drawing.Size(56, 21);
      this.comboBoxSeparators.TabIndex = 5;
      this.comboBoxSeparators.SelectedIndexChanged += new System.EventHandler(this.comboBoxSeparators_SelectedIndexChanged);
      this.comboBoxSeparators.TextChanged += new System.EventHandler(this.comboBoxSeparators_SelectedIndexChanged);
      // 
      // ExportDatapoolPageControl
      // 
      this.Controls.Add(this.labelSeparator);
      this.Controls.Add(this.comboBoxSeparators);
      this.Controls.Add(this.buttonBrowse);
      this.Controls.Add(this.textBoxCSVFile);
      this.Controls.Add(this.labelFile);
      this.Controls.Add(this.labelExportDatapoolFile);
      this.Name = "ExportDatapoolPageControl";
      this.Size = new System.Drawing.Size(584, 296);
      this.ResumeLayout(false);

    }

    private void buttonBrowse_Click(object sender, System.EventArgs e)
    {     
      SaveFileDialog browseDialog = new SaveFileDialog();
      browseDialog.Filter = "csv files (*.csv)|*.csv";
      browseDialog.Title = "Export";
      if (browseDialog.ShowDialog() ==DialogResult.OK)
      {
        // Assigning Text raises TextChanged, which clears bFromBrowse, so the flag must be set
        // after this line or it would be lost at once.
        textBoxCSVFile.Text = exportFile = browseDialog.FileName;
        bFromBrowse = true;
      }
      browseDialog.Dispose();
      // This only refreshes bPageComplete; the page learns of it through the TextChanged raised
      // above, and a cancelled dialog leaves both unchanged.
      ValidatePage();
    }

    /// <summary>
    /// Any edit clears bFromBrowse, so a browsed path that is then retyped gets the overwrite
    /// prompt again. This also runs when Browse sets the text, before Browse sets the flag.
    /// </summary>
    private void textBoxCSVFile_TextChanged(object sender, System.EventArgs e)
    {     
      exportFile = textBoxCSVFile.Text;
      ValidatePage();
      page.SetPageComplete(bPageComplete);
      bFromBrowse = false;
      textBoxCSVFile.Focus(); 
    }

    private void ValidatePage() 
    {
      exportFile = textBoxCSVFile.Text;
      if (exportFile.Length != 0) 
      {
        bPageComplete =  true;      
      } 
      else 
      {
        bPageComplete = false;
      }
    }

    public bool IsPageComplete()
    {
      ValidatePage();
      return bPageComplete;
    }

   
   
    /// <summary>
    /// A path with no suffix gets ".csv", so "out" becomes "out.csv". The stored path is changed
    /// too, but a path that already ends in ".csv" is left as it is.
    /// </summary>
    public string GetExportFile()
    {
      
      string suffix = FileManager.GetFileSuffix(exportFile);
      if (suffix.Length == 0)
      {
        exportFile += ".csv";
      }
      return exportFile;
    }
    ExportDatapoolPage page;

    private void comboBoxSeparators_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // The combo's TextChanged is also wired here, so a separator typed by hand is stored, not
      // only one picked from the list.
      separator = comboBoxSeparators.Text;
    }

    /// <summary>
    /// Compares against the localized labels, so the display strings must match CSV_SEPARATORS
    /// exactly; any other entry is returned as typed.
    /// </summary>
    public string GetSeparator()
    {
      // The mapped character is written back, so a second call compares a space or tab against the
      // labels and returns it unchanged.
      if (separator.Equals(Message.Fmt("vs.csv.separator.space")))
      {
        separator = " ";
      }
      else if (separator.Equals(Message.Fmt("vs.csv.separator.tab")))
      {
        separator = "\t";
      }
     return separator;
    }
   
     public bool IsFromBrowse()
    {
      return bFromBrowse;
    }
  }
}
