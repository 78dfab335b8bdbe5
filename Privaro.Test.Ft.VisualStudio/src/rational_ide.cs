using System;
using System.Diagnostics;
using System.Threading;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using EnvDTE;
using System.Windows.Forms;
using System.IO;

using Privaro.Test.Ft.Sys;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Script;
namespace Privaro.Test.Ft.VisualStudio {
	using OperatingSystem = Privaro.Test.Ft.Sys.OperatingSystem;	// resolve ambiguitiy

	/// <summary>
	/// Generic IDE related helper functions.
	/// IDE implementations derive from this class to make use of the generic IDE functionality.
	/// ALSO ASSUMES, THAT BEING STAND ALONE,
	/// THIS IS NOT THREAD SAFE, THAT IS CLIENTS SHOULD BE SYNCHRONIZING ACCESS TO IT
	/// </summary>
	[ComVisible(false)]
	public class rational_ide  :  Application.IRational_ide
	{
		private static FtDebug debug = new FtDebug("vsnet");
		private const String LASTRATIONALIDEMAILSLOTID_KEY = "LastRationalIDEMailslotId_VSNET";
		private const string IDE_TYPE =					"vsnet";
		public const string LANGUAGE =					"vb";

		private const string prjKindRftVsProject = "{A28023F0-4D3B-4fbf-9E03-5E9DEA7EDDC0}";
		private const int MUTEX_TIMEOUT = 2000;				// operation times out after N ms

		private static rational_ide ide = null;
		private string languageCode;
		private string mailslotName;

		private EnvDTE.DTE	dte;
		VisualStudio.Dialogs.UIFeedback	progress;

		private Privaro.Test.Ft.Value.FontInfo dialogFontInfo = null;
		private Privaro.Test.Ft.Value.FontInfo bannerFontInfo = null;
		private Privaro.Test.Ft.Value.FontInfo omeFontInfo = null;
		private Privaro.Test.Ft.Value.FontInfo vpcFontInfo = null;
		private Privaro.Test.Ft.Value.FontInfo vpeFontInfo = null;

		private static int originalForegroundLockTimeout = 0;

		/// <constructor>
		/// Create an instance of rational_ide.
		/// </constructor>
		public rational_ide(EnvDTE.DTE dte){
			// The IDE and the static instance are set first, so that a failed step below still leaves
			// GetIDE returning this instance with its DTE, for the help and the client's calls.
			this.dte = dte;
			ide = this;
			// The mailslot counter must exist in shared spy memory before GetNextMailslotName
			// casts it to int, so it is seeded here under the same lock that guards the increment.
			try{
				try{
					SpyMemory.Lock();
					initLastMailSlotId();
				}finally{
					SpyMemory.Unlock();
				}
				Services.TestManager testManager = Services.TestManager.GetInstance();
				if (testManager != null) {
					try {
						testManager.EnsureRepoServer();
					} catch (Exception e) {
						MessageBox.Show(e.Message, Privaro.Test.Ft.Util.Message.Fmt("vs.testmanagererror"));
					}
				}
				TestContextClient.Create();
				this.mailslotName = GetNextMailslotName();
				RegisteredObjects objects = TestContext.GetRunningTestContext().GetRegisteredObjects();
				objects.AddPersistentObject(this.GetType().FullName, this);
				TestContext.SetMailslotName(mailslotName);
				Application.FtClientManager.CreateFtClientManager(OperatingSystem.GetIvoryInstall(), OperatingSystem.getFTJarPath(),
					mailslotName, IDE_TYPE);
			}catch( Exception e  ){
				debug.Error( "Unhandled Exception in rational_ide: {0}", e );
			}
		}
		
		/*
		 * Static method to retrieve the one and only rational_ide instance
		 */
		public static rational_ide GetIDE(){
			return ide;
		}

		/**
		 * Return a reference to the VS DTE
		 * 
		 * @return	The DTE for this IDE
		 */
		public EnvDTE.DTE GetDTE() {
			return dte;
		}

		/**
		 * Terminates the Ivory IDE
		 */
		public void Terminate() {
			if (FtDebug.DEBUG) {
				debug.Debug("rational_ide.terminate() called");
			}

			//
			// Make no more mailslot connections, and remove this mailslot file
			//
			mailslotName = null;
			Application.FtClientManager.Close();

			Services.TestManager tm = Services.TestManager.GetInstance();
			if (tm != null && tm.IsLoggedIn()) {
				tm.Logout();
			}
		}

