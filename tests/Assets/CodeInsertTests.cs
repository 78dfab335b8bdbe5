using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Assets;
using Privaro.Test.Ft.VisualStudio.Script;
using Xunit;

namespace Privaro.Test.Ft.Tests.Assets
{
	/// <summary>
	/// Code put into the script open in the editor at the caret: a test object or a verification
	/// point picked in the application under test, one from the script's assets, CallScript lines,
	/// and a recording.
	/// </summary>
	[Collection("UI")]
	public class CodeInsertTests
	{
		/// <summary>
		/// Tab-separated: the name, the test-object class, the role, the properties as key=value
		/// pairs split by ';', and the action a recording writes after the name.
		/// </summary>
		private const string ORDER = "PlaceOrder\tGuiTestObject\tPushButton\ttext=Place Order;enabled=true\tClick()";

		[Fact]
		public void APickedTestObjectGoesIntoTheMapTheHelperAndTheScriptAtTheCaret()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			workspace.UserDoes(ORDER);
			workspace.Open(script, 15);
			new InsertTestObjectAction(workspace.Ide.Dte).Run();

			// The line ends with a dot, and the last command run is Edit.ListMembers, so the
			// member list opens right after it.
			Assert.Equal("\t\tPlaceOrder().", workspace.EditorText().Split('\n')[14]);
			Assert.Equal("Edit.ListMembers", workspace.Ide.Commands[workspace.Ide.Commands.Count - 1]);
			ScriptDefinition stored = workspace.Load("Script1");
			Assert.Equal("PushButton", stored.GetRole("PlaceOrder"));
			Assert.Contains("Protected Function PlaceOrder() As GuiTestObject", workspace.Helper("Script1"));
		}

		[Fact]
		public void ARecordedVerificationPointIsCalledAtTheCaret()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			workspace.UserDoes(ORDER);
			workspace.Open(script, 15);
			new InsertVPAction(workspace.Ide.Dte).Run();

