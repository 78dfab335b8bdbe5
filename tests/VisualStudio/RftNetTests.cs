using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using EnvDTE;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Sys.Graphical;
using Privaro.Test.Ft.Tests.Cm;
using Privaro.Test.Ft.Tests.Runtime;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Value;
using Privaro.Test.Ft.VisualStudio;
using StandIn.VisualStudio;
using Xunit;
using OperatingSystem = Privaro.Test.Ft.Sys.OperatingSystem;

namespace Privaro.Test.Ft.Tests.VisualStudio
{
	/// <summary>
	/// The add-in as the IDE's package drives it: RftNet made and started on the Visual Studio
	/// stand-in over a solution folder, then called for each command, and rational_ide called back
	/// as the tool's client does. The user's profile is a temporary folder of this run.
	/// </summary>
	[Collection("UI")]
	public class RftNetTests : IDisposable
	{
		/// <summary>
		/// The values passed to SetIDEStateValues, in the order run, record, debug. The assertions
		/// show HIDE hides the main window and MINIMIZE leaves it iconic.
		/// </summary>
		private const int NONE = 2, MINIMIZE = 3, HIDE = 4;
		/// <summary>
		/// Static and named with a new GUID, so every test of this class in one process shares a
		/// profile that no other run shares.
		/// </summary>
		private static readonly string profile = Path.Combine(Path.GetTempPath(), "ft-profile-" + Guid.NewGuid().ToString("N"));
		private readonly SolutionFolder folder = new SolutionFolder();
		private readonly string datastore;
		private readonly DevEnv ide;
		private readonly RftNet rftNet = new RftNet();

		static RftNetTests()
		{
			// This is set in the static constructor so it is in place before any instance creates
			// an RftNet or reads preferences.
			Environment.SetEnvironmentVariable("APPDATA", profile);
		}

		public RftNetTests()
		{
			datastore = Path.Combine(folder.Path, "Tests");
			// Registered before the DevEnv is made over the folder, and the recording test expects
			// it in Solution Explorer as <solution>\Tests.
			new CreateDatastoreService(null, new NullActionMonitor()).register(datastore, "Tests", false, true);
			ide = new DevEnv(folder.Path);
			// The package is assigned before Init, the same order the samples test follows.
			ide.Package = rftNet;
			rftNet.Init(ide.Dte);
		}

		public void Dispose()
		{
			// Environment variables are process-wide, so a login left here would carry into the
			// next test.
			Environment.SetEnvironmentVariable(TestManager.REPOSITORY_SETTING, null);
			Environment.SetEnvironmentVariable(TestManager.USER_SETTING, null);
			folder.Dispose();
		}

		private string LogInToTestManager()
		{
			string repository = Path.Combine(folder.Path, "repository");
			Environment.SetEnvironmentVariable(TestManager.REPOSITORY_SETTING, repository);
			Environment.SetEnvironmentVariable(TestManager.USER_SETTING, "tester");
			return repository;
		}

		/// <summary>The font as the client reads it: name, style and size.</summary>
		private static string Described(FontInfo font)
		{
			string text = "";
			// The fields are read by reflection as non-public instance fields in this fixed order,
			// each with a leading space that Trim removes. For example, Tahoma, 1 and 10 give
			// "Tahoma 1 10".
			foreach (string field in new string[] { "name", "style", "size" })
				text += " " + typeof(FontInfo).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(font);
			return text.Trim();
		}

