namespace Privaro.Test.Ft.VisualStudio.Script
{
	using System;
	using Privaro.Test.Ft.VisualStudio.SuperScript;
	using Privaro.Test.Ft.VisualStudio.Map;
	using Privaro.Test.Ft.VisualStudio.Dp;

	using System.Drawing;
	using System.Windows.Forms;
	using System.IO;
	using System.Runtime.CompilerServices;


	/**
	 * Wizard page control. This control is used by the wizard page
	 * and it is accessed directly by the wizard page to provide the 
	 * new script assets setup UI. 
	 */
	internal class SelectNewScriptAssetsPageControl : UserControl
	{
		/**
		 * Handle to the UI controls
		 */
		public TextBox mapField;
		public TextBox superClassField;
		public TextBox datapoolField;
		public Button browseForMapButton;
		public Button browseForSuperClassButton;
		public Button browseForDatapoolButton;
		public Label selectMapLabel;
		public Label selectSuperClassLabel;
		public Label selectDatapoolLabel;
		public Label labelRememberSettings;
		public Label labelIteratorClass;
		public ComboBox comboBoxIteratorClass;
		public CheckBox checkMapDefault;
		public CheckBox checkSuperClassDefault;

		/**
		 * Map, superclass, iterator class, and datapool settings
		 * used by the script create wizard.
		 */
		private String datastore;
		private String language;
		private String localMapString;
		private String rationalTestScriptString;
		private String localDatapoolString;
		private String scriptLanguageSuffix;

		/// <summary>
		/// Setting to hold the previously selected settings for map, superclass, iterator class, and datapool
		/// so that they can be prepopulated.
		/// </summary>
		private String map;
		private String superclass;
		private String datapool;
		private String iteratorDescription;

		/// <summary>
		/// Settings for rememeber asset defaults.
		/// </summary>
		private bool rememberMap;
		private bool rememberSuperClass;


		public SelectNewScriptAssetsPageControl() : base()
		{
			InitializeComponent();
		}


		/**
		 * Set up this control
		 */
		public void SetParams(String datastore, String language, String localMapString, String rationalTestScriptString, String localDatapoolString, String scriptLanguageSuffix)
		{
			// Must be called before any browse button or field edit, since validation and the
			// dialogs read these values.
			this.datastore = datastore;
			this.language = language;
			this.localMapString = localMapString;
			this.rationalTestScriptString = rationalTestScriptString;
			this.localDatapoolString = localDatapoolString;
			this.scriptLanguageSuffix = scriptLanguageSuffix;
		}


