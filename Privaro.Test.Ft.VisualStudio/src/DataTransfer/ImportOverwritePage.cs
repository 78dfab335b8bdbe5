/*
 * Shows the datastore files that the client reports as matching the chosen import file, as a
 * checklist, and turns the checked entries into a full list of paths. SetVisible asks the client
 * for the matching files and skips anything under the script-definition folder. It sorts the rest
 * into scripts, maps, libraries, datapools and logs, dropping anything else, and records each
 * shown item against its FileInfo in m_fileTable. The control tracks checked items through its
 * ItemCheck handler. GetSelectionList maps those items back through m_fileTable, and
 * GetSelectedFilesArray adds each script's assets and every file in a selected log's folder.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script;
using System.IO;

namespace Privaro.Test.Ft.VisualStudio.DataTransfer
{
	/// <summary>
	/// Wizard Page
	/// </summary>
	public class ImportOverwritePage : WizardPage
	{
		/// <summary>
		/// Image indexes into the imageAssets strip loaded from resources, used as each item's
		/// ImageIndex, so their order must match the order of images in that strip.
		/// </summary>
		private const int MAP = 0;
		private const int SCRIPT = 1;
		private const int LIBRARY = 2;
		private const int DATAPOOL = 3;
		private const int LOG = 4;

		
		private string datastore;
		private ImportOverwritePageControl pageControl;
		private ImportPage mainPage;
		/// <summary>
		/// Holds the last value passed to SetVisible, reported by IsVisible.
		/// </summary>
		private bool fVisible = false;
		private ArrayList selectedFiles;
		/// <summary>
		/// Maps each displayed ListViewItem to its FileInfo; rebuilt on every show, so items from
		/// an earlier show no longer resolve.
		/// </summary>
		private Hashtable m_fileTable = null;

		/* 
		 * constructor of the page
		 */
		public ImportOverwritePage(string datastore, ImportPage mainPage)
		{
			this.datastore = datastore;
			this.mainPage = mainPage;
			pageControl = new ImportOverwritePageControl();
			SetControl(pageControl);
		}
		#region Interface Methods

		/**
		* When this method is invoked, the page must make sure it is displaying it's data correctly.
		*/
		public override void SetVisible(bool visible) 
		{
			fVisible = visible;
			if (visible)
			{
				// The control stays hidden while it is filled, and stays hidden if no matching
				// files come back; the page is marked complete either way.
				pageControl.Visible = false;
				mainPage.SetPageComplete(true);
				string srcFile = mainPage.GetImportFileName();
				rational_ft_client fClient = FtClientManager.GetClient(datastore, false);
				string[] xferFiles = fClient.GetMatchingDataTransferFiles(datastore, srcFile);
				if (xferFiles == null || xferFiles.Length == 0)
					return;
				pageControl.SuspendLayout();

				// Initialize the image, title, and description
				SetImage(7);
				SetTitle(Message.Fmt("vs.importoverwritepage.title"));
				SetDescription(Message.Fmt("vs.importoverwritepage.description"));
				pageControl.buttonSelectAll.Text = Message.Fmt("vs.importoverwritepage.select_all_title");
				pageControl.buttonDeselectAll.Text   = Message.Fmt("vs.importoverwritepage.deselect_all_title");

				// Fill the page's controls with the proper values
				pageControl.listViewFiles.Clear();
				DatastoreDefinition fDatastore = DatastoreDefinition.Get(datastore);
				m_fileTable = new Hashtable();

				for (int i = 0; i < xferFiles.Length; i++)
				{
					ListViewItem item = new ListViewItem(xferFiles[i]);
					item.Tag = xferFiles[i];
					FileInfo fileInfo = new FileInfo(xferFiles[i]);
					
					/*
					 * Don't display the files in the help folder
					 */ 
					string ftHelpFolderRelativeLocation = xferFiles[i].Substring(datastore.Length).TrimStart('\\', '/');
					// Separators are normalised to backslashes and a trailing backslash is
					// appended, so only files inside the script-definition folder are hidden, not
					// a sibling whose name merely begins the same way.
					if (ftHelpFolderRelativeLocation.Replace('/', '\\').StartsWith(FileManager.GetFileDataStoreLocation(FileManager.SCRIPT_DEFINITION) + "\\"))
						continue;

					if (fDatastore.IsScript(fileInfo))
					{
						string rel = fileInfo.FullName.Substring(datastore.Length);
						// Script display name: "C:\ds\pkg\Test1.ext" becomes "\pkg\Test1", then
						// ".pkg.Test1", and after the trim "pkg.Test1"; GetSelectedFilesArray
						// repeats this derivation to load the script definition.
						rel = rel.Substring(0, rel.Length - fileInfo.Extension.Length).Replace(@"\", ".").Replace("/", ".");
						item.Text = rel.Trim('.');
						item.ImageIndex = SCRIPT;
					}
					else if (fDatastore.IsMap(fileInfo))
					{
						item.ImageIndex = MAP;
						item.Text = ftHelpFolderRelativeLocation;
					}
					else if(fDatastore.IsLibrary(fileInfo))
					{
						item.ImageIndex = LIBRARY;
						item.Text = ftHelpFolderRelativeLocation;
					}
					else if(fDatastore.IsDatapool(fileInfo))
					{
						item.ImageIndex = DATAPOOL;
						item.Text = ftHelpFolderRelativeLocation;
					}
					else if (xferFiles[i].Replace('/', '\\').StartsWith(datastore.Replace('/', '\\') + "_logs\\"))
					{
						// Only the file LogManager names as the log for its directory is shown,
						// labelled with that directory's name; the folder's other files are added
						// back when the selection is expanded.
						if (xferFiles[i].Equals(LogManager.GetLogFile((fileInfo.Directory.FullName))))
						{
							item.ImageIndex = LOG;
							item.Text = fileInfo.Directory.Name;
						}
						else 
						{
							continue;
						}
					} 
					else 
						continue;

					// Only items that fell into one of the five kinds reach here; everything else
					// was skipped by continue.
					m_fileTable[item] = fileInfo;
					pageControl.listViewFiles.Items.Add(item);
				}
				pageControl.ResumeLayout();
				pageControl.Visible = true;
			}

		}

		public override void PerformHelp()
		{
			rational_ide.GetIDE().OpenHelp("SelectItemstoOverwritePage.htm");
		}

		/// <summary>
		/// Entries are appended without de-duplication; for a log, the shown log file is added
		/// directly and again among its folder's files.
		/// </summary>
		public string[] GetSelectedFilesArray()
		{
			DatastoreDefinition fDatastore = DatastoreDefinition.Get(datastore);
			ArrayList Selection = GetSelectionList();
			// The field is replaced on every call rather than accumulated.
			selectedFiles = new ArrayList();
			object[] os = Selection.ToArray();
			for (int i = 0; i < os.Length; i++)
			{
				FileInfo f = (FileInfo) os[i];
				selectedFiles.Add(f.FullName);

				/*
				 * If the file is a script, then put all its assets;
				 * if it is a log, then put all the files inside the log
				 */
				if (fDatastore.IsScript(f))
				{
					
					string rel = f.FullName.Substring(datastore.Length);
					rel = rel.Substring(0, rel.Length - f.Extension.Length).Replace(@"\", ".").Replace("/", ".");
					rel = rel.Trim('.');
					// The derived dotted name must match the one shown in SetVisible for the
					// script definition to load.
					ScriptDefinition scriptDef = ScriptDefinition.Load(datastore, rel);
					string[] scriptAssets = scriptDef.GetScriptAssets(false);
					for (int j = 0; j < scriptAssets.Length; j++)
					{
						selectedFiles.Add(scriptAssets[j]);
					}
				}
				else
				if (f.FullName.Replace('/', '\\').StartsWith(datastore.Replace('/', '\\') + "_logs\\"))
				{
					// Every file in the log's directory is added, not only the shown log file.
					FileInfo[] fi = f.Directory.GetFiles();
					for (int j = 0; j < fi.Length; j++)
					{
						selectedFiles.Add(fi[j].FullName);
					}
				} 
			}
			
			// Copies the untyped ArrayList into a string array; each element is a string, since
			// only FullName values and script asset strings were added.
			os = selectedFiles.ToArray();
			string[] strings = new string[os.Length];
			for (int i = 0; i < os.Length; i++)
			{
				strings[i] = (string) os[i];
			}
			
			return strings;
		}
		public bool IsVisible()
		{
			return fVisible;
		}

		#endregion


		#region Implementation
		
		/**
		 * GetSelectionList()
		 */
		public ArrayList GetSelectionList()
		{
			// This local hides the field of the same name, and an empty list is returned when
			// nothing is checked.
			ArrayList selectedFiles = new ArrayList();
			ArrayList selection = pageControl.GetSelectedItems();
			if (selection.Count <= 0)
				return selectedFiles;

			for(int i = 0; i < selection.Count; i++)
			{
				// Hashtable returns null for a missing key, so checked items that are not in the
				// current table are skipped.
				FileInfo file = (FileInfo) m_fileTable[selection[i]];
				if (file != null)
					selectedFiles.Add(file);
			}	
			return selectedFiles;
		}

		#endregion		
	}

	/// <summary>
	/// Page User Control
	/// </summary>
	internal class ImportOverwritePageControl : System.Windows.Forms.UserControl
	{
		public System.Windows.Forms.Button buttonSelectAll;
		public System.Windows.Forms.Button buttonDeselectAll;
		public System.Windows.Forms.ListView listViewFiles;
		public System.Windows.Forms.ImageList imageAssets;

		private System.ComponentModel.IContainer components;
		private ArrayList list = new ArrayList();
		/// <summary>
		/// Holds checked items in the order they were checked; GetSelectedItems hands out this same
		/// instance.
		/// </summary>
		private ArrayList itemList = new ArrayList();		
		
		/*
		 * Constructor
		 */
		public ImportOverwritePageControl()
		{
			InitializeComponent();
		}

		/**
		* clean up any resources being used.
		*/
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
		/**
		* Required method for Designer support - do not modify
		* the contents of this method with the code editor.
		*/
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImportOverwritePageControl));
			this.listViewFiles = new System.Windows.Forms.ListView();
			this.imageAssets = new System.Windows.Forms.ImageList(this.components);
			this.buttonSelectAll = new System.Windows.Forms.Button();
			this.buttonDeselectAll = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewFiles
			// 
			this.listViewFiles.CheckBoxes = true;
			this.listViewFiles.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.listViewFiles.Location = new System.Drawing.Point(8, 0);
			this.listViewFiles.Name = "listViewFiles";
			this.listViewFiles.Size = new System.Drawing.Size(520, 208);
			this.listViewFiles.SmallImageList = this.imageAssets;
			this.listViewFiles.TabIndex = 0;
			this.listViewFiles.View = System.Windows.Forms.View.SmallIcon;
			this.listViewFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewFiles_ItemCheck);
			// 
			// imageAssets
			// 
			this.imageAssets.ImageSize = new System.Drawing.Size(16, 16);
			this.imageAssets.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageAssets.ImageStream")));
			this.imageAssets.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// buttonSelectAll
			// 
			this.buttonSelectAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonSelectAll.Location = new System.Drawing.Point(16, 216);
			this.buttonSelectAll.Name = "buttonSelectAll";
			this.buttonSelectAll.Size = new System.Drawing.Size(168, 24);
			this.buttonSelectAll.TabIndex = 1;
			this.buttonSelectAll.Text = "buttonSelectAll";
			this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
			// 
			// buttonDeselectAll
			// 
			this.buttonDeselectAll.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.buttonDeselectAll.Location = new System.Drawing.Point(208, 216);
			this.buttonDeselectAll.Name = "buttonDeselectAll";
			this.buttonDeselectAll.Size = new System.Drawing.Size(168, 24);
			this.buttonDeselectAll.TabIndex = 2;
			this.buttonDeselectAll.Text = "buttonDeselectAll";
			this.buttonDeselectAll.Click += new System.EventHandler(this.buttonDeselectAll_Click);
			// 
			// ImportOverwritePageControl
			// 
			this.Controls.Add(this.buttonDeselectAll);
			this.Controls.Add(this.buttonSelectAll);
			this.Controls.Add(this.listViewFiles);
			this.Name = "ImportOverwritePageControl";
			this.Size = new System.Drawing.Size(536, 256);
			this.ResumeLayout(false);

		}
		#endregion

		#region Event Handling Methods

		/**
		 * 
		 * This handler will check all the files
		 * 
		 * @param object sender
		 * @param EventArgs e
		 */
		private void buttonSelectAll_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listViewFiles.Items)
			{
				// Setting Checked relies on the ItemCheck handler to keep itemList in step.
				item.Checked = true;
			}

		}


		/**
		 * 
		 * This handler will uncheck all the files
		 * 
		 * @param object sender
		 * @param EventArgs e
		 */
		private void buttonDeselectAll_Click(object sender, System.EventArgs e)
		{
			foreach (ListViewItem item in listViewFiles.Items)
			{
				item.Checked = false;
			}
		}
		#endregion

		#region Implements

		/**
		 * GetSelectedItems()
		 */
		public ArrayList GetSelectedItems()
		{
			return itemList;
		}
		#endregion

		/**
		 * Readjust the currently generated list
		 */
		private void listViewFiles_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// ItemCheck is raised before the change takes effect, so e.NewValue is the state being
			// applied.
			ListViewItem item = listViewFiles.Items[e.Index];
			string name = item.Text;
			if (e.NewValue == CheckState.Checked)
			{
				//Add
				list.Add(name);
				itemList.Add(item);
			}
			else
			{
				list.Remove(name);
				// ArrayList.Remove drops the first matching entry and does nothing if the item is
				// absent.
				itemList.Remove(item);
			}	
		}
	}
}
