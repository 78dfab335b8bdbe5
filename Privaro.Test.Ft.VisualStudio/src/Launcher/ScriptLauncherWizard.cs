/*
 * Runs the dialog shown before a script starts, with up to two pages: one to pick or name a log
 * folder and one for run arguments. Callers set the page flags with SetChooseLog and
 * SetSpecifyArguments, then call Show. Show stores the data and log paths and the script name,
 * restores the IDE modes and opens the dialog. AddPages reads those flags and paths, so they must
 * be set first. On finish, the log name, arguments, iteration count and interactive flag are
 * copied into fields for the getters, and the ARM configuration file is rewritten.
 */
using System;using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Resources;
using System.ComponentModel;


using Privaro.Test.Ft;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

using EnvDTE;
using Object = System.Object;

namespace Privaro.Test.Ft.VisualStudio.Launcher
{
	/// <summary>
	/// The Launcher Wizard.
	/// </summary>
	internal class ScriptLauncherWizard : Privaro.Test.Ft.Ui.WizardDialog.Wizard, Privaro.Test.Ft.Services.Ide.ILogDialog
	{
        private static FtDebug debug = new FtDebug("ScriptLauncherWizard");

		/// <summary>
		/// select new log page
		/// </summary>
		private SelectLogPage selectLogPage;
		/// <summary>
		/// enter run arguments page
		/// </summary>
		private SpecifyRunArgumentsPage specifyPage;

		/// <summary>
		/// Folder scanned for existing logs, folder passed to the arguments page, and the script
		/// name; Show sets all three.
		/// </summary>
		private String logstore;
		private String datastore;
		private String scriptName;

		protected String logFolderName = "";
		protected String runArguments = "";
		protected String iterationCount = "";
		/// <summary>
		/// Defaults the getters return when the arguments page is not shown.
		/// </summary>
		protected bool interactive = true;
		/// <summary>
		/// Page flags read by AddPages and PerformFinish; PerformFinish reads the page fields they
		/// guard, so the flags must not change between adding pages and finishing.
		/// </summary>
		protected bool chooseLog = false;
		protected bool specifyArguments = false;

		/// <summary>Constructor for ScriptLauncherWizard.</summary>
		public ScriptLauncherWizard() : base()
		{
		}

		/// <summary>Called to add pages to wizard</summary>
		public override void  AddPages()
		{
			if (chooseLog)
			{
				selectLogPage = new SelectLogPage(logstore, scriptName);
                				AddPage(selectLogPage);
			}
			if (specifyArguments)
			{
				specifyPage = new SpecifyRunArgumentsPage(datastore, scriptName);
				AddPage(specifyPage);
			}
		}

		/// <summary>Called when finish button is pressed in wizard</summary>
		public override bool PerformFinish()
		{
			if (FtDebug.DEBUG)
				debug.Debug("PerformFinish Called");

			// A null name from the log page keeps the wizard from finishing.
			if (chooseLog)
			{
				logFolderName = selectLogPage.GetLogFolderName( );
				if (logFolderName == null)
				{
					return false;
				}

				// The option is overridden and stored only when the checkbox differs from its
				// current default.
				MergedOption dontShow = MergedOptions.GetOption ("rt.use_default_log_info");
				bool unchanged = dontShow.GetDefaultValue().Equals(selectLogPage.GetDontShowAgain());
				if (!unchanged) {
					dontShow.OverrideDefaultValue(selectLogPage.GetDontShowAgain());
					MergedOptions.Store();
				}
			}
    

			if (specifyArguments)
			{
				runArguments = specifyPage.GetArguments( );
				iterationCount = specifyPage.GetIterationCount( );
				interactive = specifyPage.IsInteractive( );
				// Rewrites the ARM configuration file with an enable or disable line taken from
				// the arguments page. Errors opening or writing it are only logged in debug mode,
				// and the wizard still finishes.
				System.IO.StreamWriter armConfigWriter = null;
				try
				{
					armConfigWriter = new System.IO.StreamWriter(ArmRFTConstants.ARM_CONFIGURE_FILE);
					if (FtDebug.DEBUG)
						debug.Debug("Got access to armConfigWriter");

					if (specifyPage.IsArmEnabled() && armConfigWriter != null)
					{
						if (FtDebug.DEBUG)
							debug.Debug("Is ArmEnabled: " + specifyPage.IsArmEnabled());

						armConfigWriter.WriteLine(ArmRFTConstants.ARM_CONFIGURE_ENABLE);
					}
					else if (armConfigWriter != null)
					{
						{
                            armConfigWriter.WriteLine(ArmRFTConstants.ARM_CONFIGURE_DISABLE);
						}
                    }
				}
                catch (System.UnauthorizedAccessException e)
                {
                    if (FtDebug.DEBUG)
                        debug.Debug("There has been an UnauthorizedAccessException creating StreamWriter for ARM file : " + e);
                }                
                catch (System.IO.IOException e)
				{
					if (FtDebug.DEBUG)
						debug.Debug("There has been an IOException creating StreamWriter for ARM file : " + e);
				}
				catch (System.Exception e)
				{
					if (FtDebug.DEBUG)
						debug.Debug("There has been an Exception creating StreamWriter for ARM file : " + e);
				}
				finally
				{
					// Closing runs whether or not writing failed; a failure to close is also only
					// logged.
					if (armConfigWriter != null)
					{
						try
						{
							armConfigWriter.Close();
						}
						catch (System.Exception e)
						{
							if (FtDebug.DEBUG)
								debug.Debug("There has been an Exception closing the armConfigWriter : " + e);
						}
					}
				}
			}
       
			if (FtDebug.DEBUG)
				debug.Debug("PerformFinish returning");
			return true;
		}

