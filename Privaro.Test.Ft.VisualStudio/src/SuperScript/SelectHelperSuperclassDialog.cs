/*
 * A modal dialog lets the user pick a helper base class for a datastore and script language.
 * AskForBaseClassName fills the list with the built-in entry plus the datastore's superclasses,
 * preselects the current name, shows the dialog and returns the text box value. Clicks in the list
 * and typing in the box keep the list selection, the text box and the OK button's enabled state in
 * step. Help opens through the Help button or F1, which the form sees before its child controls
 * because KeyPreview is on.
 */
namespace Privaro.Test.Ft.VisualStudio.SuperScript
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Privaro.Test.Ft.Script.Impl;
	using Privaro.Test.Ft.Script;
	using Privaro.Test.Ft.Util;
	using Message = Privaro.Test.Ft.Util.Message;

	internal class SelectHelperSuperclassDialog : Form
	{
		#region IVariables
		private System.Windows.Forms.ListView listViewClasses;
		private TextBox textBoxClassName;
		private Button buttonOK;
		private Button buttonCancel;
		private Label labelClassName;
		private Button buttonHelp;
		private ImageList imageListSmall;
		private System.ComponentModel.IContainer components;
		#endregion // IVariables

		#region Methods

		public SelectHelperSuperclassDialog()
		{
			// The title can be set before InitializeComponent, but the other texts must come after
			// it, because the label and buttons are created there.
			this.Text = Message.Fmt("vs.selecthelpersuperclassdialog.selectalog");
			InitializeComponent();
			this.labelClassName.Text = Message.Fmt("vs.selecthelpersuperclassdialog.label");
			this.buttonOK.Text = Message.Fmt("vs.selecthelpersuperclassdialog.ok");
			this.buttonCancel.Text = Message.Fmt("vs.selecthelpersuperclassdialog.cancel");
			this.buttonHelp.Text = Message.Fmt("vs.selecthelpersuperclassdialog.help");
		}

		
		public string AskForBaseClassName(string datastore, string language, string currentBaseClass)
		{
			// A trailing backslash is removed before the lookup, e.g. "C:\ds\" becomes "C:\ds".
			datastore = datastore.TrimEnd('\\');
			DatastoreDefinition dd = DatastoreDefinition.Get(datastore);
			IEnumerator superClasses = dd.GetSuperClasses(language);

			// Clear empties items left from an earlier call on the same dialog object, so a reused
			// dialog does not list entries twice.
			this.listViewClasses.View = View.List;
			this.listViewClasses.LabelEdit = false;
			this.listViewClasses.AllowColumnReorder = false;
			this.listViewClasses.CheckBoxes = false;
			this.listViewClasses.FullRowSelect = true;
			this.listViewClasses.GridLines = false;
			this.listViewClasses.Clear();

			// The built-in base is always listed first, so the list is never empty, even when the
			// datastore returns no superclasses.
			ListViewItem item = new ListViewItem("PrivaroTestScript", 0);
			if (currentBaseClass.Equals("PrivaroTestScript"))
				item.Selected = true;
			this.listViewClasses.Items.Add(item);

			if (superClasses != null)
			{
				// Reset makes the listing start from the first superclass even if the enumerator
				// was already advanced.
				superClasses.Reset();
				while(superClasses.MoveNext())
				{
					String superClassName = (String)superClasses.Current;
					ListViewItem superClassItem = new ListViewItem(superClassName, 0);
					listViewClasses.Items.Add(superClassItem);
					if (currentBaseClass.Equals(superClassName))
						superClassItem.Selected = true;
				}
			}
			this.textBoxClassName.Text = currentBaseClass;
			// Only OK returns the typed text. Any other result returns currentBaseClass unchanged,
			// so clearing the box on Cancel does not reach the caller.
			if (ShowDialog() == DialogResult.OK)
				return this.textBoxClassName.Text;
			else
				return currentBaseClass;
		}


		/// <summary>
		/// The components container owns imageListSmall, so disposing it also releases the image
		/// list.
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

		/// <summary>
		/// The image list's pictures come from the resources stored for this class.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectHelperSuperclassDialog));
			this.textBoxClassName = new System.Windows.Forms.TextBox();
			this.listViewClasses = new System.Windows.Forms.ListView();
			this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.labelClassName = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxClassName
			// 
			this.textBoxClassName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.textBoxClassName.Location = new System.Drawing.Point(8, 264);
			this.textBoxClassName.Name = "textBoxClassName";
			this.textBoxClassName.Size = new System.Drawing.Size(272, 21);
			this.textBoxClassName.TabIndex = 0;
			this.textBoxClassName.Text = "";
			this.textBoxClassName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBoxClassName_KeyUp);
			// 
			// listViewClasses
			// 
			this.listViewClasses.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.listViewClasses.HideSelection = false;
			this.listViewClasses.Location = new System.Drawing.Point(8, 16);
			this.listViewClasses.MultiSelect = false;
			this.listViewClasses.Name = "listViewClasses";
			this.listViewClasses.Size = new System.Drawing.Size(272, 216);
			this.listViewClasses.SmallImageList = this.imageListSmall;
			this.listViewClasses.TabIndex = 1;
			this.listViewClasses.View = System.Windows.Forms.View.List;
			this.listViewClasses.MouseUp += new System.Windows.Forms.MouseEventHandler(this.listViewClasses_MouseUp);
			// 
			// imageListSmall
			// 
			this.imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
			this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// labelClassName
			// 
			this.labelClassName.AutoSize = true;
			this.labelClassName.Location = new System.Drawing.Point(8, 240);
			this.labelClassName.Name = "labelClassName";
			this.labelClassName.Size = new System.Drawing.Size(0, 17);
			this.labelClassName.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonOK.Location = new System.Drawing.Point(48, 288);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(72, 24);
			this.buttonOK.TabIndex = 3;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonCancel.Location = new System.Drawing.Point(128, 288);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonHelp.Location = new System.Drawing.Point(208, 288);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(72, 24);
			this.buttonHelp.TabIndex = 5;
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// SelectHelperSuperclassDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(292, 319);
			this.ControlBox = false;
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelClassName);
			this.Controls.Add(this.listViewClasses);
			this.Controls.Add(this.textBoxClassName);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectHelperSuperclassDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.KeyPreview = true;
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.SelectHelperSuperclassDialog_KeyUp);
			this.ResumeLayout(false);
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel's DialogResult closes the dialog after this handler runs.
			this.textBoxClassName.Text = "";
		}

		private void textBoxClassName_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// OK stays enabled only while the typed text exactly matches a listed name, case
			// included.
			this.listViewClasses.SelectedItems.Clear();
			foreach (ListViewItem item in this.listViewClasses.Items)
			{
				if (this.textBoxClassName.Text == item.Text)
				{
					// MultiSelect is off, so selecting the match leaves it as the only highlighted
					// item.
					item.Selected = true;
					this.buttonOK.Enabled = true;
					return;
				}
			}
			this.buttonOK.Enabled = false;			// Otherwise, disable the OK button.
		}

		/// <summary>
		/// MouseUp is handled so that the click has already updated the selection when it is read.
		/// </summary>
		private void listViewClasses_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			ListView.SelectedListViewItemCollection selection = this.listViewClasses.SelectedItems;
			// Clicking empty space leaves no selection, so the name is cleared and OK is disabled.
			if (selection.Count > 0) 
			{
				ListViewItem clickedClass = selection[0];
				this.textBoxClassName.Text = clickedClass.Text;
				this.buttonOK.Enabled = true;
			}
			else
			{
				this.textBoxClassName.Text = "";
				this.buttonOK.Enabled = false;
			}
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			PerformHelp();
		}

		private void SelectHelperSuperclassDialog_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
				PerformHelp();
		}

		private void PerformHelp()
		{
			rational_ide ide = rational_ide.GetIDE();
			// The help topic is opened by file name through the IDE object, for both the Help
			// button and F1.
			ide.OpenHelp("SelectHelperSuperclassDB.htm");
		}

		#endregion // Methods
	}
}