		[Fact]
		public void TheHostStartsTheAddInRunsEachCommandAndTerminatesIt()
		{
			string repository = LogInToTestManager();
			StringWriter output = new StringWriter();
			// Expected output, line by line: IsLoggedIn gives True and the blank line prints
			// nothing. GetIDEStateDefaults prints its three out values as "1 1 2". SetColor takes
			// "a key" as one argument but fails to parse x. NoSuchCommand is reported with its
			// argument count.
			Host.Run(folder.Path, new StringReader("IsLoggedIn\n\nGetIDEStateDefaults\nSetColor \"a key\" 1 2 x\nNoSuchCommand 1\n"), output);
			Assert.Equal("True\n1 1 2\nerror: Input string was not in a correct format.\nerror: no RftNet member NoSuchCommand takes 1 arguments\n",
				output.ToString().Replace("\r", ""));
			// Init started the test-management repository, Terminate logged out and closed the mail slot
			Assert.True(Directory.Exists(repository));
			Assert.False(TestManager.GetInstance().IsLoggedIn());
			Assert.Null(rational_ide.GetIDE().GetMailslotName());
		}

		[Fact]
		public void TheDatastoreCreateDatastoreMakesJoinsTheSolutionAndClientLinesCallTheIDE()
		{
			string shop = Path.Combine(folder.Path, "Shop");
			StringWriter output = new StringWriter();
			// The "client " prefix sends a line to IRational_ide instead of RftNet. SaveFiles
			// splits a,b into an array and prints nothing, so the expected output has four lines
			// for five commands.
			Host.Run(folder.Path, new StringReader("CreateDatastore " + shop + " Shop true\nclient HasDatastore " + shop
				+ "\nclient GetIDEType\nclient SaveFiles a,b\nclient NoSuchCall\n"), output);
			Assert.Equal("True\nTrue\nvsnet\nerror: no IRational_ide member NoSuchCall takes 0 arguments\n", output.ToString().Replace("\r", ""));
		}

		[Fact]
		public void TheCommandsTheStandInDoesNotCarryOutAreSaidWithTheHelpTopicOrTheSelection()
		{
			string said = Privaro.Test.Ft.Tests.Assets.Workspace.Shown(() =>
			{
				rational_ide.GetIDE().OpenHelp("vpe_pg.hlp");
				rational_ide.GetIDE().RecordNewScript(datastore, "Script3");
				// The recording command arrives on another thread, so this polls up to 200 times
				// every 50 ms (10 s) for both commands.
				for (int wait = 0; wait < 200 && ide.Commands.Count < 2; wait++)
					System.Threading.Thread.Sleep(50);
			});
			Assert.Equal("[visual studio] would show the help topic RFT.vpe_pg.hlp\n[visual studio] would run File.AddScriptUsingRecorder, with "
				+ folder.Name + "\\Tests selected in Solution Explorer\n", said.Replace("\r", ""));
		}

