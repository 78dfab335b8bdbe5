/*
 * Plays the part samples' recorded scripts through Playback, each on a fresh copy of the
 * datastore, and checks the exit code, the captured console output and the run log. A pass is
 * expected to give exit code 0. A verification point whose baseline has been altered is expected
 * to give 1, with its actual value written beside the log. A script the datastore does not hold is
 * expected to give 2 and no log folder. Output is compared with \n line ends only, because
 * Playback.Run strips every \r.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Vp.Impl;
using Xunit;

namespace Privaro.Test.Ft.Tests.Runtime
{
	/// <summary>The recorded sample scripts of part, played back on the stand-in ClassicsJavaA.</summary>
	public class SampleScriptTests
	{
		[Fact]
		public void ClassicsPlacesTwoOrdersAndBothVerificationPointsPass()
		{
			string datastore = Playback.CopySamples();
			int exit;
			// Playback.Run exits any running application first and gives the console output with
			// \r removed.
			string output = Playback.Run(datastore, "Classics", out exit);
			string log = Playback.Log(datastore);
			Assert.Equal(0, exit);
			Assert.Contains("Classics: PASS", output);
			// Both of Classics' verification points must pass against the copied baselines.
			Assert.Contains("PASS\tVerification point Classics_tree passed", log);
			Assert.Contains("PASS\tVerification point OrderForJohnSample_standa passed", log);
			Assert.Contains("INFO\tInputChars on MemberLogon xxxx", log);
			Assert.Contains("INFO\tClickToState on RememberPassword SELECTED", log);
			Assert.Contains("INFO\tClose on ClassicsJava", log);
			// On a pass the run folder holds exactly one file.
			Assert.Single(Directory.GetFiles(Playback.LogFolder(datastore)));
		}

		[Fact]
		public void AVerificationPointFailsWhenItsBaselineDiffersAndItsActualValueIsKept()
		{
			string datastore = Playback.CopySamples();
			// The baseline of OrderForJohnSample_standa sits in resources as the script name, the
			// point name and base.rftvp, joined by dots.
			string baselineFile = Path.Combine(datastore, "resources", "Classics.OrderForJohnSample_standa.base.rftvp");
			FtVerificationPointData baseline = (FtVerificationPointData) FtVerificationPointData.Load(baselineFile);
			string captured = baseline.GetData();
			// Turns each enabled=true into enabled=false, so the baseline no longer matches;
			// captured keeps the original text for the comparison below.
			baseline.SetData(captured.Replace("enabled=true", "enabled=false"));
			FtVerificationPointData.Store(baseline, baselineFile);

			int exit;
			string output = Playback.Run(datastore, "Classics", out exit);
			string log = Playback.Log(datastore);
			// The failed verification point makes the runner exit with 1.
			Assert.Equal(1, exit);
			Assert.Contains("Classics: FAIL", output);
			Assert.Contains("PASS\tVerification point Classics_tree passed", log);
			Assert.Contains("FAIL\tVerification point OrderForJohnSample_standa failed", log);
			// The run goes on after the failure, to the last step.
			Assert.Contains("INFO\tClose on ClassicsJava", log);
			// The actual value of the failed point is written to the log folder as actual.rftvp.
			FtVerificationPointData actual = (FtVerificationPointData) FtVerificationPointData.Load(
				Path.Combine(Playback.LogFolder(datastore), "Classics.OrderForJohnSample_standa.actual.rftvp"));
			// The actual value equals the unaltered baseline text, so the application still showed
			// enabled=true.
			Assert.Equal(captured, actual.GetData());
			// The stored file also carries the script name and the point's type as metadata.
			Assert.Equal("Classics", actual.GetVPMetaData("Script"));
			Assert.Equal("Properties", actual.GetVPMetaData("FTVerificationPointType"));
		}

		[Fact]
		public void GetGridDataExamplePrintsTheExistingOrdersTable()
		{
			int exit;
			string output = Playback.Run(Playback.CopySamples(), "GetGridDataExample", out exit);
			Assert.Equal(0, exit);
			// Three rows and three columns; row 0's ORDER ID is 3 and row 2's STATUS is Order
			// Initiated.
			Assert.Contains("Available Data Types: {contents=Table Contents}\nTotal Rows in table : 3\nTotal Cols in table : 3\n", output);
			Assert.Contains("Row 0, ORDER ID: 3\n", output);
			Assert.Contains("Row 2, STATUS: Order Initiated\n", output);
		}

		[Fact]
		public void GetTreeDataExamplePrintsTheComposersTree()
		{
			int exit;
			string output = Playback.Run(Playback.CopySamples(), "GetTreeDataExample", out exit);
			Assert.Equal(0, exit);
			// The tree has 16 nodes under one root, Composers, with Bach's children one tab
			// deeper.
			Assert.Contains("Available Tree Data Types: {tree=Tree Hierarchy}\nTree Total Node Count: 16\nTree Root Node Count : 1\n", output);
			Assert.Contains("Composers (5 Children)\n\tBach (2 Children)\n\t\tBrandenburg Concertos Nos. 1 & 3 (0 Children)\n", output);
			Assert.Contains("\t\tString Quartets Nos. 4 & 14 (0 Children)\n", output);
		}

		[Fact]
		public void TableTestClicksTheOrderCellAndPrintsEachCellWithItsRowAndColumn()
		{
			string datastore = Playback.CopySamples();
			int exit;
			string output = Playback.Run(datastore, "TableTest", out exit);
			Assert.Equal(0, exit);
			// The click names the cell by the row's three values and the ORDER ID column, then a
			// point within the cell.
			Assert.Contains("INFO\tClick on ExistingTable atCell(atRow(\"ORDER ID\", \"7\", \"ORDER DATE\", \"3/11/98\", \"STATUS\", \"Order Initiated\"), atColumn(\"ORDER ID\")), atPoint(26,12)", Playback.Log(datastore));
			Assert.Contains("{contents=Table Contents}\nTotal Rows: 3\nTotal Cols: 3\n", output);
			Assert.Contains("Value at cell Row 0, Col 0 is: 3\n", output);
			Assert.Contains("Value at cell Row 2, Col 2 is: Order Initiated\n", output);
		}

		[Fact]
		public void ExtensionExamplePrintsTheWindowAndChecksTheTree()
		{
			string datastore = Playback.CopySamples();
			int exit;
			string output = Playback.Run(datastore, "ExtensionExample", out exit);
			Assert.Equal(0, exit);
			Assert.Contains("Property .captionText = ClassicsCD\n", output);
			Assert.Contains("Property .class = javax.swing.JFrame\n", output);
			Assert.Contains("PASS\tVerification point Composers_tree passed", Playback.Log(datastore));
		}

		[Fact]
		public void RunnerRefusesAScriptTheDatastoreDoesNotHold()
		{
			string datastore = Playback.CopySamples();
			int exit;
			Playback.Run(datastore, "NoSuchScript", out exit);
			// Exit code 2, and no log folder is created for the unknown script.
			Assert.Equal(2, exit);
			Assert.False(Directory.Exists(Playback.LogFolder(datastore)));
		}
	}
}