		/**
		 * Gets the mail slot name
		 * 
		 * @return	mailslot name for this instance of the IDE
		 */
		public String GetMailslotName() {
			return this.mailslotName;
		}

		
		/**
		 * Initializes last mail slot id.
		 */
		private static void initLastMailSlotId() {
			// Seeds the counter to 0 only when absent, so a later IDE instance continues the
			// existing sequence instead of restarting it.
			if (SpyValue.pool.Get(LASTRATIONALIDEMAILSLOTID_KEY) == null) {
				SpyValue.pool.Put(LASTRATIONALIDEMAILSLOTID_KEY, 0);
			}
		}

		/**
		 * Gets the next mail slot name
		 *
		 * @return	mailslot name for the next instance of the IDE
		 */
		private String GetNextMailslotName() {
			int lastMailSlotId = -1;
			SpyMemory.Lock();
			try {
				if(FtDebug.DEBUG)
				{
					debug.debug("get the unique id for this rational_ide instance "); 
				}
				// Read and write happen inside one lock, so two instances never receive the same
				// id; the first instance gets 1.
				lastMailSlotId = (int) SpyValue.pool.Get(LASTRATIONALIDEMAILSLOTID_KEY) + 1;
				SpyValue.pool.Put(LASTRATIONALIDEMAILSLOTID_KEY, lastMailSlotId);
			} finally {
				SpyMemory.Unlock();
				if(FtDebug.DEBUG)
				{
					debug.debug("unlocked the spy memmory "); 
				}
			}

			// The suffix records whether the test manager was logged in at creation time, e.g. id
			// 3 gives "vsnet_*ide*_e3" when logged in and "vsnet_*ide*_x3" otherwise.
			Services.TestManager tm = Services.TestManager.GetInstance();
			if (tm != null && tm.IsLoggedIn()) {
				return "vsnet_*ide*_e" + lastMailSlotId;
			} else {
				return "vsnet_*ide*_x" + lastMailSlotId;
			}
		}

		/**
		 * Returns a string telling the name of this IDE
		 *
		 * @return	the IDE name (vsnet).
		 */
		public String GetIDEType() {
			return IDE_TYPE;
		}		

        /**
         * Returns whether a particular Data Store is open in the IDE
         * @param location Provides the location of the datastore
         * @return A Boolean value indicating if the Datastore is open in the IDE
         */
        public bool HasDatastore(String location)
        {
            return GetDatastore(location) != null;
        }

        /**
         * Returns the Datastore project whose path starts with the given location
         *
         * @param	location of datastore
         * 
         * @return	the datastore project, or null if none is open
         */
        private EnvDTE.Project GetDatastore(String location)
        {
            EnvDTE.Projects projects = dte.Solution.Projects;

            foreach (EnvDTE.Project project in projects)
            {
				// Only projects of the datastore kind count; the path test is a case-insensitive
				// prefix match and the first matching project in solution order wins.
				if (project.Kind == prjKindRftVsProject
					&& project.FullName.ToLower().StartsWith(location.ToLower()))
                {
					if (FtDebug.DEBUG)
					{
						debug.debug("Found data store returning bakc the same"); 
					}
					return project;
                }
            }

            return null;
        }

        /**
         * Opens a Datastore solution in the IDE
         * @param location Provides the path to the Datastore solution.
         * @param name The name of the Datastore solution.
         */
        public void AddDatastore(String location, String name)
        {
            // If null, need to find the datastore file
			if (name == null || name.Equals("")) {
                DirectoryInfo dir = new DirectoryInfo(location);
                FileInfo[] finfo = dir.GetFiles("*.rftvs");
			    if (finfo.Length == 0) {
					// No datastore file found -- nothing to do.
					return;
				} else {
                    name = finfo[0].Name;
                }
			} else if (!name.EndsWith(".rftvs")) {
				name = name + ".rftvs";
			}
            // Adds a separator only when location lacks one, so "C:\ds" and "C:\ds\" both give
            // "C:\ds\Tests.rftvs"; the path is quoted so spaces survive the command argument.
            if (location.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                dte.ExecuteCommand("file.openproject", "\"" + location + name + "\"");
            }
            else
            {
                dte.ExecuteCommand("file.openproject", "\"" + location + Path.DirectorySeparatorChar + name + "\"");
            }
		}