		/**
		 * Form method. The code within this method is all generated, although
		 * after it is generated, we change the names of the controls that it
		 * created to make them easier to understand. (It appears that you can't
		 * use the generic names in the GUI editor, so we shoe-horned this
		 * instead).
		 * NOTE: Most of the code in this method was generated and then we
		 * changed controls names to make things easier to specify a little later.
		 */
		private void InitializeComponent()
		{
			this.mapField = new System.Windows.Forms.TextBox();
			this.checkMapDefault = new System.Windows.Forms.CheckBox();
			this.labelRememberSettings = new System.Windows.Forms.Label();
			this.superClassField = new System.Windows.Forms.TextBox();
			this.datapoolField = new System.Windows.Forms.TextBox();
			this.checkSuperClassDefault = new System.Windows.Forms.CheckBox();
			this.selectMapLabel = new System.Windows.Forms.Label();
			this.selectSuperClassLabel = new System.Windows.Forms.Label();
			this.selectDatapoolLabel = new System.Windows.Forms.Label();
			this.browseForMapButton = new System.Windows.Forms.Button();
			this.browseForSuperClassButton = new System.Windows.Forms.Button();
			this.browseForDatapoolButton = new System.Windows.Forms.Button();
			this.labelIteratorClass = new System.Windows.Forms.Label();
			this.comboBoxIteratorClass = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// mapField
			// 
			this.mapField.Location = new System.Drawing.Point(200, 24);
			this.mapField.Name = "mapField";
			this.mapField.Size = new System.Drawing.Size(208, 20);
			this.mapField.TabIndex = 1;
			this.mapField.Text = "";
			this.mapField.TextChanged += new System.EventHandler(this.mapField_TextChanged);
			// 
			// checkMapDefault
			// 
			this.checkMapDefault.Location = new System.Drawing.Point(56, 200);
			this.checkMapDefault.Name = "checkMapDefault";
			this.checkMapDefault.Size = new System.Drawing.Size(440, 16);
			this.checkMapDefault.TabIndex = 12;
			this.checkMapDefault.CheckedChanged += new System.EventHandler(this.checkMapDefault_CheckedChanged);
			// 
			// labelRememberSettings
			// 
			this.labelRememberSettings.AutoSize = true;
			this.labelRememberSettings.Location = new System.Drawing.Point(16, 168);
			this.labelRememberSettings.Name = "labelRememberSettings";
			this.labelRememberSettings.Size = new System.Drawing.Size(125, 16);
			this.labelRememberSettings.TabIndex = 11;
			this.labelRememberSettings.Text = "labelRememberSettings";
			// 
			// superClassField
			// 
			this.superClassField.Location = new System.Drawing.Point(200, 56);
			this.superClassField.Name = "superClassField";
			this.superClassField.Size = new System.Drawing.Size(208, 20);
			this.superClassField.TabIndex = 4;
			this.superClassField.Text = "";
			this.superClassField.TextChanged += new System.EventHandler(this.superClassField_TextChanged);
			// 
			// datapoolField
			// 
			this.datapoolField.Location = new System.Drawing.Point(200, 88);
			this.datapoolField.Name = "datapoolField";
			this.datapoolField.Size = new System.Drawing.Size(208, 20);
			this.datapoolField.TabIndex = 7;
			this.datapoolField.Text = "";
			this.datapoolField.TextChanged += new System.EventHandler(this.datapoolField_TextChanged);
			// 
			// checkSuperClassDefault
			// 
			this.checkSuperClassDefault.Location = new System.Drawing.Point(56, 224);
			this.checkSuperClassDefault.Name = "checkSuperClassDefault";
			this.checkSuperClassDefault.Size = new System.Drawing.Size(440, 16);
			this.checkSuperClassDefault.TabIndex = 13;
			this.checkSuperClassDefault.CheckedChanged += new System.EventHandler(this.checkSuperClassDefault_CheckedChanged);
			// 
			// selectMapLabel
			// 
			this.selectMapLabel.AutoSize = true;
			this.selectMapLabel.Location = new System.Drawing.Point(16, 26);
			this.selectMapLabel.Name = "selectMapLabel";
			this.selectMapLabel.Size = new System.Drawing.Size(84, 16);
			this.selectMapLabel.TabIndex = 0;
			this.selectMapLabel.Text = "selectMapLabel";
			// 
			// selectSuperClassLabel
			// 
			this.selectSuperClassLabel.AutoSize = true;
			this.selectSuperClassLabel.Location = new System.Drawing.Point(16, 58);
			this.selectSuperClassLabel.Name = "selectSuperClassLabel";
			this.selectSuperClassLabel.Size = new System.Drawing.Size(120, 16);
			this.selectSuperClassLabel.TabIndex = 3;
			this.selectSuperClassLabel.Text = "selectSuperClassLabel";
			// 
			// selectDatapoolLabel
			// 
			this.selectDatapoolLabel.AutoSize = true;
			this.selectDatapoolLabel.Location = new System.Drawing.Point(16, 90);
			this.selectDatapoolLabel.Name = "selectDatapoolLabel";
			this.selectDatapoolLabel.Size = new System.Drawing.Size(107, 16);
			this.selectDatapoolLabel.TabIndex = 6;
			this.selectDatapoolLabel.Text = "selectDatapoolLabel";
			// 
			// browseForMapButton
			// 
			this.browseForMapButton.Location = new System.Drawing.Point(416, 24);
			this.browseForMapButton.Name = "browseForMapButton";
			this.browseForMapButton.Size = new System.Drawing.Size(96, 23);
			this.browseForMapButton.TabIndex = 2;
			this.browseForMapButton.Click += new System.EventHandler(this.browseForMapButton_Click);
			// 
			// browseForSuperClassButton
			// 
			this.browseForSuperClassButton.Location = new System.Drawing.Point(416, 56);
			this.browseForSuperClassButton.Name = "browseForSuperClassButton";
			this.browseForSuperClassButton.Size = new System.Drawing.Size(96, 23);
			this.browseForSuperClassButton.TabIndex = 5;
			this.browseForSuperClassButton.Click += new System.EventHandler(this.browseForSuperClassButton_Click);
			// 
			// browseForDatapoolButton
			// 
			this.browseForDatapoolButton.Location = new System.Drawing.Point(416, 88);
			this.browseForDatapoolButton.Name = "browseForDatapoolButton";
			this.browseForDatapoolButton.Size = new System.Drawing.Size(96, 23);
			this.browseForDatapoolButton.TabIndex = 8;
			this.browseForDatapoolButton.Click += new System.EventHandler(this.browseForDatapoolButton_Click);
			// 
			// labelIteratorClass
			// 
			this.labelIteratorClass.AutoSize = true;
			this.labelIteratorClass.Location = new System.Drawing.Point(16, 122);
			this.labelIteratorClass.Name = "labelIteratorClass";
			this.labelIteratorClass.Size = new System.Drawing.Size(93, 16);
			this.labelIteratorClass.TabIndex = 9;
			this.labelIteratorClass.Text = "labelIteratorClass";
			// 
			// comboBoxIteratorClass
			// 
			this.comboBoxIteratorClass.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxIteratorClass.Location = new System.Drawing.Point(48, 144);
			this.comboBoxIteratorClass.MaxDropDownItems = 2;
			this.comboBoxIteratorClass.Name = "comboBoxIteratorClass";
			this.comboBoxIteratorClass.Size = new System.Drawing.Size(224, 21);
			this.comboBoxIteratorClass.TabIndex = 10;
			this.comboBoxIteratorClass.SelectedIndexChanged += new System.EventHandler(this.comboBoxIteratorClass_SelectedIndexChanged);
			// 
			// SelectNewScriptAssetsPageControl
			// 
			this.Controls.Add(this.comboBoxIteratorClass);
			this.Controls.Add(this.labelIteratorClass);
			this.Controls.Add(this.browseForDatapoolButton);
			this.Controls.Add(this.browseForSuperClassButton);
			this.Controls.Add(this.browseForMapButton);
			this.Controls.Add(this.selectDatapoolLabel);
			this.Controls.Add(this.selectSuperClassLabel);
			this.Controls.Add(this.selectMapLabel);
			this.Controls.Add(this.checkSuperClassDefault);
			this.Controls.Add(this.datapoolField);
			this.Controls.Add(this.superClassField);
			this.Controls.Add(this.labelRememberSettings);
			this.Controls.Add(this.checkMapDefault);
			this.Controls.Add(this.mapField);
			this.Name = "SelectNewScriptAssetsPageControl";
			this.Size = new System.Drawing.Size(520, 256);
			this.ResumeLayout(false);
		}