			// a properties VP performs itself
			Assert.Equal("\t\tPlaceOrder_standardVP().PerformTest()", workspace.EditorText().Split('\n')[14]);
			// Inserting the VP also writes its baseline file.
			Assert.True(File.Exists(workspace.Load("Script1").GetVpFileName("PlaceOrder_standard")));
			Assert.Contains("Protected Function PlaceOrder_standardVP() As IFtVerificationPoint", workspace.Helper("Script1"));
		}

		[Fact]
		public void TheScriptsAssetsAreCalledAtTheCaret()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			workspace.UserDoes(ORDER);
			workspace.Open(script, 15);
			new InsertVPAction(workspace.Ide.Dte).Run();
			// The caret moves one line down before each insertion, so each asset gets a line of
			// its own, at indexes 15 and 16.
			workspace.Open(script, 16);
			// true inserts a test object, false a verification point, as the two calls here show.
			new InsertAssetAction(workspace.Ide.Dte, "PlaceOrder", true).Run();
			workspace.Open(script, 17);
			new InsertAssetAction(workspace.Ide.Dte, "PlaceOrder_standard", false).Run();

			string[] lines = workspace.EditorText().Split('\n');
			Assert.Equal("\t\tPlaceOrder().", lines[15]);
			Assert.Equal("\t\tPlaceOrder_standardVP().PerformTest()", lines[16]);
		}

		[Fact]
		public void TheVerificationPointOfAScriptInAFolderIsCalledAtTheCaret()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.ScriptWithAssets("pkg.Script1");
			// its Namespace line puts the lines for code one further down
			workspace.Open(script, 16);
			new InsertAssetAction(workspace.Ide.Dte, "PlaceOrder_standard", false).Run();

			Assert.Equal("\t\tPlaceOrder_standardVP().PerformTest()", workspace.EditorText().Split('\n')[15]);
		}

		[Fact]
		public void ARecordingGoesIntoTheScriptAtTheCaretWhichTheReopenedScriptKeeps()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			workspace.UserDoes(ORDER, "OK\tGuiTestObject\tPushButton\ttext=OK\tClick()");
			workspace.Open(script, 16);
			new RecordIntoAction(workspace.Ide.Dte).Run();

			// the script is closed while the recorder works, then opened again at the caret's line
			for (int wait = 0; wait < 100 && workspace.Ide.Dte.ActiveDocument == null; wait++)
				System.Threading.Thread.Sleep(50);
			string[] lines = workspace.EditorText().Split('\n');
			Assert.Equal(new string[] { "\t\t", "\t\tPlaceOrder().Click()", "\t\tOK().Click()", "\t\t" }, new ArraySegment<string>(lines, 14, 4));
			Assert.Equal(16, ((EnvDTE.TextSelection) workspace.Ide.Dte.ActiveDocument.Selection).TopPoint.Line);
			// OK was new to the script, so the recording also added it to the helper.
			Assert.Contains("Protected Function OK() As GuiTestObject", workspace.Helper("Script1"));
		}

		[Fact]
		public void ARecordingGoesIntoAScriptWhoseMapFileIsGone()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			// The script's private map is deleted before the recording starts.
			File.Delete(Path.Combine(workspace.Datastore, "resources", "Script1.rftxmap"));
			workspace.UserDoes(ORDER);
			workspace.Open(script, 16);
			new RecordIntoAction(workspace.Ide.Dte).Run();

			// The wait is bounded at 100 × 50 ms, or 5 s, for the script to be reopened.
			for (int wait = 0; wait < 100 && workspace.Ide.Dte.ActiveDocument == null; wait++)
				System.Threading.Thread.Sleep(50);
			Assert.Equal("\t\tPlaceOrder().Click()", workspace.EditorText().Split('\n')[15]);
		}

		[Fact]
		public void CodeGoesOnlyInsideTheBodyOfASubOrFunction()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			string before = File.ReadAllText(script.GetScriptFile().FullName);
			using (ModalDriver driver = new ModalDriver())
			{
				// the class line, the Function line itself, and after End Function
				foreach (int line in new int[] { 11, 14, 20 })
				{
					// One OK answer is queued before each refused insertion, one per line tried.
					driver.Answer(box => ModalDriver.Click(box, "OK"));
					workspace.Open(script, line);
					new InsertAssetAction(workspace.Ide.Dte, "PlaceOrder", true).Run();
				}
			}
			// None of the three tries may change the script.
			Assert.Equal(before, workspace.EditorText());
			// no member list for a test object that was not inserted
			Assert.DoesNotContain("Edit.ListMembers", workspace.Ide.Commands);
		}

		[Fact]
		public void AVerificationPointWhoseBaselineIsGoneIsNotCalledAndTheUserIsTold()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.ScriptWithAssets();
			File.Delete(script.GetVpFileName("PlaceOrder_standard"));
			string kind = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => { kind = ModalDriver.Kind(box); ModalDriver.Click(box, "OK"); });
				workspace.Open(script, 15);
				new InsertAssetAction(workspace.Ide.Dte, "PlaceOrder_standard", false).Run();
			}
			Assert.Equal("Error", kind);
			Assert.Equal("\t\t", workspace.EditorText().Split('\n')[14]);
		}

		[Fact]
		public void AFolderIsCalledScriptByScriptWithItsSubfoldersIfTheUserSaysYes()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			workspace.NewScript("Script2");
			workspace.NewScript("sub.Script3");
			string before = File.ReadAllText(script.GetScriptFile().FullName);
			// The datastore itself is given as the folder to call, so Script1, Script2 and
			// sub.Script3 are all candidates.
			InsertCallScriptAction action = new InsertCallScriptAction(workspace.Ide.Dte, workspace.Datastore, workspace.Datastore, true);
			using (ModalDriver driver = new ModalDriver())
			{
				workspace.Open(script, 15);
				// Cancel leaves the script as it was; No calls only the folder's own scripts; Yes
				// also calls those in subfolders.
				driver.Answer(box => ModalDriver.Click(box, "Cancel"));
				action.Run();
				Assert.Equal(before, workspace.EditorText());

				driver.Answer(box => ModalDriver.Click(box, "No"));
				action.Run();
				Assert.Contains("\t\tCallScript(\"Script2\")\n", workspace.EditorText());
				Assert.DoesNotContain("sub.Script3", workspace.EditorText());

				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				action.Run();
			}
			string text = workspace.EditorText();
			Assert.Contains("\t\tCallScript(\"sub.Script3\")\n", text);
			// the script cannot call itself: a comment stands for it
			Assert.Contains("\t\t' Script1 cannot call itself.\n", text);
			// The helpers under the folder are never called.
			Assert.DoesNotContain("Helper\")", text);
		}

		[Fact]
		public void AScriptOfAnotherProjectIsNotCalledAndTheUserIsToldWhy()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			// A folder beside the datastore is a different project, so the call is refused with a
			// warning and the script is left unchanged.
			string other = workspace.Datastore + "_other";
			string warning = null;
			using (ModalDriver driver = new ModalDriver())
			{
				workspace.Open(script, 15);
				string before = workspace.EditorText();
				driver.Answer(box => { warning = ModalDriver.Text(box); ModalDriver.Click(box, "OK"); });
				new InsertCallScriptAction(workspace.Ide.Dte, other, Path.Combine(other, "Far.vb"), false).Run();
				Assert.Equal(before, workspace.EditorText());
			}
			Assert.Equal("Scripts from another project cannot be called.", warning);
		}
	}
}
