/*
 * Collects the run arguments, data pool iteration count and interactive flag for playing back a
 * script as one wizard page. Each time the page becomes visible it refills its labels, loads
 * recently used program arguments, restores the arguments last used for this script's .vb path and
 * enables the iteration count only when the script's data pool file exists. The getters read the
 * current choices back from the page control, and reading the arguments also records non-empty
 * ones in the playback preferences.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.VisualStudio.Launcher
{
	/// <summary>
	/// Summary description for SpecifyRunArgumentsPage.
	/// </summary>
	internal class SpecifyRunArgumentsPage : WizardPage
	{
		private PlaybackArgsPreferences preferences;
		private string datastore;
		private string scriptName;
		private string scriptLoc;
		/// <summary>
		/// Index 0 is "1" and index 1 is the localized "all" entry, so the list is not in numeric
		/// order.
		/// </summary>
		private string [] DEFAULT_DP_COUNTS = {"1",Message.Fmt("dpiterationcount.dp_all"), "2", "3", "4", "5", "6", "7", "8", "9", "10",
												  "20", "30", "40", "50", "60", "70", "80", "90", "100", "200", "300", "400", "500",
												  "600", "700", "800", "900", "1000", "2000", "3000", "4000", "5000", "6000", "7000",
												  "8000", "9000", "10000"};
		
		
		private SpecifyRunArgumentsPageControl pageControl = null;

		public SpecifyRunArgumentsPage(string datastore, string scriptName)
		{

			pageControl = new SpecifyRunArgumentsPageControl();
			this.SetControl(pageControl);

			this.preferences = PlaybackArgsPreferences.GetPlaybackArgsPreferences();

			this.datastore = datastore;
			this.scriptName = scriptName;
			// The script name's dots become folders, so datastore "C:\ds" and script "pkg.Script1"
			// give "C:\ds\pkg\Script1.vb", which is the key under which arguments are stored and
			// looked up.
			scriptLoc = datastore + "\\" + scriptName.Replace(".","\\") + ".vb";
		}

		public override void SetVisible(System.Boolean visible)
		{
			if (visible)
			{
				IDEModes mode = IDEModes.GetInstance();
				if (mode.IsDebug())
				{
					SetImage(10);
				}
				else
				{
					this.SetImage(6);
				}
				string title = Message.Fmt("vs.scriptlauncherwizard.specify_arguments_wiz_title");
				this.SetTitle(title);
				string desc = Message.Fmt("vs.scriptlauncherwizard.specify_arguments_wiz_desc");
				this.SetDescription( desc );
				pageControl.labelProgramArgs.Text = Message.Fmt("vs.specifyrunarguments.progargs_label");
				object[] mru = preferences.GetMRU();
				// Clearing before refilling stops the list from collecting duplicate entries each
				// time the page is shown again.
				pageControl.comboProgramArgs.Items.Clear();
				if(mru != null)
				{
					for (int i = 0; i < mru.Length; i++)
					{
						pageControl.comboProgramArgs.Items.Add((string)mru[i]);
					}
					// The script's previous arguments are restored only when a recently used list
					// exists.
					String progArgs = preferences.GetArgument(scriptLoc);
					if (progArgs != null)
					{
						pageControl.comboProgramArgs.Text = progArgs;
					}

				}
				pageControl.labelIterationCount.Text = Message.Fmt("vs.specifyiterationcount_label");
				pageControl.comboBoxIterationCount.Items.Clear();
				pageControl.comboBoxIterationCount.Items.AddRange(DEFAULT_DP_COUNTS);
				// Each showing of the page resets the selection to the first entry, "1".
				pageControl.comboBoxIterationCount.SelectedIndex = 0;
				pageControl.chkInteractive.Text = Message.Fmt("vs.specifyrunarguments.interactive_label");
				// The description text matches the checkbox state at the moment the page is shown.
				pageControl.chkInteractiveDesc.Text=pageControl.chkInteractive.Checked ? Message.Fmt("vs.runmode.interactivedesc") : Message.Fmt("vs.runmode.non_interactivedesc");
				bool dpEnabled = false;
				ScriptDefinition scriptDef = ScriptDefinition.Load(datastore, scriptName);
				String dpName = scriptDef.GetDatapoolName();
				// Iterations stay disabled when the script names no data pool or the named file is
				// not found directly under the datastore folder.
				if (dpName != null && dpName.Length>0)
				{
					dpEnabled  = (new FileInfo(this.datastore + @"\" + dpName)).Exists;
				}
				pageControl.labelIterationCount.Enabled = dpEnabled;
				pageControl.comboBoxIterationCount.Enabled = dpEnabled;
				
			} 
		}


		public string GetArguments()
		{
			string args = pageControl.GetArguments();
			// Empty arguments are still returned but are not added to the preferences or saved.
			if (args != "")
			{
				preferences.AddEntry(scriptLoc, args);
				preferences.Save();
			}
			return args;
		}
		public bool IsInteractive()
		{
			return pageControl.IsInteractive();
		}
        public bool IsArmEnabled()
        {
            return pageControl.IsArmEnabled();
        }

		public string GetIterationCount()
		{
			return pageControl.GetIterationCount();
		}
		public override void PerformHelp()
		{
			rational_ide.GetIDE().OpenHelp("SpecifyPlaybackOptionsDB.htm");
		}
	}
}