		[Fact]
		public void DebugAndRunPlayTheActiveScriptWithTheirOwnIDEModes()
		{
			// Dots in the script name become directory separators. The source is then
			// …\Privaro\Test\Ft\Tests\Log\ManualVerificationPoints.cs, and its definition has the
			// same path under resources with .rftdef.
			const string script = "Privaro.Test.Ft.Tests.Log.ManualVerificationPoints";
			string samples = Playback.CopySamples();
			// A project file whose Build target is empty.
			File.WriteAllText(Path.Combine(samples, "Samples.rftvs"), "<Project><Target Name=\"Build\" /></Project>");
			string definition = Path.Combine(samples, "resources", script.Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
			Directory.CreateDirectory(Path.GetDirectoryName(definition));
			File.WriteAllText(definition, "<ScriptDefinition language=\"cs\"><Map></Map></ScriptDefinition>");
			string source = Path.Combine(samples, script.Replace('.', Path.DirectorySeparatorChar) + ".cs");
			Directory.CreateDirectory(Path.GetDirectoryName(source));
			File.WriteAllText(source, "");
			DevEnv samplesIde = new DevEnv(samples);
			samplesIde.Package = rftNet;
			rftNet.Init(samplesIde.Dte);
			samplesIde.Dte.ExecuteCommand("File.OpenFile", source);
			IntPtr main = (IntPtr) samplesIde.Dte.MainWindow.HWnd;
			int run, record, debug;
			rftNet.GetIDEStateValues(out run, out record, out debug);
			// Run is set to hide and debug to minimize, while record keeps its current value.
			rftNet.SetIDEStateValues(HIDE, record, MINIMIZE);
			try
			{
				foreach (string log in new string[] { "debugged", "run" })
				{
					// Each pass answers the log-name wizard with the pass's own name, so each log
					// lands in its own folder under samples_logs.
					using (ModalDriver driver = new ModalDriver())
					{
						driver.Answer(wizard =>
						{
							ModalDriver.Find(wizard, "textBoxLogName").Text = log;
							ModalDriver.Click(wizard, "finishButton");
						});
						if (log == "run")
							rftNet.Run();
						else
							rftNet.Debug();
					}
					// minimized for debugging and left so; hidden for the run and shown again
					Assert.Equal(log == "debugged", Win32Layer.IsIconic(main));
					Assert.True(Win32Layer.IsWindowVisible(main));
					Assert.Contains("Script end " + script, File.ReadAllText(Path.Combine(samples + "_logs", log, RunLog.LOG_FILE)));
				}
			}
			finally
			{
				rftNet.SetIDEStateValues(run, record, debug);
			}
		}

		[Fact]
		public void RunBuildsTheNewDatastoresProjectEachTimeAndPlaysItsScriptButNotAfterAFailedBuild()
		{
			// The script's only effect is a warning "played", which is what each log is checked
			// for.
			string source = folder.AddFile("Tests/Script1.vb", "Public Class Script1\nInherits Privaro.Test.Ft.Script.RationalTestScript\n"
				+ "Public Function TestMain(ByVal args() As Object) As Object\nLogWarning(\"played\")\nReturn Nothing\nEnd Function\nEnd Class\n");
			folder.AddFile("Tests/resources/Script1.rftdef", "<ScriptDefinition language=\"vb\"><Map></Map></ScriptDefinition>");
			// Tab-separated option turning the log viewer off.
			folder.AddFile("Tests/options.rftopt", "rt.bring_up_logviewer\tfalse\n");
			ide.Dte.ExecuteCommand("File.OpenFile", source);
			foreach (string log in new string[] { "first", "second" })
			{
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(wizard =>
					{
						ModalDriver.Find(wizard, "textBoxLogName").Text = log;
						ModalDriver.Click(wizard, "finishButton");
					});
					rftNet.Run();
				}
				Assert.Contains("WARNING\tplayed", File.ReadAllText(Path.Combine(datastore + "_logs", log, RunLog.LOG_FILE)));
			}
			// An unterminated class, so the datastore's project no longer compiles when Run is
			// called under a driver with no answer queued.
			folder.AddFile("Tests/Broken.vb", "Public Class Broken\n");
			using (new ModalDriver())
				rftNet.Run();
		}