		/// <summary>
		/// Activity handler for browse for Map button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void browseForMapButton_Click(object sender, System.EventArgs e)
		{
			SelectMapDialog mapDial = new SelectMapDialog();
			String suppliedMap = mapDial.AskForMapName(this.datastore, this.mapField.Text);
			this.mapField.Text = suppliedMap;
			// Setting Text raises TextChanged only when the value changes, so this call still
			// revalidates when the dialog returns the same name.
			this.ValidatePage();									// Make sure to re-validate this page.
		}

		/// <summary>
		/// Activity handler for Browse for SuperClass button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void browseForSuperClassButton_Click(object sender, System.EventArgs e)
		{
			SelectHelperSuperclassDialog dialog = new SelectHelperSuperclassDialog();
			String superclass = dialog.AskForBaseClassName(this.datastore, this.language, this.superClassField.Text);
			this.superClassField.Text = superclass;
			this.ValidatePage();									// Make sure to re-validate this page.
		}

		/// <summary>
		/// Activity handler for Browse for Datapool button.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void browseForDatapoolButton_Click(object sender, System.EventArgs e)
		{
			SelectDatapoolDialog datapoolDial = new SelectDatapoolDialog();
			String suppliedDatapool = datapoolDial.AskForDatapoolName(this.datastore, this.datapoolField.Text);
			this.datapoolField.Text = suppliedDatapool;
			this.ValidatePage();									// Make sure to re-validate this page.
		}

		/// <summary>
		/// Activity handler for map field.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mapField_TextChanged(object sender, System.EventArgs e)
		{
			this.ValidatePage();									// Make sure to re-validate this page.
		}

		/// <summary>
		/// Activity handler for superclass field.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void superClassField_TextChanged(object sender, System.EventArgs e)
		{
			this.ValidatePage();									// Make sure to re-validate this page.
		}

		/// <summary>
		/// Activity handler for datapool field.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void datapoolField_TextChanged(object sender, System.EventArgs e)
		{
			this.ValidatePage();									// Make sure to re-validate this page.
		}

		/// <summary>
		/// Activity handler for the iterator class combo box.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void comboBoxIteratorClass_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The combo is a DropDownList, so the stored name is always one of its items.
			this.iteratorDescription = this.comboBoxIteratorClass.SelectedItem.ToString();
			this.comboBoxIteratorClass.Text = this.iteratorDescription;
		}

