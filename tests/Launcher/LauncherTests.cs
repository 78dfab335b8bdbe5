using System;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Tests.Runtime;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Launcher;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests.Launcher
{
	/// <summary>
	/// Launching a script as the IDE does: the launcher wizard asks for the log and the playback
	/// options, the service gives the runner's command line, and the runner plays the script with it.
	/// The user's profile is a temporary folder of this run.
	/// </summary>
	[Collection("UI")]
	public class LauncherTests
	{
		private const string SCRIPT = "Privaro.Test.Ft.Tests.Log.ManualVerificationPoints";
		private static readonly string profile = Path.Combine(Path.GetTempPath(), "ft-profile-" + Guid.NewGuid().ToString("N"));

		static LauncherTests()
		{
			Environment.SetEnvironmentVariable("APPDATA", profile);
		}

		/// <summary>The samples' datastore with the test's script, whose datapool exists, so that it can be iterated.</summary>
		private static string Datastore()
		{
			string datastore = Playback.CopySamples();
			string definition = Path.Combine(datastore, "resources", SCRIPT.Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
			Directory.CreateDirectory(Path.GetDirectoryName(definition));
			File.WriteAllText(definition, "<ScriptDefinition language=\"cs\"><Map></Map><Datapool>orders.rftdp</Datapool></ScriptDefinition>");
			DatapoolFactory.Get().SaveAs(DatapoolFactory.Get().ConstructDatapool(), new FileInfo(Path.Combine(datastore, "orders.rftdp")));
			new IDEModes(new DevEnv(datastore).Dte);
			return datastore;
		}

		/// <summary>The runner's command line that the service gives once the wizard is answered.</summary>
		private static string Launch(string datastore, Action<Form> answer)
		{
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(answer);
				return new ScriptLauncherService(new UIMessage(), new ScriptLauncherWizard())
					.GetRationalFtArguments(null, datastore, Path.GetFileName(datastore), SCRIPT);
			}
		}

		/// <summary>Plays the script back with the command line; gives the log it wrote.</summary>
		private static string Run(string datastore, string commandLine, string log, int exit)
		{
			Assert.Equal(exit, ScriptRunner.Run(commandLine.Split(' ')));
			return File.ReadAllText(Path.Combine(datastore + "_logs", log, RunLog.LOG_FILE));
		}

		[Fact]
		public void ANewLogWithIterationsAndScriptArguments()
		{
			string datastore = Datastore();
			string command = Launch(datastore, wizard =>
			{
				Assert.Equal(SCRIPT, ModalDriver.Find(wizard, "textBoxLogName").Text);
				ModalDriver.Find(wizard, "textBoxLogName").Text = "first run";
				Assert.False(ModalDriver.Find(wizard, "finishButton").Enabled);
				ModalDriver.Find(wizard, "textBoxLogName").Text = "first_run";
				ModalDriver.Click(wizard, "nextButton");
				ModalDriver.Find(wizard, "comboProgramArgs").Text = "sold Total";
				ModalDriver.Find(wizard, "comboBoxIterationCount").Text = "2";
				((CheckBox) ModalDriver.Find(wizard, "chkInteractive")).Checked = false;
				ModalDriver.Click(wizard, "finishButton");
			});
			Assert.Equal("-datastore " + datastore + " -log first_run -script " + SCRIPT + " -iterations 2 -interactive false -args sold Total", command);
			string log = Run(datastore, command, "first_run", 0);
			// the first iteration makes the baseline, which the second passes
			Assert.Contains("Verification point Total: baseline created", log);
			Assert.Contains("Verification point Total passed", log);
		}

		[Fact]
		public void AnExistingLogIsPickedFromTheList()
		{
			string datastore = Datastore();
			int exit;
			Playback.Run(datastore, SCRIPT, out exit, "sold", "Total");
			Directory.CreateDirectory(Path.Combine(datastore + "_logs", "no log"));
			string command = Launch(datastore, wizard =>
			{
				ListView logs = (ListView) ModalDriver.Find(wizard, "listViewLogs");
				Assert.Equal(1, logs.Items.Count);
				logs.Items[0].Selected = true;
				Assert.Equal("run", ModalDriver.Find(wizard, "textBoxLogName").Text);
				ModalDriver.Click(wizard, "nextButton");
				((CheckBox) ModalDriver.Find(wizard, "chkInteractive")).Checked = false;
				ModalDriver.Click(wizard, "backButton");
				ModalDriver.Click(wizard, "nextButton");
				// shown again, the page keeps one list of counts and describes the run mode chosen
				ComboBox counts = (ComboBox) ModalDriver.Find(wizard, "comboBoxIterationCount");
				Assert.Equal(38, counts.Items.Count);
				Assert.Equal("Playback runs unattended; failures are written to the log without asking.", ModalDriver.Find(wizard, "chkInteractiveDesc").Text);
				counts.Text = "Al";
				ModalDriver.Find(wizard, "comboProgramArgs").Text = "returned Total";
				ModalDriver.Click(wizard, "finishButton");
			});
			// "Al" is not yet "All": the count stays as it was
			Assert.Equal("-datastore " + datastore + " -log run -script " + SCRIPT + " -iterations 1 -interactive false -args returned Total", command);
			Assert.Contains("Verification point Total failed", Run(datastore, command, "run", 1));
		}
	}
}
