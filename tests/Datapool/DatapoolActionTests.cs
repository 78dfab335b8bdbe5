/*
 * Runs the datapool actions with their wizards and message boxes answered through ModalDriver
 * callbacks, then reads the results back from disk through DatapoolAccess or from the editor
 * through Workspace. The static constructor points APPDATA at a fresh temp folder once for the
 * type, so every test in it shares one throwaway profile. Node finds a node by text, and Check
 * ticks it through the tree's own key handling. Link stores a datapool name in a script
 * definition. Several tests set the temp variable because closed scripts are rewritten through a
 * file in that folder.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Tests.Assets;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Assets;
using Privaro.Test.Ft.VisualStudio.Dp;
using Xunit;

namespace Privaro.Test.Ft.Tests.Datapool
{
	/// <summary>
	/// The datapool actions as the IDE runs them, their wizards answered as a user would: a new
	/// datapool, scripts linked to one, a column renamed in the scripts that use it, a column
	/// inserted, and the data-driven commands inserted at the caret. The user's profile is a
	/// temporary folder of this run.
	/// </summary>
	[Collection("UI")]
	public class DatapoolActionTests
	{
		/// <summary>
		/// A static constructor runs once, before the type is first used, so the profile is set
		/// before any test creates a workspace.
		/// </summary>
		static DatapoolActionTests()
		{
			Environment.SetEnvironmentVariable("APPDATA", Path.Combine(Path.GetTempPath(), "ft-profile-" + Guid.NewGuid().ToString("N")));
		}

		/// <summary>Checks a node as the user does: selects it and presses the space bar on the tree.</summary>
		private static void Check(TreeView tree, TreeNode node)
		{
			// The node is selected first so that the space key toggles this node. Because the key
			// toggles, calling this on a node that is already ticked unticks it and fails the
			// assertion.
			tree.SelectedNode = node;
			// OnKeyDown is protected, so it is invoked through reflection.
			typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Invoke(tree, new object[] { new KeyEventArgs(Keys.Space) });
			Assert.True(node.Checked);
		}

		private static TreeNode Node(TreeNodeCollection nodes, string text)
		{
			// This searches only the given level and takes the first exact match.
			foreach (TreeNode node in nodes)
				if (node.Text == text)
					return node;
			// A missing node throws, so the test fails with the node's text instead of a null
			// reference.
			throw new InvalidOperationException("No node " + text);
		}

		private static string[] Columns(DatapoolAccess grid)
		{
			// The column count comes from GetVariableCount, and each name is read by its index.
			string[] names = new string[grid.GetVariableCount()];
			for (int i = 0; i < names.Length; i++)
				names[i] = grid.GetColumnName(i);
			return names;
		}

		private static DatapoolAccess Open(string file)
		{
			DatapoolAccess grid = new DatapoolAccess();
			grid.LoadDatapool(file);
			return grid;
		}

		/// <summary>Links the script to the datastore's datapool.</summary>
		private static void Link(ScriptDefinition script, string datapool)
		{
			script.SetDatapoolName(datapool);
			// Without Store, the new datapool name would stay in memory only and the actions would
			// not see it.
			ScriptDefinition.Store(script, script.GetScriptDefinitionFile());
		}

		[Fact]
		public void ADatapoolIsCreatedEmptyOrImportedFromACsvFile()
		{
			Workspace workspace = new Workspace();
			string csv = Path.Combine(workspace.Datastore, "people.csv");
			// The file uses semicolons and has a header row, which the second wizard must be told
			// about.
			File.WriteAllText(csv, "Name;Age\nAnn;42\n");
			using (ModalDriver driver = new ModalDriver())
			{
				// Finishing the wizard with its defaults creates an empty datapool.
				driver.Answer(wizard => ModalDriver.Click(wizard, "finishButton"));
				Assert.True(new NewDatapoolAction(null, workspace.Datastore, Path.Combine(workspace.Datastore, "empty.rftdp")).Run());
				driver.Answer(wizard =>
				{
					// A path that does not exist keeps Finish disabled.
					ModalDriver.Find(wizard, "comboBoxDatapoolName").Text = csv + ".missing";
					Assert.False(ModalDriver.Find(wizard, "finishButton").Enabled);
					ModalDriver.Find(wizard, "comboBoxDatapoolName").Text = csv;
					((ComboBox) ModalDriver.Find(wizard, "comboBoxSeparators")).SelectedItem = ";";
					((CheckBox) ModalDriver.Find(wizard, "checkBoxHeader")).Checked = true;
					ModalDriver.Click(wizard, "finishButton");
				});
				// The "pools" subfolder is never created here, so the action must create it to
				// write the datapool.
				Assert.True(new NewDatapoolAction(null, workspace.Datastore, Path.Combine(workspace.Datastore, "pools", "people.rftdp")).Run());
			}
			DatapoolAccess empty = Open(Path.Combine(workspace.Datastore, "empty.rftdp"));
			// The empty datapool has no columns and no records.
			Assert.Equal(new int[] { 0, 0 }, new int[] { empty.GetVariableCount(), empty.GetRecordCount() });
			DatapoolAccess people = Open(Path.Combine(workspace.Datastore, "pools", "people.rftdp"));
			Assert.Equal(new string[] { "Name", "Age" }, Columns(people));
			Assert.Equal(1, people.GetRecordCount());
			// The second index selects the column, as the inserted-column test shows, so this is
			// the Age cell of the only record.
			Assert.Equal("42", people.GetCellValue(0, 1, 0));
		}

		// The new datapool and export wizards: the separator typed, and the wizard let go of once finished.

		[Fact]
		public void ADatapoolIsImportedAndExportedWithTheSeparatorTyped()
		{
			Workspace workspace = new Workspace();
			string csv = Path.Combine(workspace.Datastore, "people.csv");
			File.WriteAllText(csv, "Name|Age\nAnn|42\n");
			string exported = Path.Combine(workspace.Datastore, "out.csv");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					ModalDriver.Find(wizard, "comboBoxDatapoolName").Text = csv;
					// "|" is typed into the combo's text rather than selected from its list, in
					// both the import and the export wizard.
					ModalDriver.Find(wizard, "comboBoxSeparators").Text = "|";
					((CheckBox) ModalDriver.Find(wizard, "checkBoxHeader")).Checked = true;
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new NewDatapoolAction(null, workspace.Datastore, Path.Combine(workspace.Datastore, "people.rftdp")).Run());
				driver.Answer(wizard =>
				{
					ModalDriver.Find(wizard, "textBoxCSVFile").Text = exported;
					ModalDriver.Find(wizard, "comboBoxSeparators").Text = "|";
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new ExportDatapoolAction(null, workspace.Datastore, "people.rftdp").Run());
			}
			Assert.Equal(new string[] { "Name", "Age" }, Columns(Open(Path.Combine(workspace.Datastore, "people.rftdp"))));
			// The export writes the typed separator and CRLF line endings.
			Assert.Equal("Name|Age\r\nAnn|42\r\n", File.ReadAllText(exported));
		}

		[Fact]
		public void AFinishedNewDatapoolOrExportWizardIsNoLongerOpenAndItsDialogIsReleased()
		{
			Workspace workspace = new Workspace();
			Form export = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard => ModalDriver.Click(wizard, "finishButton"));
				Assert.True(new NewDatapoolAction(null, workspace.Datastore, Path.Combine(workspace.Datastore, "empty.rftdp")).Run());
				// Once the action returns, the wizard's static open flag must be clear.
				Assert.False(NewDatapoolWizard.IsNewDatapoolWizardOpen());
				driver.Answer(wizard =>
				{
					export = wizard;
					ModalDriver.Find(wizard, "textBoxCSVFile").Text = Path.Combine(workspace.Datastore, "out.csv");
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new ExportDatapoolAction(null, workspace.Datastore, "empty.rftdp").Run());
				Assert.False(ExportDatapoolWizard.IsExportDatapoolWizardOpen());
				// The callback keeps the export form so that its disposal can be checked after
				// Run.
				Assert.True(export.IsDisposed);
			}
		}

		[Fact]
		public void ScriptsAreLinkedToADatapoolOnlyOnceTheUserAgreesToReplaceTheirOwn()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition first = workspace.NewScript("Script1");
			Link(workspace.NewScript("Script2"), "other.rftdp");
			workspace.NewScript("Script3");
			string pool = Path.Combine(workspace.Datastore, "pool.rftdp");
			// The datapool file is created directly, without a wizard, so only the linking is
			// driven through the UI.
			new DatapoolCreate(workspace.Datastore, "pool.rftdp", null, null, false, false, false).Run();
			Action<Form> tickTwo = wizard =>
			{
				TreeView tree = (TreeView) ModalDriver.Find(wizard, "treeViewScripts");
				// Finish stays disabled until a script is ticked.
				Assert.False(ModalDriver.Find(wizard, "finishButton").Enabled);
				// The scripts hang under the tree's first top-level node.
				Check(tree, Node(tree.Nodes[0].Nodes, "Script1"));
				Check(tree, Node(tree.Nodes[0].Nodes, "Script2"));
				ModalDriver.Click(wizard, "finishButton");
			};
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(tickTwo);
				driver.Answer(box =>
				{
					// the one script linked to another datapool is listed
					Assert.EndsWith("Script2--other.rftdp", ModalDriver.Text(box));
					Assert.DoesNotContain("Script1", ModalDriver.Text(box));
					ModalDriver.Click(box, "No");
				});
				// Answering No cancels the whole link, so Script1, which had no datapool, is left
				// unlinked as well.
				Assert.False(new DpAssociateScriptAction(workspace.Ide.Dte, workspace.Datastore, pool).Run());
				Assert.Equal("", workspace.Load("Script1").GetDatapoolName());
				Assert.Equal("other.rftdp", workspace.Load("Script2").GetDatapoolName());

				driver.Answer(tickTwo);
				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				Assert.True(new DpAssociateScriptAction(workspace.Ide.Dte, workspace.Datastore, pool).Run());
			}
			Assert.Equal("pool.rftdp", workspace.Load("Script1").GetDatapoolName());
			Assert.Equal("pool.rftdp", workspace.Load("Script2").GetDatapoolName());
			// Script3 was never ticked, so it keeps an empty datapool name.
			Assert.Equal("", workspace.Load("Script3").GetDatapoolName());
		}

		[Fact]
		public void ARenamedColumnIsRenamedInTheScriptsThatUseItOpenOrClosed()
		{
			// %temp%, where the closed script is rewritten, is always there on Windows
			Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
			Workspace workspace = new Workspace();
			// The body holds a real lookup, a commented-out copy of it and a plain "Name" string.
			// Only the first may be renamed.
			string body = "\t\tName().SetText(DpString(\"Name\"))\n\t\t' DpString(\"Name\")\n\t\tTitle().SetText(\"Name\")";
			ScriptDefinition[] scripts = { workspace.NewScript("Open"), workspace.NewScript("Closed"), workspace.NewScript("Unlinked") };
			foreach (ScriptDefinition script in scripts)
			{
				string file = script.GetScriptFile().FullName;
				// Replace puts the body in place of every run of two blank, tab-indented lines in
				// each new script.
				File.WriteAllText(file, File.ReadAllText(file).Replace("\n\t\t\n\t\t\n", "\n" + body + "\n"));
			}
			Link(scripts[0], "pool.rftdp");
			Link(scripts[1], "pool.rftdp");
			string unlinked = File.ReadAllText(scripts[2].GetScriptFile().FullName);
			workspace.Open(scripts[0], 15);
			// The disk copy of the open script is saved so the test can show that the rename
			// touches only the editor.
			string saved = File.ReadAllText(scripts[0].GetScriptFile().FullName);
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					TreeView tree = (TreeView) ModalDriver.Find(wizard, "treeViewScripts");
					// Only the two linked scripts are offered, so Unlinked does not appear in the
					// tree.
					Assert.Equal(2, tree.Nodes.Count);
					Check(tree, Node(tree.Nodes, "Open"));
					Check(tree, Node(tree.Nodes, "Closed"));
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new DpUpdateAssociateScriptAction(workspace.Ide.Dte, workspace.Datastore,
					Path.Combine(workspace.Datastore, "pool.rftdp"), "Name", "FullName").Run());
			}
			string renamed = "\t\tName().SetText(DpString(\"FullName\"))\n\t\t' DpString(\"Name\")\n\t\tTitle().SetText(\"Name\")";
			// the open one is changed in the editor, not under it on disk
			Assert.Contains(renamed, workspace.EditorText());
			Assert.Equal(saved, File.ReadAllText(scripts[0].GetScriptFile().FullName));
			// The rewritten file may have CRLF endings, so carriage returns are removed before
			// matching.
			Assert.Contains(renamed, File.ReadAllText(scripts[1].GetScriptFile().FullName).Replace("\r", ""));
			Assert.Equal(unlinked, File.ReadAllText(scripts[2].GetScriptFile().FullName));
		}

		[Fact]
		public void AColumnOfADatapoolInAFolderIsRenamedInTheScriptsThatUseIt()
		{
			Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Closed");
			string file = script.GetScriptFile().FullName;
			File.WriteAllText(file, File.ReadAllText(file).Replace("\n\t\t\n\t\t\n", "\n\t\tName().SetText(DpString(\"Name\"))\n"));
			// The script names the datapool with a forward slash, while the action gets a path
			// built with the system separator. The two must still match.
			Link(script, "data/pool.rftdp");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					TreeView tree = (TreeView) ModalDriver.Find(wizard, "treeViewScripts");
					Check(tree, Node(tree.Nodes, "Closed"));
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new DpUpdateAssociateScriptAction(workspace.Ide.Dte, workspace.Datastore,
					Path.Combine(workspace.Datastore, "data", "pool.rftdp"), "Name", "FullName").Run());
			}
			Assert.Contains("Name().SetText(DpString(\"FullName\"))", File.ReadAllText(file));
		}

		// The update of the scripts' datapool references: a line with two lookups, the dialog, a failure.

		/// <summary>Links a closed script with the line to the datapool and updates its references.</summary>
		private static bool UpdateClosedScript(Workspace workspace, string line)
		{
			// Each call makes a new "Closed" script in the given workspace, so every test passes
			// its own workspace.
			ScriptDefinition script = workspace.NewScript("Closed");
			string file = script.GetScriptFile().FullName;
			File.WriteAllText(file, File.ReadAllText(file).Replace("\n\t\t\n\t\t\n", "\n\t\t" + line + "\n"));
			Link(script, "pool.rftdp");
			// Run returns true when the references were updated, and false after the failure
			// message was shown.
			return new DpUpdateAssociateScriptAction(workspace.Ide.Dte, workspace.Datastore,
				Path.Combine(workspace.Datastore, "pool.rftdp"), "Name", "FullName").Run();
		}

		private static void TickClosedAndFinish(Form wizard)
		{
			TreeView tree = (TreeView) ModalDriver.Find(wizard, "treeViewScripts");
			Check(tree, Node(tree.Nodes, "Closed"));
			ModalDriver.Click(wizard, "finishButton");
		}

		[Fact]
		public void EveryLookupOfALineIsRenamedAndTheWizardIsReleased()
		{
			Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
			Workspace workspace = new Workspace();
			Form dialog = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard => { dialog = wizard; TickClosedAndFinish(wizard); });
				// The line holds a plain "Name" string and a DpString("Name") lookup. Only the
				// lookup is renamed.
				Assert.True(UpdateClosedScript(workspace, "If Title().GetProperty(\"Name\") = DpString(\"Name\") Then"));
			}
			Assert.Contains("If Title().GetProperty(\"Name\") = DpString(\"FullName\") Then", File.ReadAllText(workspace.Load("Closed").GetScriptFile().FullName));
			// The wizard form is disposed once the action has finished.
			Assert.True(dialog.IsDisposed);
		}

		[Fact]
		public void AnUpdateThatFailsSaysSoAndEndsTheOperation()
		{
			// the closed script is rewritten through a file in %temp%, here a folder that is not there
			Environment.SetEnvironmentVariable("temp", Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N")));
			// Setting a known value first shows that the failed operation restores what it changed
			// at its start.
			Privaro.Test.Ft.Sys.OperatingSystem.SetForegroundLockTimeout(5000);
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(TickClosedAndFinish).Answer(box =>
				{
					// Kind reports the message box's type, which here must be Error.
					Assert.Equal("Error", ModalDriver.Kind(box));
					Assert.StartsWith("The scripts could not be updated.", ModalDriver.Text(box));
					ModalDriver.Click(box, "OK");
				});
				// With temp pointing at a missing folder, the rewrite of the closed script fails,
				// so the action returns false.
				Assert.False(UpdateClosedScript(new Workspace(), "Name().SetText(DpString(\"Name\"))"));
			}
			// the operation's end gives back what its start took
			Assert.Equal(5000, Privaro.Test.Ft.Sys.OperatingSystem.GetForegroundLockTimeout());
			// temp is restored only after the assertions pass, so later tests in this class set it
			// themselves.
			Environment.SetEnvironmentVariable("temp", Path.GetTempPath());
		}

		[Fact]
		public void AColumnIsInsertedAfterTheOneChosenOrAsTheFirst()
		{
			Workspace workspace = new Workspace();
			string csv = Path.Combine(workspace.Datastore, "in.csv");
			File.WriteAllText(csv, "a,b\n1,2\n");
			// With the "," separator and a header row, pool.rftdp gets columns a and b and one
			// record: 1, 2.
			new DatapoolCreate(workspace.Datastore, "pool.rftdp", csv, ",", true, false, false).Run();
			new DatapoolCreate(workspace.Datastore, "empty.rftdp", null, null, false, false, false).Run();
			DatapoolAccess pool = Open(Path.Combine(workspace.Datastore, "pool.rftdp"));
			DatapoolAccess empty = Open(Path.Combine(workspace.Datastore, "empty.rftdp"));
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					// Finish stays disabled until a column name is entered.
					Assert.False(ModalDriver.Find(wizard, "finishButton").Enabled);
					ModalDriver.Find(wizard, "textBoxColumnName").Text = "c";
					((ComboBox) ModalDriver.Find(wizard, "comboBoxColumnHeader")).SelectedItem = "a";
					((ComboBox) ModalDriver.Find(wizard, "comboBoxInsertLoc")).SelectedIndex = 1;
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new InsertColumnAction(workspace.Ide.Dte, LoadedDatapool(workspace, "pool.rftdp")).Run());
				driver.Answer(wizard =>
				{
					// The empty datapool has no column to insert after, so the named column
					// becomes the first.
					ModalDriver.Find(wizard, "textBoxColumnName").Text = "first";
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new InsertColumnAction(workspace.Ide.Dte, LoadedDatapool(workspace, "empty.rftdp")).Run());
			}
			Assert.Equal(new string[] { "a", "c", "b" }, Columns(pool));
			// The inserted column's cell starts as null, and the neighbouring values keep their
			// records.
			Assert.Equal(new object[] { "1", null, "2" }, new object[] { pool.GetCellValue(0, 0, 0), pool.GetCellValue(0, 1, 0), pool.GetCellValue(0, 2, 0) });
			Assert.Equal(new string[] { "first" }, Columns(empty));
		}

		// Insert column: the type chosen.

		[Fact]
		public void AnInsertedColumnHasTheTypeChosen()
		{
			Workspace workspace = new Workspace();
			new DatapoolCreate(workspace.Datastore, "empty.rftdp", null, null, false, false, false).Run();
			DatapoolAccess empty = Open(Path.Combine(workspace.Datastore, "empty.rftdp"));
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					ModalDriver.Find(wizard, "textBoxColumnName").Text = "n";
					((ComboBox) ModalDriver.Find(wizard, "comboBoxColumnType")).SelectedItem = "Integer";
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new InsertColumnAction(workspace.Ide.Dte, LoadedDatapool(workspace, "empty.rftdp")).Run());
			}
			Assert.Equal("Integer", empty.GetColTypeName(0));
		}

		/// <summary>The datapool the datapool editor has open.</summary>
		private static IDatapool LoadedDatapool(Workspace workspace, string name)
		{
			return DatapoolFactory.Get().Load(new FileInfo(Path.Combine(workspace.Datastore, name)), true);
		}

		[Fact]
		public void DataDrivenCommandsSetTheCapturedObjectsFromNewColumnsOfTheScriptsDatapool()
		{
			Workspace workspace = new Workspace();
			ScriptDefinition script = workspace.NewScript("Script1");
			string before = File.ReadAllText(script.GetScriptFile().FullName);
			// nothing captured, nothing inserted
			workspace.UserDoes();
			workspace.Open(script, 15);
			new DatapoolDriverAction(workspace.Ide.Dte).Run();
			Assert.Equal(before, workspace.EditorText());
			Assert.Equal("", workspace.Load("Script1").GetDatapoolName());

			// Each capture is a tab-separated record. As the assertions show, its first field
			// becomes both the column and the object method name, its type becomes the helper's
			// return type, and its last field becomes the cell value.
			workspace.UserDoes("Name\tTextGuiTestObject\tText\tname=name\tAnn", "Age\tTextGuiTestObject\tText\tname=age\t42");
			new DatapoolDriverAction(workspace.Ide.Dte).Run();
			string[] lines = workspace.EditorText().Split('\n');
			// Three editor lines starting at index 14 must hold the two inserted SetText lookups,
			// in capture order, followed by the blank indented line.
			Assert.Equal(new string[] { "\t\tName().SetText(DpString(\"Name\"))", "\t\tAge().SetText(DpString(\"Age\"))", "\t\t" },
				new ArraySegment<string>(lines, 14, 3));
			ScriptDefinition stored = workspace.Load("Script1");
			Assert.True(stored.IsPrivateDatapool());
			// The stored datapool name may use backslashes, so they are converted before the file
			// is opened.
			DatapoolAccess grid = Open(Path.Combine(workspace.Datastore, stored.GetDatapoolName().Replace('\\', Path.DirectorySeparatorChar)));
			Assert.Equal(new string[] { "Name", "Age" }, Columns(grid));
			Assert.Equal(1, grid.GetRecordCount());
			Assert.Equal(new object[] { "Ann", "42" }, new object[] { grid.GetCellValue(0, 0, 0), grid.GetCellValue(0, 1, 0) });
			// The helper file gains an accessor for each captured object.
			Assert.Contains("Protected Function Age() As TextGuiTestObject", workspace.Helper("Script1"));
		}

		[Fact]
		public void TheDataDrivenCommandsOfAScriptInAFolderFillThePrivateDatapoolTheScriptAssetsName()
		{
			Workspace workspace = new Workspace();
			// The dotted name puts the script in the pkg folder.
			ScriptDefinition script = workspace.NewScript("pkg.Script1");
			workspace.UserDoes("Name\tTextGuiTestObject\tText\tname=name\tAnn");
			workspace.Open(script, 16);
			new DatapoolDriverAction(workspace.Ide.Dte).Run();

			// the script's private datapool exists already, so none is made
			ScriptAssets assets = new ScriptAssets();
			assets.Update(workspace.Ide.Dte, workspace.Datastore, "pkg.Script1");
			// ScriptAssets resolves the same private datapool. Because it exists already,
			// CreateLocalDatapool keeps it, and the captured Name column is still there.
			assets.CreateLocalDatapool();
			Assert.Equal(new string[] { "Name" }, Columns(Open(assets.GetDatapool())));
		}
	}
}
