/*
 * Drives a ScriptAssets object the way the asset view does. Show points it at a script through
 * Update; the tests then read its lists, roles and captions, open, rename and delete assets,
 * attach and remove datapools, and check the files the datastore holds afterwards. All turns a
 * first/next pair of getters into a list. Waiting reports whether the visible UIFeedback form is
 * up, which shows whether a wait is still going. Dialogs are answered ahead of time on a
 * ModalDriver, in the order they appear. Console output from opening and highlighting is captured
 * through Workspace.Shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp.Impl;
using Privaro.Test.Ft.VisualStudio.Assets;
using Xunit;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.Tests.Assets
{
	/// <summary>
	/// The script asset view: what it lists of the script open in the editor, and what it does
	/// with the assets the user picks there.
	/// </summary>
	[Collection("UI")]
	public class ScriptAssetsTests
	{
		private readonly Workspace workspace = new Workspace();
		private readonly ScriptAssets assets = new ScriptAssets();

		/// <summary>
		/// The IDE object is passed here so that open actions can reach the editor;
		/// DeleteAssetUnderCMTests passes null where no IDE is used.
		/// </summary>
		private void Show(string script)
		{
			assets.Update(workspace.Ide.Dte, workspace.Datastore, script);
		}

		/// <summary>
		/// The loop stops at the first null, so a first getter that returns null gives an empty
		/// list. A getter that never returns null would loop forever.
		/// </summary>
		private static List<string> All(Func<string> first, Func<string> next)
		{
			List<string> names = new List<string>();
			for (string name = first(); name != null; name = next())
				names.Add(name);
			return names;
		}

		/// <summary>
		/// Only a visible form named UIFeedback counts; a hidden one left in OpenForms does not.
		/// </summary>
		private static bool Waiting()
		{
			foreach (Form form in System.Windows.Forms.Application.OpenForms)
			{
				if (form.Name == "UIFeedback" && form.Visible)
					return true;
			}
			return false;
		}

		[Fact]
		public void TheViewListsTheScriptsVerificationPointsAndTestObjectsWithTheirRolesAndCaptions()
		{
			ScriptDefinition script = workspace.ScriptWithAssets();
			Show("Script1");
			Assert.True(assets.IsScript());
			// Each VP is named after its test object with _standard added, in the order
			// ScriptWithAssets inserted them.
			Assert.Equal(new string[] { "PlaceOrder_standard", "Name_standard" }, All(assets.GetFirstVPName, assets.GetNextVPName));
			Assert.Equal(new string[] { "PlaceOrder", "Name" }, All(assets.GetFirstTestObjectName, assets.GetNextTestObjectName));
			// The role, recorded as PushButton in ScriptWithAssets, comes back in lower case.
			Assert.Equal("pushbutton", assets.GetRole("PlaceOrder"));
			Assert.Equal(Message.Fmt("vs.local_map"), assets.GetMapCaption());
			// No datapool is attached yet, so the caption is empty; the helper caption is the
			// script name plus Helper.
			Assert.Equal("", assets.GetDatapoolCaption());
			Assert.Equal("Script1Helper", assets.GetScriptHelperCaption());
			Assert.Equal("PrivaroTestScript", assets.GetSuperScriptCaption());

			// a test object the map no longer holds is shown as deleted
			FileInfo map = new FileInfo(Path.Combine(workspace.Datastore, script.GetMapName()));
			TestObjectMap objects = TestObjectMap.Load(map);
			objects.Remove(script.GetMapId("Name"));
			TestObjectMap.Store(objects, map);
			// Refresh re-reads the map without a new Update, and the missing id turns Name's role
			// into "deleted".
			assets.Refresh();
			Assert.Equal("deleted", assets.GetRole("Name"));

			// An unknown script gives no script and no test objects rather than an exception.
			Show("NoSuchScript");
			Assert.False(assets.IsScript());
			Assert.Null(assets.GetFirstTestObjectName());
		}

		[Fact]
		public void TheMapATestObjectAndAVerificationPointOpenInTheClientsEditors()
		{
			ScriptDefinition script = workspace.ScriptWithAssets();
			Show("Script1");
			// Shown fails the test on any message box, so all three opens must succeed without a
			// dialog.
			string shown = Workspace.Shown(delegate
			{
				assets.OpenMap();
				assets.OpenTestObject("Name");
				assets.OpenVP("PlaceOrder_standard");
			});
			// The path is built with an explicit separator so that it matches the text the editor
			// message prints.
			string map = workspace.Datastore + Path.DirectorySeparatorChar + script.GetMapName();
			Assert.Contains("would show the map editor on " + map + ", for the script Script1", shown);
			Assert.Contains("would show the map editor on " + map + ", at the test object " + script.GetMapId("Name") + ", for the script Script1", shown);
			Assert.Contains("would show the verification point editor on " + script.GetVpFileName("PlaceOrder_standard"), shown);
			Assert.False(Waiting());
		}

		[Fact]
		public void AnAssetThatCannotBeOpenedIsReportedAndTheWaitEnds()
		{
			ScriptDefinition script = workspace.ScriptWithAssets();
			// Deleting the baseline makes the later open of Name_standard fail.
			File.Delete(script.GetVpFileName("Name_standard"));
			Show("Script1");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box =>
				{
					// The error box appears while the wait form is still visible; after OK is
					// pressed the wait must have ended, as checked below.
					Assert.True(Waiting());
					ModalDriver.Click(box, "OK");
				});
				assets.OpenVP("Name_standard");
			}
			Assert.False(Waiting());
		}

		[Fact]
		public void TheHelperSuperclassOpensInTheEditorOrElseTheObjectBrowserShowsTheBuiltInOne()
		{
			workspace.ScriptWithAssets();
			Show("Script1");
			// With no helper superclass named, opening the superscript shows the built-in one in
			// the Object Browser.
			assets.OpenSuperScript();
			Assert.Equal("Object Browser", workspace.Ide.ActiveWindow);

			// Creates lib.Base as a VB helper superclass, stores the definition naming it, and
			// then calls Show again so the view reloads it.
			FtClientManager.GetClient(workspace.Datastore, false).CreateHelperSuperclass("lib.Base", "vb");
			ScriptDefinition script = workspace.Load("Script1");
			script.SetHelperSuperClass("lib.Base");
			ScriptDefinition.Store(script, script.GetScriptDefinitionFile());
			Show("Script1");
			Assert.True(assets.HasSuperScript());
			Assert.Equal("lib.Base", assets.GetSuperScriptCaption());
			assets.OpenSuperScript();
			Assert.Equal("Base.vb", workspace.Ide.ActiveWindow);
			Assert.Contains("Public MustInherit Class Base", workspace.EditorText());
		}

		[Fact]
		public void ATestObjectIsHighlightedInTheApplicationAndItsInterfaceSummaryShown()
		{
			workspace.ScriptWithAssets();
			string shown = Workspace.Shown(() => new HighlightTestObjectAction(workspace.Datastore, "Script1", "PlaceOrder").Run());
			// The highlight output names the object's class and the recognition property that
			// ScriptWithAssets recorded for it.
			Assert.Contains("a border flashing around the test object PlaceOrder (GuiTestObject, text=Place Order)", shown);

			new InterfaceSummaryAction(workspace.Datastore, "Script1", "Name").Run();
			// The interface summary is F1 help on the test object's interface class, and it is the
			// last command the IDE ran.
			Assert.Equal("Help.F1Help Privaro.Test.Ft.Object.Interfaces.TextGuiTestObject", workspace.Ide.Commands[workspace.Ide.Commands.Count - 1]);

			// a test object the script does not have is reported, by both
			using (ModalDriver driver = new ModalDriver())
			{
				// Answers are taken in queue order, one OK box for each action.
				driver.Answer(box => ModalDriver.Click(box, "OK")).Answer(box => ModalDriver.Click(box, "OK"));
				new HighlightTestObjectAction(workspace.Datastore, "Script1", "Cancel").Run();
				new InterfaceSummaryAction(workspace.Datastore, "Script1", "Cancel").Run();
			}
		}

		[Fact]
		public void TheChosenTestObjectAndVerificationPointAreDeletedOnceTheUserConfirms()
		{
			ScriptDefinition script = workspace.ScriptWithAssets();
			string mapId = script.GetMapId("Name");
			string baseline = script.GetVpFileName("PlaceOrder_standard");
			Show("Script1");
			// Both selections are removed by a single delete, after a single confirmation.
			assets.AddSelectedTestObjectName("Name");
			assets.AddSelectedVPName("PlaceOrder_standard");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "No"));
				Assert.False(new DeleteAssetAction(assets).Run());
				// Answering No refuses the delete, so the baseline is still on disk.
				Assert.True(File.Exists(baseline));

				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				Assert.True(new DeleteAssetAction(assets).Run());
			}
			Assert.Equal(new string[] { "Name_standard" }, All(assets.GetFirstVPName, assets.GetNextVPName));
			Assert.Equal(new string[] { "PlaceOrder" }, All(assets.GetFirstTestObjectName, assets.GetNextTestObjectName));
			Assert.False(File.Exists(baseline));
			// The test object's id is gone from the map itself, not only from the view's list.
			Assert.Null(TestObjectMap.Load(new FileInfo(Path.Combine(workspace.Datastore, script.GetMapName()))).Get(mapId));
			string helper = workspace.Helper("Script1");
			// The helper loses the accessor functions of both deleted assets and keeps the one for
			// the other VP.
			Assert.DoesNotContain("Name()", helper);
			Assert.DoesNotContain("PlaceOrder_standardVP()", helper);
			Assert.Contains("Name_standardVP()", helper);
		}

		[Fact]
		public void ATestObjectAndAVerificationPointAreRenamedInTheScriptItsHelperAndBaselines()
		{
			ScriptDefinition script = workspace.ScriptWithAssets();
			string mapId = script.GetMapId("PlaceOrder");
			string source = script.GetScriptFile().FullName;
			// Replaces the three empty lines that NewScript left with calls on the assets, one of
			// them with arguments, so the rename has to rewrite every form of call.
			File.WriteAllText(source, File.ReadAllText(source).Replace("\t\t\n\t\t\n\t\t\n",
				"\t\tPlaceOrder().Click()\n\t\tPlaceOrder_standardVP().PerformTest()\n\t\tPlaceOrder(ANY, 0).Click()\n"));
			workspace.Open(script, 15);

			// The flag is passed as true for the test object rename and false for the VP rename.
			new RenameAssetAction(workspace.Ide.Dte, workspace.Datastore, "Script1", true).RenameAsset("PlaceOrder", "Order");
			new RenameAssetAction(workspace.Ide.Dte, workspace.Datastore, "Script1", false).RenameAsset("PlaceOrder_standard", "Check");

			// A VP is called by its name plus VP, so renaming PlaceOrder_standard to Check turns
			// PlaceOrder_standardVP() into CheckVP().
			Assert.Contains("\t\tOrder().Click()\n\t\tCheckVP().PerformTest()\n\t\tOrder(ANY, 0).Click()\n", File.ReadAllText(source));
			ScriptDefinition renamed = workspace.Load("Script1");
			// The map id is kept; only the name it is mapped under changes.
			Assert.Equal(mapId, renamed.GetMapId("Order"));
			Assert.Null(renamed.GetMapId("PlaceOrder"));
			Assert.False(File.Exists(script.GetVpFileName("PlaceOrder_standard")));
			// the baseline of the VP on the test object names it anew
			Assert.Equal("Order", ((TestData) FtVerificationPointData.Load(renamed.GetVpFileName("Check"))).GetVPMetaData("TestObject"));
			string helper = workspace.Helper("Script1");
			Assert.Contains("Protected Function Order() As GuiTestObject", helper);
			Assert.Contains("Protected Function CheckVP() As IFtVerificationPoint", helper);
			Assert.DoesNotContain("PlaceOrder", helper);
		}

		/// <summary>A shared datapool of the datastore with the variables given as name:type (String or Integer).</summary>
		private void Datapool(string name, params string[] variables)
		{
			// For example, "item:String" gives <Variable name="item" type="String"
			// class="System.String" />, and any type other than String gets System.Int32. An entry
			// without a colon throws at parts[1].
			string text = "<Datapool>";
			foreach (string variable in variables)
			{
				string[] parts = variable.Split(':');
				text += "<Variable name=\"" + parts[0] + "\" type=\"" + parts[1] + "\" class=\"System." + (parts[1] == "String" ? "String" : "Int32") + "\" />";
			}
			File.WriteAllText(Path.Combine(workspace.Datastore, name), text + "<EquivalenceClass /></Datapool>");
		}

		[Fact]
		public void TheScriptsDatapoolIsChosenStoredMadePrivateAndRemoved()
		{
			workspace.ScriptWithAssets();
			// The datapool sits in a subfolder, so its name carries a relative path.
			Directory.CreateDirectory(Path.Combine(workspace.Datastore, "data"));
			Datapool(@"data\Orders.rftdp", "item:String");
			Show("Script1");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(dialog =>
				{
					// The name is typed into the text box rather than picked from a row.
					ModalDriver.Find(dialog, "textBoxDatapoolName").Text = @"data\Orders.rftdp";
					ModalDriver.Click(dialog, "buttonOK");
				});
				Assert.Equal(@"data\Orders.rftdp", assets.SelectDatapoolName());
			}
			// Storing the datapool writes the definition; the second Show reloads it so the
			// captions reflect the change.
			assets.SetStoreDatapool(@"data\Orders.rftdp");
			Show("Script1");
			Assert.Equal(@"data\Orders.rftdp", assets.GetDatapoolCaption());
			Assert.Equal(Path.Combine(workspace.Datastore, @"data\Orders.rftdp"), assets.GetDatapool());
			Assert.True(assets.IsDatapool(Path.Combine(workspace.Datastore, @"data\Orders.rftdp")));
			// A shared datapool under data is not private to the script.
			Assert.False(assets.IsPrivateDatapool(@"data\Orders.rftdp"));
			// the picker opens on the stored datapool, its row named as the definition names it
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(dialog =>
				{
					Assert.Equal(@"data\Orders.rftdp", ((ListView) ModalDriver.Find(dialog, "listViewDatapools")).SelectedItems[0].Text);
					ModalDriver.Click(dialog, "buttonCancel");
				});
				assets.SelectDatapoolName();
			}
			// a definition that cannot be written: the removal says so
			string definition = workspace.Load("Script1").GetScriptDefinitionFile().FullName;
			// A folder under the definition's path makes writing it fail. The first box confirms
			// the removal, and the second must report that exact path.
			File.Move(definition, definition + ".kept");
			Directory.CreateDirectory(definition);
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "Yes")).Answer(box =>
				{
					Assert.Equal(Message.Fmt("definitionfile.unwritable", definition), ModalDriver.Text(box));
					ModalDriver.Click(box, "OK");
				});
				assets.RemoveDatapoolAssociation();
			}
			Directory.Delete(definition);
			// Restores the definition so that the rest of the test works on a writable file.
			File.Move(definition + ".kept", definition);

			assets.CreateLocalDatapool();
			Show("Script1");
			// The local datapool goes under resources, named after the script with the .rftxdp
			// extension.
			string local = Path.Combine(workspace.Datastore, "resources", "Script1.rftxdp");
			Assert.True(File.Exists(local));
			Assert.Equal(Message.Fmt("vs.local_datapool"), assets.GetDatapoolCaption());
			Assert.True(assets.IsPrivateDatapool(assets.GetDatapoolName()));

			using (ModalDriver driver = new ModalDriver())
			{
				// Two Yes answers: after them the association is empty and the private file is
				// deleted, as the asserts below check.
				driver.Answer(box => ModalDriver.Click(box, "Yes")).Answer(box => ModalDriver.Click(box, "Yes"));
				assets.RemoveDatapoolAssociation();
			}
			Show("Script1");
			Assert.Equal("", assets.GetDatapoolName());
			Assert.False(File.Exists(local));
		}

		[Fact]
		public void ADatapoolOfOtherVariablesOrTypesIsTakenOnlyIfTheUserAgrees()
		{
			workspace.ScriptWithAssets();
			Datapool("Old.rftdp", "item:String", "quantity:Integer");
			Datapool("Reordered.rftdp", "quantity:Integer", "item:String");
			Datapool("Retyped.rftdp", "quantity:String", "item:String");
			Datapool("Fewer.rftdp", "item:String");
			Show("Script1");
			using (ModalDriver driver = new ModalDriver())
			{
				// the same variables in another order are the same structure: nothing is asked
				Assert.True(assets.CheckDpStruct(workspace.Datastore, "Old.rftdp", "Reordered.rftdp"));
				// Both later checks ask the user: No refuses the retyped datapool, and Yes takes
				// the one with fewer variables.
				driver.Answer(box => ModalDriver.Click(box, "No")).Answer(box => ModalDriver.Click(box, "Yes"));
				Assert.False(assets.CheckDpStruct(workspace.Datastore, "Old.rftdp", "Retyped.rftdp"));
				Assert.True(assets.CheckDpStruct(workspace.Datastore, "Old.rftdp", "Fewer.rftdp"));
			}
			// a datapool that cannot be read leaves the old one closed
			File.WriteAllText(Path.Combine(workspace.Datastore, "Broken.rftdp"), "not a datapool");
			// Text that is not a datapool makes the check throw, and the old datapool must not be
			// left in the cache.
			Assert.ThrowsAny<Exception>(() => assets.CheckDpStruct(workspace.Datastore, "Old.rftdp", "Broken.rftdp"));
			Assert.False(DatapoolFactory.Get().IsDatapoolInCache(Path.Combine(workspace.Datastore, "Old.rftdp")));
		}

		[Fact]
		public void ANameThatIsTakenOrInvalidOrOfNoAssetIsRefusedBeforeAnythingChanges()
		{
			workspace.ScriptWithAssets();
			string definition = File.ReadAllText(workspace.Load("Script1").GetScriptDefinitionFile().FullName);
			// Each row holds the old name, the new name and the exact message expected.
			string[][] refused = {
				new string[] { "PlaceOrder", "name", "The script Script1 already has an asset name." },
				new string[] { "PlaceOrder", "2nd", "\"2nd\" is not a valid name: use a letter first, then letters, digits or underscores." },
				new string[] { "Cancel", "Close", "The script Script1 has no asset Cancel." } };
			foreach (string[] names in refused)
			{
				using (ModalDriver driver = new ModalDriver())
				{
					// Each refusal shows one OK box before the exception reaches the caller.
					driver.Answer(box => ModalDriver.Click(box, "OK"));
					RationalTestException e = Assert.Throws<RationalTestException>(
						() => new RenameAssetAction(workspace.Ide.Dte, workspace.Datastore, "Script1", true).RenameAsset(names[0], names[1]));
					Assert.Equal(names[2], e.Message);
				}
			}
			// All three refusals leave the definition file's text unchanged.
			Assert.Equal(definition, File.ReadAllText(workspace.Load("Script1").GetScriptDefinitionFile().FullName));
		}
	}
}