		/// <summary>
		/// Returns the log name to use.
		/// </summary>
		/// <returns>log name</returns>
		public String GetLogName()
		{
			return logFolderName;
		}

		/// <summary>
		/// Returns the run arguments.
		/// </summary>
		/// <returns>run arguments</returns>
		public String GetRunArguments()
		{
			return runArguments;
		}

		public bool IsInteractive()
		{
			return interactive;
		}

		/// <summary>
		/// Returns how many times the script should be run.
		/// </summary>
		/// <returns>iterationCount</returns>
		public String GetRunIteration()
		{
			return iterationCount;
		}

		public void SetChooseLog(bool chooseLog)
		{
			this.chooseLog = chooseLog;
		}

		public void SetSpecifyArguments(bool specifyArguments)
		{
			this.specifyArguments = specifyArguments;
		}

		/// <summary>
		/// Returns false on Cancel; any other dialog result runs PerformFinish and returns its
		/// answer.
		/// </summary>
		public bool Show(String datastore, String logstore, String script)
		{
			this.datastore = datastore;
			this.logstore = logstore;
			this.scriptName = script;
           
			WizardDialog win = new WizardDialog(this);
			IDEModes modes = IDEModes.GetInstance();
			modes.Restore();
			DialogResult result = win.ShowDialog();
			if (result == DialogResult.Cancel)
			{
				PerformCancel();
				return false;
			}
			return PerformFinish();
		}
	}

    internal class SelectLogPage : WizardPage
	{

		private String logstore;
		private String scriptName;
		private SelectLogPageControl pageControl = null;

		/// <summary>
		/// The control is built first so the page can set its text. Assigning scriptName raises
		/// TextChanged, which validates the page and makes the script name the default log folder.
		/// logstore is set before LoadListView, which reads it.
		/// </summary>
		public SelectLogPage(String logstore, String scriptName) : base()
		{
			pageControl = new SelectLogPageControl(this);
			SetControl(pageControl);
			this.logstore = logstore;
			this.scriptName = scriptName;

			pageControl.textBoxLogName.Text = scriptName;
			LoadListView();
		}

		/// <summary>
		/// Only on becoming visible: picks the banner image by debug mode and fills the title,
		/// description and control labels from message keys formatted with scriptName.
		/// </summary>
		public override void SetVisible(bool visible)
		{
			if (visible)
			{
				IDEModes modes = IDEModes.GetInstance();
				bool debugmode = modes.IsDebug();
				if (debugmode)
				{
					SetImage(10);
				}
				else
				{
					SetImage(6);
				}

				String name = Message.Fmt("vs.scriptlauncherwizard.select_log_wiz_title");
				SetTitle(name);

				name = Message.Fmt("vs.scriptlauncherwizard.select_log_wiz_desc");
				SetDescription(name);

				pageControl.labelLogName.Text = Message.Fmt("vs.selectlogpage.label", scriptName);
				pageControl.checkDontShowAgain.Text = Message.Fmt("vs.selectlogpage.checkdontshow", scriptName);
				pageControl.enableDynamicFind.Text = Message.Fmt("vs.selectlogpage.dynamicfind", scriptName);
			}
		}

