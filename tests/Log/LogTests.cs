using System;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Tests.Runtime;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Log;
using Xunit;

namespace Privaro.Test.Ft.Tests.Log
{
	/// <summary>What a run leaves in its log folder, opened from the IDE: the failed VPs' comparator and the screen snapshot.</summary>
	[Collection("UI")]
	public class LogTests
	{
		private const string SCRIPT = "Privaro.Test.Ft.Tests.Log.ManualVerificationPoints";

		/// <summary>
		/// A log of the runner's whose named manual VPs failed: a first run makes their baselines,
		/// a second with other values fails them.
		/// </summary>
		private static string LogWithFailedVPs(params string[] vps)
		{
			string datastore = Playback.CopySamples();
			string definition = Path.Combine(datastore, "resources", SCRIPT.Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
			Directory.CreateDirectory(Path.GetDirectoryName(definition));
			File.WriteAllText(definition, "<ScriptDefinition language=\"cs\"><Map></Map></ScriptDefinition>");
			string[] first = new string[vps.Length + 1];
			string[] second = new string[vps.Length + 1];
			first[0] = "baseline";
			second[0] = "changed";
			vps.CopyTo(first, 1);
			vps.CopyTo(second, 1);
			int exit;
			Playback.Run(datastore, SCRIPT, out exit, first);
			Assert.Equal(0, exit);
			Playback.Run(datastore, SCRIPT, out exit, second);
			Assert.Equal(1, exit);
			return Playback.LogFolder(datastore);
		}

		/// <summary>Runs the action; gives what the client said it showed.</summary>
		private static string Open(string fileSystemItem)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				new OpenComparatorAction(fileSystemItem).Run();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}

		[Fact]
		public void AFolderWithOneFailedVPOpensItsComparatorStraightAway()
		{
			string log = LogWithFailedVPs("Total");
			string datastore = Directory.GetParent(log).FullName;
			datastore = datastore.Substring(0, datastore.Length - "_logs".Length);
			string output = Open(log);
			Assert.Contains("would show the comparator: the actual result " + Path.Combine(log, SCRIPT + ".Total.actual.rftvp")
				+ " against its baseline in " + datastore, output);
		}

		[Fact]
		public void AFolderWithTwoFailedVPsAsksWhichToCompare()
		{
			string log = LogWithFailedVPs("Total", "Count");
			string output;
			Form asked = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(dialog =>
				{
					asked = dialog;
					ListView vps = (ListView) ModalDriver.Find(dialog, "listViewVPs");
					Assert.Equal(new string[] { "Count", "Total" }, new string[] { vps.Items[0].Text, vps.Items[1].Text });
					Assert.NotEqual(0, vps.Items[1].Bounds.Width);
					Assert.True(ModalDriver.Find(dialog, "buttonHelp").Bottom <= dialog.ClientSize.Height);
					Assert.Equal("Count", ModalDriver.Find(dialog, "textBoxVPName").Text);
					vps.Items[0].Selected = false;
					vps.Items[1].Selected = true;
					ModalDriver.Click(dialog, "buttonOK");
				});
				output = Open(log);
			}
			Assert.Contains("the actual result " + Path.Combine(log, SCRIPT + ".Total.actual.rftvp"), output);
			Assert.DoesNotContain(".Count.actual.rftvp", output);
			// the dialog is let go once answered
			Assert.True(asked.IsDisposed);
		}

		[Fact]
		public void TheScreenSnapshotIsOpenedThroughTheSystem()
		{
			string log = Path.Combine(Path.GetTempPath(), "ft-ds-" + Guid.NewGuid().ToString("N") + "_logs", "run");
			Directory.CreateDirectory(log);
			string opened = Path.Combine(log, "opened.txt");
			new OpenScreenSnapshotAction(log).Run();

			// Without a desktop there is no viewer to open a picture with; the system runs a file
			// that says how, as this one does: it writes down the path it was opened by.
			string snapshot = Path.Combine(log, "rational_ft_screensnapshot.jpg");
			File.WriteAllText(snapshot, "#!/bin/sh\necho \"$0\" > '" + opened + "'\n");
			System.Diagnostics.Process.Start("chmod", "+x " + snapshot).WaitForExit();
			new OpenScreenSnapshotAction(log).Run();
			for (int i = 0; i < 100 && !File.Exists(opened); i++)
				System.Threading.Thread.Sleep(50);
			Assert.Equal(snapshot, File.ReadAllText(opened).Trim());
		}
	}

	/// <summary>A script whose manual VPs, named by its arguments after the first, take the first as their value.</summary>
	public class ManualVerificationPoints : RationalTestScript
	{
		public object TestMain(object[] args)
		{
			for (int i = 1; i < args.Length; i++)
				VpManual((string) args[i], args[0]).PerformTest();
			return null;
		}
	}
}