		private void ReadLanguageFromReg()
		{
			// languageCode starts null, so the help methods call this once; after it runs the code
			// is "" when the locale is not listed.
			languageCode = "";
			//
			// The help is loaded into the wrong language collection, 
			// Need to find out current language.
			//
			int localeID = dte.LocaleID;
			string localeidString = localeID.ToString();
			string[] id = {"1028", "1031", "1034", "1036", "1040", "1041", "1042", "1046", "2052"};
			string[] collection = {"zh_TW", "de", "", "fr", "it", "ja", "ko", "pt_BR", ""};
			for (int i = 0; i < id.Length; i++)
			{
				if (System.String.Compare (id[i], localeidString) == 0)
				{ // match !
					// Matching locales map to a dot-prefixed code, e.g. LocaleID 1036 gives ".fr"; those
					// with no collection of their own keep "".
					if (collection[i].Length > 0)
						languageCode = "." + collection[i];
					return;
				}
			}
		}

		/// <summary>
		/// Displays a UA's topic from IWD HTML help formed by concenating the topicURL
		/// with a drop of an html extension.
		/// </summary>
		/// <param name="topicURL">topicURL: the UA's name, eg., "vpe_pg.hlp"
		/// </param>
		public void OpenHelp(String topicURL) {
			if (languageCode == null)
				ReadLanguageFromReg();
			// Builds the index key as "RFT" + language + "." + topic, e.g. "RFT.fr.vpe_pg.hlp" for
			// French or "RFT.vpe_pg.hlp" for an unlisted locale.
			this.OpenHelpIndex("RFT" + languageCode + "." + topicURL);
		}
		


		public void OpenHelpIndex(String index) {
			this.dte.ExecuteCommand("Help.F1Help", index);
		}

		/// <summary>
		/// Displays a topic file in a web browser.
		/// Needs to check the language through the AP and pass it in 
		/// topicURL is the link to the help topic in the index (if the file ends with .hlp it needs to be changed to .html
		/// For instance "vpe_pg.hlp"
		/// 
		/// Test Datastore->Create an Empty Script in Windows XP:
		/// fn name ms-help://MS.VSCC.2003/IBM.RATIONAL.IVORY.USER.2003.FR/ftnet_toc/topics/vpe_pg.htm
		/// 
		/// For VS2005, fn name should look like:
		///	ms-help://MS.VSCC.v80/IBM.RATIONAL.IVORY.USER.2005.FR/ftnet_toc/topics/vpe_pg.htm
		/// </summary>
		/// <param name="topicURL">Topic to open</param>
		public void OpenHelpInBrowser(String topicURL) {
			if (languageCode == null)
				ReadLanguageFromReg();
			// Turns a ".htm" topic into ".html"; other topics pass through unchanged.
			if (topicURL != null && topicURL.EndsWith(".htm")) {
				topicURL = topicURL + "l";
			}
			// Use HX version for VS2003
			string helpfile = "";
			// Only DTE versions starting with 7 or 8 get a help URL; for any other version
			// helpfile stays empty and nothing is launched.
			if (dte.Application.Version.StartsWith("7"))
			{
				helpfile = "ms-help://MS.VSCC.2003/IBM.RATIONAL.IVORY.USER.2003" + languageCode + "/ftnet_toc/topics/" + topicURL;
			}
			else if (dte.Application.Version.StartsWith("8"))
			{
				helpfile = "ms-help://MS.VSCC.v80/IBM.RATIONAL.IVORY.USER.2005" + languageCode + "/ftnet_toc/topics/" + topicURL;
			}
			// Quotes are stripped from the URL so it stays a single quoted argument to mshta.
			if (!helpfile.Equals(""))
				OperatingSystem.Exec("mshta \"" + helpfile.Replace("\"", "") + "\"", ".");
		}