		/// <summary>
		/// Lists each subfolder of logstore that LogManager reports as holding a log; a missing
		/// logstore leaves the list empty.
		/// </summary>
		private void LoadListView()
		{
			System.IO.DirectoryInfo logdir = new System.IO.DirectoryInfo(logstore);
			if (logdir.Exists)
			{
				System.IO.DirectoryInfo[] logs = logdir.GetDirectories();
				foreach (System.IO.DirectoryInfo log in logs)
				{
					if (Privaro.Test.Ft.Services.LogManager.HasLog(log.FullName))
					{
						pageControl.listViewLogs.Items.Add(new System.Windows.Forms.ListViewItem(log.Name, 0));
					}
				}
			}
		}

		public String GetLogFolderName()
		{
			return pageControl.GetLogFolderName();
		}

		public bool GetDontShowAgain()
		{
			return pageControl.checkDontShowAgain.Checked;
		}

		public override void PerformHelp()
		{
			rational_ide.GetIDE().OpenHelp("SelectLogDB.htm");
		}

		/// <summary>
		/// Marks the page complete only for a valid name and shows an error message otherwise.
		/// </summary>
		public bool ValidatePage()
		{
			SetErrorMessage(null);
			String name = pageControl.textBoxLogName.Text;			
			SetPageComplete(IsValidName(name));
			if (!IsValidName(name))
			{
				SetErrorMessage(Message.Fmt("vs.selectlogpage.invalidname"));
				return (false);
			}
			return true;
		}

		/// <summary>
		/// Checks the trimmed name: it must be non-empty, must not start or end with '.', and may
		/// use only letters, digits, '_', '&amp;', '#' and '.'. Example: run.1 passes, while .run
		/// and my log fail.
		/// </summary>
		private static bool IsValidName(String name)
		{
			name = name.Trim();
			int length = name.Length;
			if (length == 0)
			{
				return (false);
			}
			if (name.StartsWith(".") || name.EndsWith("."))
			{
				return (false);
			}

			for (int i = 0; i < length; i++)
			{
				char ch = name[i];
				if (!(char.IsLetterOrDigit(ch)) && (ch.CompareTo('_') != 0) && (ch.CompareTo('&') != 0) && (ch.CompareTo('#') != 0) && (ch.CompareTo('.') != 0))
				{
					return (false);
				}
			}
			return (true);
		}
	}

	/// <summary>
	/// Holds the log page widgets; the text box supplies the log name, which is copied into
	/// logFolderName on every change.
	/// </summary>
	internal class SelectLogPageControl : System.Windows.Forms.UserControl
	{
        private static FtDebug debug = new FtDebug("SelectLogPageControl");
		public System.Windows.Forms.ListView listViewLogs;
		private System.Windows.Forms.ImageList imageListSmall;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Label labelLogName;
		public System.Windows.Forms.TextBox textBoxLogName;
		public System.Windows.Forms.CheckBox checkDontShowAgain;
		public System.Windows.Forms.CheckBox enableDynamicFind;

		private SelectLogPage page;
		private String logFolderName = "";

		public SelectLogPageControl(SelectLogPage page) : base()
		{
			InitializeComponent();
			this.page = page;
		}

