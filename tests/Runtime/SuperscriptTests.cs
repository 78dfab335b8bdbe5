/*
 * Exercises the helpers of Superscript's ExtensionScript and HtmlScript by playing two scripts
 * defined here. ExtensionChecks picks its check from its first argument: wait, prerequisite, vp,
 * or any other value for the dumps. ExtensionDatastore defines it with the GetTreeDataExample map
 * and a Tree baseline written from Classics_tree's. HtmlDatastore writes an Html application with
 * a browser window, a link and a modal Alert dialog, whose start visibility the test chooses,
 * together with its configuration, map and a definition for HtmlChecks. The timings asserted here
 * go with the options Playback writes: a 0.5 s maximum find time and a 0.1 s delay between
 * retries.
 */
using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Vp.Impl;
using Superscript;
using Xunit;

namespace Privaro.Test.Ft.Tests.Runtime
{
	/// <summary>The helpers of Superscript's ExtensionScript and HtmlScript, in scripts played back by the runner.</summary>
	public class SuperscriptTests
	{
		/// <summary>
		/// Full names of the two scripts below, as given to -script and turned into definition
		/// paths.
		/// </summary>
		private const string EXTENSION = "Privaro.Test.Ft.Tests.Runtime.ExtensionChecks";
		private const string HTML = "Privaro.Test.Ft.Tests.Runtime.HtmlChecks";

		/// <summary>A script's definition: its map and its test objects, each named as its map id.</summary>
		private static void Define(string datastore, string script, string map, params string[] testObjects)
		{
			// Each test object is written with its name equal to its map id.
			string definition = "<ScriptDefinition language=\"cs\"><Map>" + map + "</Map>";
			foreach (string testObject in testObjects)
				definition += "<TestObject name=\"" + testObject + "\" id=\"" + testObject + "\" />";
			string file = Path.Combine(datastore, "resources", script.Replace('.', Path.DirectorySeparatorChar) + ".rftdef");
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, definition + "</ScriptDefinition>");
		}

		private static string ExtensionDatastore()
		{
			string datastore = Playback.CopySamples();
			// ExtensionChecks uses the map's ClassicsJava and Tree2.
			Define(datastore, EXTENSION, @"resources\GetTreeDataExample.rftxmap", "ClassicsJava", "Tree2");
			// Loads Classics_tree's baseline only to reuse its stored form; its data is replaced
			// by the single line Composers.
			TestData baseline = (TestData) FtVerificationPointData.Load(
				Path.Combine(datastore, "resources", "Classics.Classics_tree.base.rftvp"));
			baseline.SetData("Composers\n");
			// Stored under ExtensionChecks' path with the point name Tree, which Vp("Tree") in the
			// script looks up.
			FtVerificationPointData.Store(baseline, Path.Combine(datastore, "resources", EXTENSION.Replace('.', Path.DirectorySeparatorChar) + ".Tree.base.rftvp"));
			return datastore;
		}

