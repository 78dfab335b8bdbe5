/*
 * Windows Forms control that collects the settings for inserting a datapool column: the new
 * column's name, its type, and an existing column plus whether to insert before or after it. The
 * constructor fills the type list from DatapoolAccess.GetTypeText, adds the before/after choices,
 * and lists the variable names of the datapool it gets from the owning page. Selection handlers
 * copy each combo box's text into a field that the getters return. Edits to the name box recompute
 * completeness and report it to the page through SetPageComplete.
 */
using System ;
using System.Collections ;
using System.ComponentModel ;
using System.Drawing ;
using System.Windows.Forms ;

using Privaro.Test.Ft.Util ;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Datapool.Access ;

using Eclipse.Hyades.Execution.Runtime.Datapool ;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Page control for inserting a column into a datapool.
	/// </summary>
	internal class InsertColumnPageControl : UserControl
	{
		private InsertColumnPage page ;
		public	ImageList		imageAssets;
		public	Label labelColumnName;
		private TextBox textBoxColumnName;
		public	Label labelColumnType;
		private ComboBox comboBoxColumnType;
		public	Label labelInsert;
		private ComboBox comboBoxInsertLoc;
		private ComboBox comboBoxColumnHeader;
		private System.ComponentModel.IContainer components;
		IDatapool datapool;
		int nColCount, i;
		ArrayList list = new ArrayList();
		string columnHeader;
		string columnType;
		string insertLoc;
		string columnName;
		bool bPageComplete = false;

		
		/// <summary>
		/// The page must already be able to return its datapool, because GetDatapool is called here
		/// during construction.
		/// </summary>
		public InsertColumnPageControl(InsertColumnPage page)
		{
			InitializeComponent();
			this.page = page;
			i = 0;
			// Type texts are requested by increasing index until the first empty string, which is
			// not added and ends the loop.
			while(true) 
			{
				string tType = DatapoolAccess.GetTypeText(i);
				if (!tType.Equals("")) 
				{
					comboBoxColumnType.Items.Add(tType);
				}
				// The first type is preselected and cached in columnType, so GetColumnType has a
				// value even if the user never changes the selection.
				if (i == 0) 
				{
					comboBoxColumnType.SelectedIndex = 0;
					columnType = tType;
					comboBoxColumnType.SelectedText = tType;
				}
				i++;
				if (tType.Equals("")) break;
			}
			// "Before" is added first and preselected, so GetLocation returns false unless the
			// user picks the second entry.
			string before = Message.Fmt("insertcolumn.before");
			comboBoxInsertLoc.Items.Add(before);
			comboBoxInsertLoc.SelectedIndex = 0;
			insertLoc = before;
			comboBoxInsertLoc.SelectedText = before;
			string after = Message.Fmt("insertcolumn.after");
			comboBoxInsertLoc.Items.Add(after);
			datapool = page.GetDatapool() ;

			// With no datapool the header list stays empty and columnHeader stays null.
			if(datapool != null) 
			{
				nColCount = datapool.GetVariableCount();
				for(i = 0; i < nColCount; i++) 
				{
					IDatapoolVariable variable =  datapool.GetVariable(i);
					string variableName = variable.GetName();
					comboBoxColumnHeader.Items.Add(variableName);
					if (i == 0) 
					{
						comboBoxColumnHeader.SelectedIndex = 0;
						columnHeader = variableName;
						comboBoxColumnHeader.SelectedText = variableName;
					}
				}
			}
		}
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.imageAssets = new ImageList(this.components);
			this.labelColumnName = new System.Windows.Forms.Label();
			this.textBoxColumnName = new System.Windows.Forms.TextBox();
			this.labelColumnType = new System.Windows.Forms.Label();
			this.comboBoxColumnType = new System.Windows.Forms.ComboBox();
			this.labelInsert = new System.Windows.Forms.Label();
			this.comboBoxInsertLoc = new System.Windows.Forms.ComboBox();
			this.comboBoxColumnHeader = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// assets
			// 
			this.imageAssets.ImageSize = new System.Drawing.Size(16, 16);
			this.imageAssets.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelColumnName
			// 
			this.labelColumnName.Location = new System.Drawing.Point(56, 16);
			this.labelColumnName.Name = "labelColumnName";
			this.labelColumnName.Size = new System.Drawing.Size(80, 23);
			this.labelColumnName.TabIndex = 0;
			// 
			// textBoxColumnName
			// 
			this.textBoxColumnName.Location = new System.Drawing.Point(136, 16);
			this.textBoxColumnName.Name = "textBoxColumnName";
			this.textBoxColumnName.Size = new System.Drawing.Size(312, 20);
			this.textBoxColumnName.TabIndex = 1;
			this.textBoxColumnName.Text = "";
			this.textBoxColumnName.TextChanged += new System.EventHandler(this.textBoxColumnName_TextChanged);
			// 
			// labelColumnType
			// 
			this.labelColumnType.Location = new System.Drawing.Point(56, 72);
			this.labelColumnType.Name = "labelColumnType";
			this.labelColumnType.Size = new System.Drawing.Size(80, 23);
			this.labelColumnType.TabIndex = 2;
			// 
			// comboBoxColumnType
			// 
			this.comboBoxColumnType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColumnType.Location = new System.Drawing.Point(136, 72);
			this.comboBoxColumnType.Name = "comboBoxColumnType";
			this.comboBoxColumnType.Size = new System.Drawing.Size(312, 21);
			this.comboBoxColumnType.TabIndex = 3;
			this.comboBoxColumnType.SelectedIndexChanged += new System.EventHandler(this.comboBoxColumnType_SelectedIndexChanged);
			// 
			// labelInsert
			// 
			this.labelInsert.Location = new System.Drawing.Point(56, 128);
			this.labelInsert.Name = "labelInsert";
			this.labelInsert.Size = new System.Drawing.Size(80, 23);
			this.labelInsert.TabIndex = 4;
			// 
			// comboBoxInsertLoc
			// 
			this.comboBoxInsertLoc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxInsertLoc.Location = new System.Drawing.Point(136, 128);
			this.comboBoxInsertLoc.Name = "comboBoxInsertLoc";
			this.comboBoxInsertLoc.Size = new System.Drawing.Size(64, 21);
			this.comboBoxInsertLoc.TabIndex = 5;
			this.comboBoxInsertLoc.SelectedIndexChanged += new System.EventHandler(this.comboBoxInsertLoc_SelectedIndexChanged);
			// 
			// comboBoxColumnHeader
			// 
			this.comboBoxColumnHeader.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxColumnHeader.Location = new System.Drawing.Point(208, 128);
			this.comboBoxColumnHeader.Name = "comboBoxColumnHeader";
			this.comboBoxColumnHeader.Size = new System.Drawing.Size(240, 21);
			this.comboBoxColumnHeader.TabIndex = 6;
			this.comboBoxColumnHeader.SelectedIndexChanged += new System.EventHandler(this.comboBoxColumnHeader_SelectedIndexChanged);

			this.Controls.Add(this.comboBoxColumnHeader);
			this.Controls.Add(this.comboBoxInsertLoc);
			this.Controls.Add(this.labelInsert);
			this.Controls.Add(this.comboBoxColumnType);
			this.Controls.Add(this.labelColumnType);
			this.Controls.Add(this.textBoxColumnName);
			this.Controls.Add(this.labelColumnName);
			this.Name = "InsertColumnPageControl";
			this.Size = new System.Drawing.Size(536, 288);
            this.ResumeLayout(false);
        }		

		/// <summary>
		/// Every keystroke re-evaluates completeness and pushes it to the wizard page, so its
		/// finish state follows the name box.
		/// </summary>
		private void textBoxColumnName_TextChanged(object sender, System.EventArgs e)
		{
			ValidatePage();
			page.SetPageComplete(bPageComplete);
			textBoxColumnName.Focus();
		}

		private void comboBoxColumnType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			columnType = comboBoxColumnType.Text;
		}

		private void comboBoxInsertLoc_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			insertLoc = comboBoxInsertLoc.Text;
		}

		private void comboBoxColumnHeader_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			columnHeader = comboBoxColumnHeader.Text;
		}

		public String GetColumnName() 
		{
			return columnName;
		}

		public String GetColumnType() 
		{
			return columnType;
		}

		public String GetHeaderName() 
		{
			return columnHeader;
		}

		/// <summary>
		/// Returns false when the stored choice equals the localized "before" text and true for any
		/// other choice, which here means "after".
		/// </summary>
		public Boolean GetLocation() 
		{
			string before = Message.Fmt("insertcolumn.before");
			if (insertLoc.Equals(before)) 
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// The page is complete exactly when the name is non-empty, so a name of only spaces counts
		/// as complete. This is also the only place columnName is set, so GetColumnName returns
		/// null until the text changes or IsPageComplete runs.
		/// </summary>
		private void ValidatePage()
		{
			columnName = textBoxColumnName.Text ;
			if(columnName.Equals("")) 
			{
				bPageComplete = false ;
			}
			else 
			{
				bPageComplete = true;
			}
		}

		public bool IsPageComplete()
		{
			ValidatePage() ;
			return bPageComplete ;
		}

	}
}