		/// <summary>
		/// Call this method when you want the page to validate its content.
		/// </summary>
		private void ValidatePage()
		{
			// The control must sit on a form whose AcceptButton is a Button. Each failed check
			// disables that button and returns at once. Later fields are then neither checked nor
			// stored, so superclass and datapool keep their previous values until the map passes.
			Button okButton = (Button)this.ParentForm.AcceptButton;

			// Make sure the map is okay.
			this.map = this.mapField.Text;
			// An empty map means the local map, given as localMapString, which has no file to
			// check.
			if ((this.map == null) || (this.map.Equals("")))
			{
				this.map = this.localMapString;
			}
			if (!this.map.Equals(this.localMapString))
			{
				// The map is taken relative to the datastore, e.g. "C:\ds" and "Maps\m1" give
				// "C:\ds\Maps\m1".
				String mapFileName = this.datastore + "\\" + this.map;
				FileInfo mapInfo = new FileInfo(mapFileName);
				if (!mapInfo.Exists)
				{
					okButton.Enabled = false;
					return;
				}
			}

			// Make sure the superclass name/class file is okay.
			this.superclass = this.superClassField.Text;
			// Any name other than rationalTestScriptString must exist as a source file under the
			// datastore.
			if (!this.superclass.Equals(this.rationalTestScriptString))
			{
				// Dots become folders and the suffix is added after a dot, e.g. "lib.MyHelper"
				// with suffix "vb" gives datastore + "/lib/MyHelper.vb".
				String superClassFileName = this.datastore + "/" + this.superclass.Replace('.', '/') + "." + this.scriptLanguageSuffix;
				FileInfo superClassInfo = new FileInfo(superClassFileName);
				if (!superClassInfo.Exists)
				{
					okButton.Enabled = false;
					return;
				}
 			}

			// Make sure the datapool is okay.
			this.datapool = this.datapoolField.Text;
			// An empty datapool means the local datapool, given as localDatapoolString, which is
			// not checked on disk.
			if ((datapool == null) || (this.datapool.Equals("")))
			{
				this.datapool = this.localDatapoolString;
			}
			if (!this.datapool.Equals(this.localDatapoolString))
			{
				String datapoolFileName = this.datastore + "\\" + this.datapool;
				FileInfo datapoolInfo = new FileInfo(datapoolFileName);
				if (!datapoolInfo.Exists)
				{
					okButton.Enabled = false;
					return;
				}
			}

			// If we've made it this far, everything checks out ok.
			okButton.Enabled = true;
		}

	
		/// <summary>
		/// Return the results of the map to use or "" if the default is supposed to be used.
		/// </summary>
		/// <returns></returns>
		public String GetMap()
		{
			// map is set only by ValidatePage, so validation must have run at least once before
			// this. The local-map string is turned back into "" here, and that replaces the stored
			// field as well.
			if (this.map.Equals(this.localMapString))
			{
				this.map = "";
			}
			return this.map;
		}


		/// <summary>
		/// Boolean indicating whether to rember default map override or not.
		/// </summary>
		/// <returns></returns>
		public bool GetRememberMap()
		{
			return this.rememberMap;
		}


		/// <summary>
		/// Return the new helper name to use or "" if the default is supposed to be used.
		/// </summary>
		/// <returns></returns>
		public String GetHelperName()
		{
			// Same rule as GetMap: the built-in base class is reported as "" and overwrites the
			// stored value.
			if (this.superclass.Equals(this.rationalTestScriptString))
			{
				this.superclass = "";
			}
			return this.superclass;
		}


		/// <summary>
		/// Boolean indicating whether to remember default override of superclass or not.
		/// </summary>
		/// <returns></returns>
		public bool GetRememberHelperName()
		{
			return this.rememberSuperClass;
		}	
	

		/// <summary>
		/// Return the datapool filename.
		/// </summary>
		/// <returns></returns>
		public String GetDatapool()
		{
			// The local datapool is reported as "" and overwrites the stored value.
			if (this.datapool.Equals(this.localDatapoolString))
			{
				this.datapool = "";
			}
			return this.datapool;
		}


		/// <summary>
		/// Return the iterator description.
		/// </summary>
		/// <returns></returns>
		public String GetIteratorDescription()
		{
			return this.iteratorDescription;
		}


		/// <summary>
		/// Stores whether to remember the default override of the map name.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void checkMapDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			// Read later through GetRememberMap; nothing else stores this flag.
			this.rememberMap = this.checkMapDefault.Checked;
		}


		/// <summary>
		/// Stores whether to remember the default override of the superclass name.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void checkSuperClassDefault_CheckedChanged(object sender, System.EventArgs e)
		{
			this.rememberSuperClass = this.checkSuperClassDefault.Checked;
		}
	}
}