		/// <summary>
		/// Save the specified files
		/// </summary>
		/// <param name="fileNames">Array of file names</param>
		public void SaveFiles(String[] fileNames) {
			// A null or empty array saves nothing.
			int count = (fileNames != null) ? fileNames.Length : 0;
			if (count > 0) {
				EnvDTE.Documents docs = dte.Documents;
				foreach (EnvDTE.Document doc in docs) {
					//saves only the document that was specified.
					string filename = doc.FullName;
					if (filename != null) {
						for (int i = 0; i < count; i++) {
							// Names must match FullName exactly, case included; already saved
							// documents are skipped.
							if (filename.Equals(fileNames[i]) && !doc.Saved) {
								doc.Save(filename);
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Refresh the source code control module based on a list of project paths
		/// </summary>
		/// <param name="fileNames">(array) list of project paths</param>
		public void Refresh(String[] fileNames) {
			// The argument is not consulted; the whole source control status is refreshed.
			Automation automation = new Automation();
			automation.SourceCodeControlRefreshStatus();
		}

		/// <summary>
		/// Refresh the source code control module for the given directory
		/// </summary>
		/// <param name="folderName">folder name</param>
		public void RefreshFolder(String folderName){
			Automation automation = new Automation();
			automation.SourceCodeControlRefreshStatus();
		}

		/// <summary>
		/// Update log in data store.
		/// </summary>
		/// <param name="logFolder">log folder in datastore</param>
		public void UpdateLog(String logFolder){
		}


		/// <summary>
		/// This needs to be called after a test has been run to all the DevStudio to come back to 
		/// the front
		/// 
		/// Maybe would need a different method for when a particular data store is open and the
		/// request comes from the wrong one, but that's too complicated logic -- we need a simpler one 
		/// that forces it to become the active one by closing whichever one is open for whatever 
		/// reason and comes up as open
		/// </summary>
		public void Activate() {
			if (FtDebug.DEBUG){
				debug.debug("This is to handle the case where the IDE is already running but needs to be activated. "); 
			}
			IDEModes.GetInstance().Activate();
		}
		
		/// <summary>
		/// Notifies the IDE that a playback was started
		/// </summary>
		public void ScriptStarted() {
			if (FtDebug.DEBUG){
				debug.debug("Notify the IDE that a playback was started");
			}
			IDEModes.GetInstance().SetToPlayback();
		}

		/// <summary>
		/// Notifies the IDE that recording was started after a pause
		/// </summary>
		public void SetRecordMode() {
			if (FtDebug.DEBUG){
				debug.debug("Notifies the IDE that recording was started after a pause");
			}
			IDEModes.GetInstance().SetToRecord();
		}

		/// <summary>
		/// Open the script at fileName
		/// </summary>
		/// <param name="fileName">the script file name to open</param>
        public void OpenFile(String fileName)
        {
            try
            {
                // The primary view kind asks for the default view; a failure to open is shown to the
                // user and thrown on to the caller, leaving the IDE unchanged.
                Window window = dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, fileName);
                window.Visible = true;
            }
            catch (System.Exception e)
            {
                new UIMessage().ShowError(e.Message);
                throw;
            }
        }

		/// <summary>
		/// Open the script at fileName and goto line based on line number
		/// </summary>
		/// <param name="fileName">the script file name to open</param>
		/// <param name="lineNumber">script will go to this line number</param>
		public void OpenFile(String fileName, int lineNumber) 
		{
			OpenFile(fileName);
			// The file just opened is the active document; a file that failed to open has thrown.
			TextSelection textSelection = (TextSelection)dte.ActiveDocument.Selection;
			textSelection.GotoLine(lineNumber, true);
		}

		public void RecordNewScript(String datastore, String script) 
		{
			// Only one new-script wizard may be open; a second request is dropped.
			if (Script.NewScriptWizard.IsNewScriptWizardOpen())
			{
				return;
			}
			// Selection runs on the calling thread so the command on the worker thread acts on the
			// selected datastore; with no datastore found the worker starts the new-datastore
			// command instead.
			bool fHasDatastore = true;
			if (datastore == null)
			{
				fHasDatastore = SelectFirstDatastore();
			} 
			else
			{
				fHasDatastore = SelectDatastore(datastore);
			}

			ClzRecordNewScript crns = new ClzRecordNewScript(datastore, script, fHasDatastore);
			// The command runs on a separate thread so this call returns without waiting for the
			// wizard.
			System.Threading.Thread t = new System.Threading.Thread(new ThreadStart(crns.Run));
			t.Start();
		}

		public void CreateNewScript(String datastore) 
		{
			if (Script.NewScriptWizard.IsNewScriptWizardOpen())
			{
				return;
			}
			bool fHasDatastore = true;
			if (datastore == null)
			{
				fHasDatastore = SelectFirstDatastore();
			} 
			else
			{
				fHasDatastore = SelectDatastore(datastore);
			}

			ClzCreateNewScript ccns = new ClzCreateNewScript(datastore, fHasDatastore);
			System.Threading.Thread t = new System.Threading.Thread(new ThreadStart(ccns.Run));
			t.Start();
		}

		/// <summary>
		/// Holds the arguments for the worker thread; only fHasDatastore affects which command
		/// runs.
		/// </summary>
		private class ClzRecordNewScript
		{
			private String datastore;
			private String script;
			private bool fHasDatastore;

			public ClzRecordNewScript(String datastore, String script, bool fHasDatastore)
			{
				this.datastore = datastore;
				this.script = script;
				this.fHasDatastore = fHasDatastore;
			}

			public void Run()
			{
				if (FtDebug.DEBUG)
				{
					debug.debug("Record New Script "); 
				}
				if (fHasDatastore)
				{
					// Reaches the IDE through the static instance, which the constructor sets
					// first.
					rational_ide.GetIDE().GetDTE().ExecuteCommand("File.AddScriptUsingRecorder", "");
				}
				else 
				{
					rational_ide.GetIDE().GetDTE().ExecuteCommand("Project.NewDatastore", "");
				}
			}
		}

		private class ClzCreateNewScript
		{
			private String datastore;
			private bool fHasDatastore;

			public ClzCreateNewScript(String datastore, bool fHasDatastore)
			{
				this.datastore = datastore;
				this.fHasDatastore = fHasDatastore;
			}

			public void Run()
			{
				if (fHasDatastore)
				{
					rational_ide.GetIDE().GetDTE().ExecuteCommand("File.AddEmptyScript", "");
				}
				else 
				{
					rational_ide.GetIDE().GetDTE().ExecuteCommand("Project.NewDatastore", "");
				}
			}
		}

		/// <summary>
		/// Makes a project, whose path contains the path in the parameter <CODE>datastore</CODE>> active.
		/// </summary>
		/// <param name="datastore">(string) The project path which would be part of the project to be selected.</param>
		/// <returns>(bool) true / false indicating whether the Datastore with the given project path was selected or not.</returns>
		private bool SelectDatastore(String datastore)
		{
			// The project tree window is activated first because its UIHierarchy object is used
			// below to select the item.
			EnvDTE.Window w = dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
			w.Activate();

			EnvDTE.Project dataStore = this.GetDatastore(datastore);
			if (dataStore == null)
			{
				return false;
			}

			EnvDTE.Solution sln;
			EnvDTE.UIHierarchy uih;
			EnvDTE.UIHierarchyItem uihi;

			sln = dte.Solution;
			uih = (EnvDTE.UIHierarchy) w.Object;
			// The hierarchy path is the solution name without extension, a backslash, then the
			// project name, e.g. "Tests.sln" with project "DS1" gives "Tests\DS1".
			uihi = uih.GetItem(GetName(sln.FullName) + "\\" + dataStore.Name);
			uihi.Select(EnvDTE.vsUISelectionType.vsUISelectionTypeSelect);
			return true;
		}

		/// <summary>
		/// Makes the 1st Datastore, in the project tree, active.
		/// </summary>
		/// <returns>(bool) true / false indicating whether the1st Datastore was selected or not.</returns>
		private bool SelectFirstDatastore()
		{
			EnvDTE.Window w = dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
			w.Activate();

			EnvDTE.Projects projects = dte.Solution.Projects;
			EnvDTE.Project dataStore = null;
         
			// Picks the first datastore-kind project in solution order, ignoring location.
			foreach (EnvDTE.Project project in projects)
			{
				if (project.Kind == prjKindRftVsProject)
				{
					dataStore = project;
					break;
				}
			}

			if (dataStore == null)
			{
				return false;
			}

			EnvDTE.Solution sln;
			EnvDTE.UIHierarchy uih;
			EnvDTE.UIHierarchyItem uihi;

			sln = dte.Solution;
			uih = (EnvDTE.UIHierarchy) w.Object;
			uihi = uih.GetItem(GetName(sln.FileName) + "\\" + dataStore.Name);
			uihi.Select(EnvDTE.vsUISelectionType.vsUISelectionTypeSelect);
			return true;
		}

		/// <summary>
		/// Returns the file name with its last extension removed, e.g. "C:\a\Tests.sln" gives
		/// "Tests"; a name without a dot is returned whole.
		/// </summary>
		private String GetName(String name)
		{
			FileInfo fi = new FileInfo(name);
			name = fi.Name;
			int i = name.LastIndexOf('.');
			if (i != -1)
				return name.Substring(0, i);
			else
				return name;
		}

		/// <summary>
		/// Notifies changes made in the Font Settings
		/// </summary>
		public void FontChange() { 
			if (FtDebug.DEBUG) {
				debug.Verbose("fontChange");
			}
			// Every connected client is told, so each can re-read the font getters below.
			foreach (Application.rational_ft_client client in Application.FtClientManager.GetAllClients()) {
				client.FontChange();
            }            
		}

		
		#region Fonts, log and open datapools
		public Value.FontInfo GetDialogFont() { 
			return this.dialogFontInfo;
		}
		
		public void SetDialogFont(Value.FontInfo dialogFontInfo) { 
			this.dialogFontInfo = dialogFontInfo;
		}
		
		public Value.FontInfo GetBannerFont() { 
			return this.bannerFontInfo;
		}
		
		public void SetBannerFont(Value.FontInfo bannerFontInfo) { 
			this.bannerFontInfo = bannerFontInfo;
		}
		
		public Value.FontInfo GetTextFont() { 
			// The editor font is read live from the IDE settings rather than cached like the other
			// fonts.
			EnvDTE.Properties props = dte.get_Properties("FontsAndColors", "TextEditor");
			EnvDTE.Property familyProp = props.Item("FontFamily");

			EnvDTE.Property sizeProp = props.Item("FontSize");
			String size = sizeProp.Value.ToString();	// size is string
			String fname = familyProp.Value.ToString();
			// FontSize arrives as an object and is parsed through its string form; style is always
			// 0.
			int isize = int.Parse(size);
			Value.FontInfo fi = new
				Value.FontInfo(fname,
				               Sys.Graphical.FontStyles.PLAIN,
				               isize);
			return fi;
		}
		
		public Value.FontInfo GetOMEFont() { 
			return this.omeFontInfo;
		}
		
		public void SetOMEFont(Value.FontInfo omeFontInfo) { 
			this.omeFontInfo = omeFontInfo;
		}
		
		public Value.FontInfo GetVPEFont() { 
			return this.vpeFontInfo;
		}
		
		public void SetVPEFont(Value.FontInfo vpeFontInfo) { 
			this.vpeFontInfo = vpeFontInfo;
		}
		
		public Value.FontInfo GetVPCFont() { 
			return this.vpcFontInfo;
		}
		
		public void SetVPCFont(Value.FontInfo vpcFontInfo) { 
			this.vpcFontInfo = vpcFontInfo;
		}
		public void PrintToLog(String facility, String message, int level) 
		{
		}
		public bool IsDatapoolOpenInIDE(String datapoolFileName) 
		{
			Datapool.DatapoolFactory df = Datapool.DatapoolFactory.Get();
			// Returns false when no datapool factory exists.
			return df != null && df.IsDatapoolInCache(datapoolFileName);
		}

		#endregion

		#region Long operations
		
		public void SetOperationStarted() {
			try {	
				// The previous foreground lock timeout is kept in a static so
				// SetOperationCompleted can restore it; zero is set so windows can come to the
				// front during the operation.
				originalForegroundLockTimeout =
					Privaro.Test.Ft.Sys.OperatingSystem.GetForegroundLockTimeout();
				if (originalForegroundLockTimeout > 0) {
					Privaro.Test.Ft.Sys.OperatingSystem.SetForegroundLockTimeout(0);
				}
			} catch (Exception) {	
				// don't really care
				originalForegroundLockTimeout = 0;
			}
			// A fresh feedback object replaces any earlier one; only the latest is closed on
			// completion.
			progress = new Privaro.Test.Ft.VisualStudio.Dialogs.UIFeedback();
			progress.BeginTask(Privaro.Test.Ft.Util.Message.Fmt("vs.progress.pleasewait"), -1);	
		}
		
		public void SetOperationCompleted() {
			if (progress != null) {
				progress.Done();
			}
			// Restores only a positive saved value, matching the condition under which it was
			// changed.
			if (originalForegroundLockTimeout > 0) {
				try {	
					Privaro.Test.Ft.Sys.OperatingSystem.SetForegroundLockTimeout(originalForegroundLockTimeout);
				} catch (Exception) {	
					// don't really care
				}
			}
		}
		#endregion
	}
}