		[Fact]
		public void TheClientOpensFilesAndDatastoresAndStartsNewScriptsInTheIDE()
		{
			string script = folder.AddFile("Tests/Script1.vb", "one\ntwo\nthree\n");
			rational_ide client = rational_ide.GetIDE();
			client.OpenFile(script, 3);
			Assert.Equal(script, ide.Dte.ActiveDocument.FullName);
			TextSelection selection = (TextSelection) ide.Dte.ActiveDocument.Selection;
			Assert.Equal("three", selection.Text);
			selection.ReplaceText("three", "3", 0);
			client.SaveFiles(new string[] { script });
			Assert.Equal("one\ntwo\n3\n", File.ReadAllText(script));
			// a file that cannot be opened is reported to the user and the client, the caret stays
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "OK"));
				Assert.ThrowsAny<Exception>(() => client.OpenFile(Path.Combine(datastore, "Missing.vb"), 1));
			}
			Assert.Equal(3, selection.TopPoint.Line);

			string other = Path.Combine(folder.Path, "Other");
			Assert.False(client.HasDatastore(other));
			folder.AddDatastore("Other");
			// The project file is written first. HasDatastore is false until AddDatastore joins it
			// to the solution.
			client.AddDatastore(other, null);
			Assert.True(client.HasDatastore(other));

			// the new script's command runs on a worker thread, on the datastore selected, or makes one
			client.CreateNewScript(other);
			// "None" has no datastore, so the expected commands are File.AddEmptyScript with Other
			// selected and Project.NewDatastore. Both run on a worker thread, so the loop below
			// waits up to 10 s.
			client.RecordNewScript(Path.Combine(folder.Path, "None"), "Script2");
			DateTime end = DateTime.Now.AddSeconds(10);
			while (ide.Commands.Count < 2 && DateTime.Now < end)
				System.Threading.Thread.Sleep(50);
			UIHierarchy solution = (UIHierarchy) ide.Dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer).Object;
			Assert.True(solution.GetItem(folder.Name + "\\Other").IsSelected);
			Assert.Contains("File.AddEmptyScript", ide.Commands);
			Assert.Contains("Project.NewDatastore", ide.Commands);
		}

		[Fact]
		public void TheClientsOperationsAndPlaybackStepTheIDEAside()
		{
			rational_ide client = rational_ide.GetIDE();
			// SetOperationStarted zeroes the foreground lock timeout and SetOperationCompleted
			// puts back the 5000 that was in place.
			OperatingSystem.SetForegroundLockTimeout(5000);
			client.SetOperationStarted();
			Assert.Equal(0, OperatingSystem.GetForegroundLockTimeout());
			client.SetOperationCompleted();
			Assert.Equal(5000, OperatingSystem.GetForegroundLockTimeout());

			IntPtr main = (IntPtr) ide.Dte.MainWindow.HWnd;
			int run, record, debug;
			rftNet.GetIDEStateValues(out run, out record, out debug);
			// With run HIDE and record MINIMIZE: ScriptStarted hides the main window,
			// SetToAfterPlaybackMode shows it again, and SetRecordMode minimizes it. Activate then
			// brings the main window forward from Solution Explorer.
			rftNet.SetIDEStateValues(HIDE, MINIMIZE, NONE);
			try
			{
				client.ScriptStarted();
				Assert.False(Win32Layer.IsWindowVisible(main));
				rftNet.SetToAfterPlaybackMode();
				Assert.True(Win32Layer.IsWindowVisible(main));
				client.SetRecordMode();
				Assert.True(Win32Layer.IsIconic(main));
				ide.Dte.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer).Activate();
				client.Activate();
				Assert.Equal("Microsoft Visual Studio", ide.ActiveWindow);
			}
			finally
			{
				rftNet.SetIDEStateValues(run, record, debug);
			}
		}

		[Fact]
		public void HelpTopicsAreLookedUpInTheCollectionOfTheIDEsLanguage()
		{
			// Windows locale IDs for French, Spanish and US English. Init is called again after
			// each change, and only French gets the "fr." collection, while the others fall back
			// to plain RFT.
			foreach (int locale in new int[] { 1036, 1034, 1033 })
			{
				ide.LocaleID = locale;
				rftNet.Init(ide.Dte);
				rational_ide.GetIDE().OpenHelp("vpe_pg.hlp");
			}
			Assert.Equal(new string[] { "Help.F1Help RFT.fr.vpe_pg.hlp", "Help.F1Help RFT.vpe_pg.hlp", "Help.F1Help RFT.vpe_pg.hlp" }, ide.Commands.ToArray());
		}

		[Fact]
		public void TheDialogFontsSetForTheClientAndTheEditorsFont()
		{
			// Only four fonts are set. The banner font follows the dialog font with style 1 and
			// size one larger (9 gives 10), and the text font stays Courier New 10.
			rftNet.SetDialogFont("Tahoma", 9);
			rftNet.SetOMEFont("Arial", 8);
			rftNet.SetVPCFont("Verdana", 11);
			rftNet.SetVPEFont("Courier", 12);
			rational_ide client = rational_ide.GetIDE();
			Assert.Equal("Tahoma 0 9", Described(client.GetDialogFont()));
			Assert.Equal("Tahoma 1 10", Described(client.GetBannerFont()));
			Assert.Equal("Arial 0 8", Described(client.GetOMEFont()));
			Assert.Equal("Verdana 0 11", Described(client.GetVPCFont()));
			Assert.Equal("Courier 0 12", Described(client.GetVPEFont()));
			Assert.Equal("Courier New 0 10", Described(client.GetTextFont()));
		}

		[Fact]
		public void ColoursAreSetAndReadBackAsTheirThreeChannels()
		{
			// A unique key, so the colour can only come from this test's save. Save followed by
			// Load reads it back from storage, and a key with no default reads as 0,0,0.
			string key = "test." + Guid.NewGuid().ToString("N");
			byte red, green, blue;
			rftNet.LoadColorPrefs();
			rftNet.SetColor(key, 10, 20, 30);
			rftNet.SaveColorPrefs();
			rftNet.LoadColorPrefs();
			rftNet.GetColor(key, out red, out green, out blue);
			Assert.Equal(new byte[] { 10, 20, 30 }, new byte[] { red, green, blue });
			rftNet.GetDefaultColor(key, out red, out green, out blue);
			Assert.Equal(new byte[] { 0, 0, 0 }, new byte[] { red, green, blue });
		}

		[Fact]
		public void AutomaticEnablementIsStoredAtOnceAndItsDefaultIsTheDefinitions()
		{
			bool enabled, byDefault;
			// The setting must reach the user preference file at once while the default stays
			// true. It is set back to true at the end, but not in a finally block.
			rftNet.SetAutomaticEnablement(false);
			rftNet.GetAutomaticEnablement(out enabled);
			rftNet.GetDefaultAutomaticEnablement(out byDefault);
			Assert.False(enabled);
			Assert.True(byDefault);
			Assert.Contains("rt.automatic_enablement", File.ReadAllText(Path.Combine(PreferenceFile.GetUserFolder(), OptionDefaults.USER_FILE)));
			rftNet.SetAutomaticEnablement(true);
		}
	}

	/// <summary>The datastore's script template through RftNet, under source control.</summary>
	[Collection("UI")]
	public class RftNetTemplateTests : SnapshotView
	{
		[Fact]
		public void ATemplateUnderSourceControlIsStoredOnlyOnceCheckedOut()
		{
			// root and datastore come from SnapshotView, so the template lives in a
			// source-controlled view.
			RftNet rftNet = new RftNet();
			DevEnv ide = new DevEnv(root);
			rftNet.Init(ide.Dte);
			rftNet.InitTemplateManager(datastore, "vb");
			Assert.Equal("Script", rftNet.GetFirstTemplateType());
			Assert.Null(rftNet.GetNextTemplateType());
			string original = rftNet.GetDefaultTemplateText("Script");
			Assert.Equal(original, rftNet.GetTemplateText("Script"));
			rftNet.OpenTemplateInEditor("Script");
			string template = ide.Dte.ActiveDocument.FullName;
			// Once the opened template is under source control, storing new text has to deal with
			// its checked-in state.
			new CMFileTransaction(template).AddToClearCase("", false, false);
			// The first prompt is refused and the second accepted. Afterwards the file is checked
			// out to this user and holds only the "Yes" text, and the default template is
			// unchanged.
			foreach (string answer in new string[] { "No", "Yes" })
			{
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(box => ModalDriver.Click(box, answer));
					rftNet.SetTemplateText("Script", "' " + answer);
				}
			}
			Assert.True(State(template).IsCheckedOutSelf());
			Assert.Equal("' Yes", rftNet.GetTemplateText("Script"));
			Assert.Equal(original, rftNet.GetDefaultTemplateText("Script"));
		}
	}
}