		/// <summary>
		/// Lays out the list, text box, label and two checkboxes; enableDynamicFind is set from the
		/// stored option before its handler is attached, so the initial state is not written back.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectLogPageControl));
			this.listViewLogs = new System.Windows.Forms.ListView();
			this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.textBoxLogName = new System.Windows.Forms.TextBox();
			this.labelLogName = new System.Windows.Forms.Label();
			this.checkDontShowAgain = new System.Windows.Forms.CheckBox();
			this.enableDynamicFind = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();

// 
// listViewLogs
// 
			this.listViewLogs.HideSelection = false;
			this.listViewLogs.Location = new System.Drawing.Point(8, 64);
			this.listViewLogs.MultiSelect = false;
			this.listViewLogs.Name = "listViewLogs";
			this.listViewLogs.Size = new System.Drawing.Size(528, 174);
			this.listViewLogs.SmallImageList = this.imageListSmall;
			this.listViewLogs.TabIndex = 3;
			this.listViewLogs.View = System.Windows.Forms.View.List;
			this.listViewLogs.SelectedIndexChanged += new System.EventHandler(this.listViewLogs_SelectedIndexChanged);
// 
// imageListSmall
// 
			this.imageListSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
			this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
// 
// textBoxLogName
// 
			this.textBoxLogName.Location = new System.Drawing.Point(8, 32);
			this.textBoxLogName.Name = "textBoxLogName";
			this.textBoxLogName.Size = new System.Drawing.Size(528, 20);
			this.textBoxLogName.TabIndex = 2;
			this.textBoxLogName.Text = "";
			this.textBoxLogName.TextChanged += new System.EventHandler(this.textBoxLogName_TextChanged);
// 
// labelLogName
// 
			this.labelLogName.AutoSize = true;
			this.labelLogName.Location = new System.Drawing.Point(8, 8);
			this.labelLogName.Name = "labelLogName";
			this.labelLogName.Size = new System.Drawing.Size(0, 16);
			this.labelLogName.TabIndex = 4;
// 
// checkDontShowAgain
// 
			this.checkDontShowAgain.Location = new System.Drawing.Point(8, 244);
			this.checkDontShowAgain.Name = "checkDontShowAgain";
			this.checkDontShowAgain.Size = new System.Drawing.Size(216, 24);
			this.checkDontShowAgain.TabIndex = 5;
			this.checkDontShowAgain.Text = "checkDontShowAgain";
// 
// enableDynamicFind
// 
			enableDynamicFind.Checked = OptionManager.GetBoolean ("rt.dynamic_find_enable_option");
			this.enableDynamicFind.Location = new System.Drawing.Point(232, 244);
			this.enableDynamicFind.Name = "enableDynamicFind";
			this.enableDynamicFind.Size = new System.Drawing.Size(264, 20);
			this.enableDynamicFind.TabIndex = 6;
			this.enableDynamicFind.Text = "enableDynamicFind";
			this.enableDynamicFind.CheckedChanged += new System.EventHandler(this.enableDynamicFind_CheckedChanged);

// 
// SelectLogPageControl
// 
			this.Controls.Add(this.checkDontShowAgain);
			this.Controls.Add(this.enableDynamicFind);		
			this.Controls.Add(this.labelLogName);
			this.Controls.Add(this.listViewLogs);
			this.Controls.Add(this.textBoxLogName);
			this.Name = "SelectLogPageControl";
			this.Size = new System.Drawing.Size(504, 312);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Writes the dynamic find option and stores the options at once, so the change stays even
		/// if the wizard is cancelled.
		/// </summary>
		private void enableDynamicFind_CheckedChanged(object sender, System.EventArgs e)
		{
			MergedOption dfEnable = MergedOptions.GetOption ("rt.dynamic_find_enable_option");
			if (FtDebug.DEBUG)
				debug.Verbose("Dynamic find enable" + enableDynamicFind.Checked);
			if (enableDynamicFind.Checked) dfEnable.OverrideDefaultValue(true);
			else dfEnable.OverrideDefaultValue(false);
			MergedOptions.Store();
		}

		/// <summary>
		/// Selecting a log copies its name into the text box, and clearing the selection empties
		/// it; each text change revalidates the page.
		/// </summary>
		private void listViewLogs_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			System.Windows.Forms.ListView.SelectedListViewItemCollection sel = this.listViewLogs.SelectedItems;
			if (sel.Count > 0)
			{
				System.Windows.Forms.ListViewItem item = sel[0];
				this.textBoxLogName.Text = item.Text;
			}
			else
			{
				this.textBoxLogName.Text = "";
			}
		}

		/// <summary>
		/// ValidatePage reads the text box itself, so validating before logFolderName is updated
		/// gives the same result.
		/// </summary>
		private void textBoxLogName_TextChanged(object sender, System.EventArgs e)
		{
			page.ValidatePage();
			this.logFolderName = this.textBoxLogName.Text;
			this.textBoxLogName.Focus();
		}

		public String GetLogFolderName()
		{
			return logFolderName;
		}
	}
}