		[Fact]
		public void WaitForObjectTimesOutWithAnError()
		{
			string datastore = ExtensionDatastore();
			int exit;
			// WaitForObject is given 0.3 s, and Never finds nothing, so the run must last at least
			// that long.
			DateTime start = DateTime.Now;
			Playback.Run(datastore, EXTENSION, out exit, "wait");
			Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(0.3));
			Assert.Equal(1, exit);
			// The timeout is thrown as ExtensionScriptException, logged as an error, and the run
			// exits with 1.
			Assert.Contains("ERROR\tSuperscript.ExtensionScript+ExtensionScriptException: waitForObject timed out", Playback.Log(datastore));
		}

		[Fact]
		public void WaitForVpComparesUntilTimeOutWithoutLoggingAndWaitForVpFailReturnsOnAMismatch()
		{
			string datastore = ExtensionDatastore();
			int exit;
			string output = Playback.Run(datastore, EXTENSION, out exit, "vp");
			Assert.Equal(0, exit);
			string[] lines = output.Split('\n');
			Assert.Equal("False", lines[0]);
			// The baseline never matches, so WaitForVp keeps comparing until at least 0.5 s have
			// passed.
			Assert.True(Double.Parse(lines[1]) >= 0.5);
			// WaitForVpFail returns in under 0.5 s because the comparison already fails.
			Assert.True(Double.Parse(lines[2]) < 0.5);
			// Neither helper logs a verification point result.
			Assert.DoesNotContain("Verification point", Playback.Log(datastore));
		}

		[Fact]
		public void AMissingPrerequisiteIsLoggedAsAWarning()
		{
			string datastore = ExtensionDatastore();
			int exit;
			// The run still exits with 0: the missing application only logs a warning, and the
			// script's end is logged as a warning too.
			Playback.Run(datastore, EXTENSION, out exit, "prerequisite");
			string log = Playback.Log(datastore);
			Assert.Equal(0, exit);
			Assert.Contains("WARNING\tScript prerequisite not met: Application not defined: NoSuchApplication", log);
			Assert.Contains("WARNING\tScript end " + EXTENSION, log);
		}

		[Fact]
		public void DumpsPrintPropertiesMethodsAndHashes()
		{
			int exit;
			string output = Playback.Run(ExtensionDatastore(), EXTENSION, out exit, "dumps");
			Assert.Equal(0, exit);
			// The dumps must show Tree2's name property, the properties printed as a quoted array,
			// and Click among the methods.
			Assert.Contains("Property name = Tree2\n", output);
			Assert.Contains("\".class\",\n", output);
			Assert.Contains("Privaro.Test.Ft.Object.Interfaces.StatelessGuiSubitemTestObject.Click(Subitem) : Void\n", output);
			// Methods declared by System.Object must not be listed.
			Assert.DoesNotContain("System.Object.", output);
			// The test expects the null value printed as nothing after "a = ", with a before b.
			Assert.Contains("a = \nb = 2\n", output);
		}

		private static string HtmlDatastore(bool dialogShown)
		{
			string datastore = Playback.CopySamples();
			string application = Path.Combine(datastore, "HtmlApplication.xml");
			// Alert is modal, and the action on pressing {enter} in it hides it; its start
			// visibility comes from dialogShown.
			File.WriteAllText(application, "<application name=\"HtmlApplication\" domain=\"Html\">"
				+ "<window id=\"Browser\" shown=\"true\" main=\"true\" browser=\"true\"><property name=\".class\" value=\"Html.HtmlBrowser\" />"
				+ "<property name=\".browserName\" value=\"Mozilla Firefox\" />"
				+ "<control id=\"Link\"><property name=\".class\" value=\"Html.A\" /><property name=\".text\" value=\"Orders\" /></control></window>"
				+ "<window id=\"Alert\" shown=\"" + (dialogShown ? "true" : "false") + "\" modal=\"true\"><property name=\".class\" value=\"Html.Dialog\" />"
				+ "<on action=\"keys\" subitem=\"{enter}\"><hide window=\"Alert\" /></on></window></application>");
			// Replaces the copied application configuration so that HtmlApplication is the
			// application defined.
			File.WriteAllText(Path.Combine(datastore, "applications.xml"), "<Applications><Application name=\"HtmlApplication\" path=\"" + application + "\" /></Applications>");
			// The map finds Link inside Browser by its class and its .text Orders.
			File.WriteAllText(Path.Combine(datastore, "resources", "Html.rftmap"), "<TestObjectMap>"
				+ "<TestObject id=\"Browser\" class=\"BrowserTestObject\" role=\"Browser\"><Property name=\"#domain\" value=\"Html\" /><Property name=\".class\" value=\"Html.HtmlBrowser\" /></TestObject>"
				+ "<TestObject id=\"Link\" class=\"GuiTestObject\" role=\"Link\"><Property name=\"#domain\" value=\"Html\" /><Property name=\"#parent\" value=\"Browser\" />"
				+ "<Property name=\".class\" value=\"Html.A\" /><Property name=\".text\" value=\"Orders\" /></TestObject></TestObjectMap>");
			Define(datastore, HTML, @"resources\Html.rftmap", "Browser", "Link");
			return datastore;
		}

		[Fact]
		public void AnHtmlDialogHidingATestObjectIsDismissedAndTheBrowserClosed()
		{
			// The Alert is shown from the start, so finding Link first has to get the dialog out
			// of the way.
			string datastore = HtmlDatastore(true);
			int exit;
			string output = Playback.Run(datastore, HTML, out exit);
			string log = Playback.Log(datastore);
			Assert.Equal(0, exit);
			// onObjectNotFound dismisses the dialog with {enter}, after which the click on Link
			// goes through.
			Assert.Contains("WARNING\tHtmlScript.onObjectNotFound - dismissing Html Dialog", log);
			Assert.Contains("INFO\tInputKeys on Html.Dialog {enter}", log);
			Assert.Contains("INFO\tClick on Link", log);
			Assert.Contains("INFO\tClose on Browser", log);
			// The first output line shows the browser's process is no longer alive after
			// CloseBrowser.
			Assert.Equal("closed: False\n", output.Substring(0, output.IndexOf('\n') + 1));
		}

		[Fact]
		public void ATestObjectNotFoundWithNoHtmlDialogEndsTheScript()
		{
			string datastore = HtmlDatastore(false);
			// Changing the map's text to Invoices means no control matches Link, and the Alert is
			// hidden, so there is nothing to dismiss.
			File.WriteAllText(Path.Combine(datastore, "resources", "Html.rftmap"), File.ReadAllText(
				Path.Combine(datastore, "resources", "Html.rftmap")).Replace("\"Orders\"", "\"Invoices\""));
			int exit;
			Playback.Run(datastore, HTML, out exit);
			string log = Playback.Log(datastore);
			// The not-found exception ends the script with exit 1, before CloseBrowser is reached.
			Assert.Equal(1, exit);
			Assert.Contains("WARNING\tHtmlScript.onObjectNotFound - found no Html Dialog to dismiss", log);
			Assert.Contains("ERROR\tPrivaro.Test.Ft.Util.RationalTestException: The test object Link was not found.", log);
			Assert.DoesNotContain("Close on Browser", log);
			// the screen as the script ended, beside the log
			Assert.Equal(0xD8, File.ReadAllBytes(Path.Combine(Playback.LogFolder(datastore), RunLog.SCREEN_SNAPSHOT))[1]);
		}
	}

	public class ExtensionChecks : ExtensionScript
	{
		/// <summary>
		/// FindObject returns null every time, so a wait on it can only end by timing out.
		/// </summary>
		private class Never : IFindObject
		{
			public object FindObject()
			{
				return null;
			}
		}

		public object TestMain(object[] args)
		{
			// The test passes one argument; any value other than wait, prerequisite or vp runs the
			// dumps.
			string check = (string) args[0];
			if (check == "wait")
				WaitForObject(new Never(), 0.3, 0.1);
			else if (check == "prerequisite")
				ScriptRequiresApp("NoSuchApplication");
			else if (check == "vp")
			{
				StartApp("ClassicsJavaA");
				Timer timer = new Timer();
				// The Tree baseline never matches, so this keeps comparing until the wait ends;
				// its elapsed time is printed after the final Compare result.
				IFtVerificationPoint vp = WaitForVp(Vp("Tree"), true, 0.5, 0.1);
				Console.WriteLine(((FtVerificationPoint) vp).Compare());
				Console.WriteLine(timer.ElapsedTime());
				// The timer is reset so that the next line times WaitForVpFail alone.
				timer.Reset();
				WaitForVpFail(vp);
				Console.WriteLine(timer.ElapsedTime());
			}
			else
			{
				StartApp("ClassicsJavaA");
				TestObject tree = GetMappedTestObject("Tree2");
				PrintProperties(tree);
				PrintPropertiesAsArray(tree);
				// The wrapper gives PrintMethods the methods of GuiSubitemTestObject to list,
				// Click(Subitem) among them.
				PrintMethods(new GuiSubitemTestObject(tree));
				Hashtable hash = new Hashtable();
				// A null value is included to show how PrintHash prints it.
				hash["b"] = 2;
				hash["a"] = null;
				PrintHash(hash);
			}
			return null;
		}
	}

	public class HtmlChecks : HtmlScript
	{
		public object TestMain(object[] args)
		{
			StartApp("HtmlApplication");
			new GuiTestObject(GetMappedTestObject("Link")).Click();
			BrowserTestObject browser = new BrowserTestObject(GetMappedTestObject("Browser"));
			// The process is taken before the browser is closed, so its liveness can still be
			// asked afterward.
			ProcessTestObject process = browser.GetProcess();
			CloseBrowser(browser);
			Console.WriteLine("closed: " + process.IsAlive());
			return null;
		}
	}
}
