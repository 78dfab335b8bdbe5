/*
 * Drives the new-map and merge-map wizards the way a user answers them, then reads back the maps
 * the datastore stores. Each test queues its wizard answers on a ModalDriver and then runs
 * NewMapAction or MergeMapAction. Select and Click set the wizard's controls the way a user would.
 * Map writes a map file straight into the datastore, and Ids reads a stored map's ids back in the
 * order GetIds yields them. Assertions compare ordered arrays, so they fix both which test objects
 * land in a map and their order.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Map;
using Privaro.Test.Ft.VisualStudio.Project;
using Xunit;

namespace Privaro.Test.Ft.Tests.Assets
{
	/// <summary>New and merged test-object maps, through their wizards as the user answers them.</summary>
	[Collection("UI")]
	public class MapTests
	{
		/// <summary>
		/// xUnit builds a new class instance for every test, so each test gets its own temporary
		/// datastore, registered by Workspace's constructor.
		/// </summary>
		private readonly Workspace workspace = new Workspace();

		/// <summary>Picks the items as the user does: where the list shows them.</summary>
		private static void Select(Form wizard, params string[] items)
		{
			ListView list = (ListView) ModalDriver.Find(wizard, "listAssets");
			foreach (ListViewItem item in list.Items)
			{
				// Hit-testing two pixels inside each item's bounds shows the item is really drawn
				// where it claims to be; an item laid out elsewhere or covered by another row
				// fails here.
				Assert.Same(item, list.GetItemAt(item.Bounds.X + 2, item.Bounds.Y + 2));
				// Every row's Selected flag is set, so rows not named are deselected. Names are
				// compared exactly with the row text, and a name no row has is ignored.
				item.Selected = Array.IndexOf(items, item.Text) >= 0;
			}
		}

		/// <summary>A click on a radio button checks it; on a check box it turns it over.</summary>
		private static void Click(Form wizard, string control)
		{
			Control clicked = ModalDriver.Find(wizard, control);
			// A disabled control fails the test, because setting Checked directly would otherwise
			// get past what a user could not click.
			Assert.True(clicked.Enabled);
			// Any control that is neither a RadioButton nor a CheckBox makes the cast below throw.
			if (clicked is RadioButton)
				((RadioButton) clicked).PerformClick();
			else
				((CheckBox) clicked).Checked = !((CheckBox) clicked).Checked;
		}

		/// <summary>
		/// The ids are collected into an ArrayList so that ToArray() can be compared against an
		/// expected sequence, order included.
		/// </summary>
		private ArrayList Ids(string map)
		{
			ArrayList ids = new ArrayList();
			IEnumerator each = TestObjectMap.Load(new FileInfo(Path.Combine(workspace.Datastore, map))).GetIds();
			while (each.MoveNext())
				ids.Add(each.Current);
			return ids;
		}

		/// <summary>
		/// Writes the map without the wizard; every object gets class GuiTestObject and role
		/// PushButton, and only the ids differ.
		/// </summary>
		private void Map(string name, params string[] ids)
		{
			TestObjectMap map = new TestObjectMap();
			foreach (string id in ids)
				map.Add(new MappedTestObject(id, "GuiTestObject", "PushButton"));
			TestObjectMap.Store(map, new FileInfo(Path.Combine(workspace.Datastore, name)));
		}

		[Fact]
		public void ANewMapIsEmptyWhenTheUserTurnsBackFromCopying()
		{
			workspace.ScriptWithAssets();
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					// copying picks the first script for a start
					Click(wizard, "radioCopyTestObjects");
					// Switching back to an empty map must drop the script the copy option picked,
					// which the empty id list below checks.
					Click(wizard, "radioCreateEmptyMap");
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new NewMapAction(workspace.Ide.Dte, workspace.Datastore, Path.Combine(workspace.Datastore, "Orders.rftmap")).Run());
			}
			Assert.Empty(Ids("Orders.rftmap"));
			// checkMapDefault was never flipped, so the datastore keeps no default map name.
			Assert.Equal("", Datastore.GetDefaultMapName(workspace.Datastore));
		}

		[Fact]
		public void ANewMapTakesTheTestObjectsOfAScriptWhichItThenServesAsTheDefaultMap()
		{
			ScriptDefinition script = workspace.ScriptWithAssets();
			// Script2 gives the list a second script that stays unselected; afterwards it must
			// still name its own private map under resources.
			workspace.NewScript("Script2");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					Click(wizard, "radioCopyTestObjects");
					Select(wizard, "Script1");
					// Both check boxes are flipped from their initial state; the asserts below
					// show Script1 reconnected to Orders.rftmap and that map made the datastore
					// default.
					Click(wizard, "checkReconnect");
					Click(wizard, "checkMapDefault");
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new NewMapAction(workspace.Ide.Dte, workspace.Datastore, Path.Combine(workspace.Datastore, "Orders.rftmap")).Run());
			}
			// The ids follow the order in which ScriptWithAssets created the test objects:
			// PlaceOrder, then Name.
			Assert.Equal(new object[] { script.GetMapId("PlaceOrder"), script.GetMapId("Name") }, Ids("Orders.rftmap").ToArray());
			Assert.Equal("Orders.rftmap", workspace.Load("Script1").GetMapName());
			Assert.Equal(@"resources\Script2.rftxmap", workspace.Load("Script2").GetMapName());
			// The default map name is stored with a leading directory separator, unlike the
			// script's own map name.
			Assert.Equal(Path.DirectorySeparatorChar + "Orders.rftmap", Datastore.GetDefaultMapName(workspace.Datastore));
		}

		/// <summary>The copy page shown again, as a wizard shows a page the user comes back to.</summary>
		[Fact]
		public void TheCopyPageListsEachMapOnceAndOffersNoReconnectingForMapsAlone()
		{
			// Two maps and no scripts, so every row the page lists is a map.
			Map("Orders.rftmap", "PlaceOrder.1");
			Map("Members.rftmap", "Logon.1");
			NewMapCopyTestObjectsPage page = new NewMapCopyTestObjectsPage(workspace.Datastore);
			using (Form wizard = new Form())
			{
				wizard.Controls.Add(page.GetControl());
				wizard.Show();
				page.SetVisible(true);
				page.SetVisible(false);
				// Showing the page a second time must not add its rows again; otherwise the count
				// would be four.
				page.SetVisible(true);
				Assert.Equal(2, ((ListView) ModalDriver.Find(wizard, "listAssets")).Items.Count);
				Click(wizard, "radioCopyTestObjects");
				// With only maps listed, reconnecting stays disabled even once copying is chosen.
				Assert.False(ModalDriver.Find(wizard, "checkReconnect").Enabled);
			}
		}

		[Fact]
		public void TheTestObjectsOfAScriptInAFolderAreCopiedIntoANewMapAndMergedIntoAnother()
		{
			// A dotted name puts the script in a folder, and the wizards list it by that dotted
			// name.
			ScriptDefinition script = workspace.ScriptWithAssets("pkg.Script1");
			Map("Target.rftmap", "Close.1");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					Click(wizard, "radioCopyTestObjects");
					Select(wizard, "pkg.Script1");
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new NewMapAction(workspace.Ide.Dte, workspace.Datastore, Path.Combine(workspace.Datastore, "Orders.rftmap")).Run());
				driver.Answer(wizard =>
				{
					Select(wizard, "pkg.Script1");
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new MergeMapAction(workspace.Ide.Dte, workspace.Datastore, Path.Combine(workspace.Datastore, "Target.rftmap")).Run());
			}
			Assert.Equal(new object[] { script.GetMapId("PlaceOrder"), script.GetMapId("Name") }, Ids("Orders.rftmap").ToArray());
			// The merged ids follow the target map's own Close.1, in the script's order.
			Assert.Equal(new object[] { "Close.1", script.GetMapId("PlaceOrder"), script.GetMapId("Name") }, Ids("Target.rftmap").ToArray());
		}

		[Fact]
		public void TheChosenMapsAreMergedIntoTheMapUnlessTheUserCancels()
		{
			Map("Target.rftmap", "Close.1");
			Map("Orders.rftmap", "PlaceOrder.1", "Name.1");
			Map("Members.rftmap", "Logon.1");
			string target = Path.Combine(workspace.Datastore, "Target.rftmap");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					Select(wizard, "Orders.rftmap", "Members.rftmap");
					ModalDriver.Click(wizard, "Cancel");
				});
				Assert.False(new MergeMapAction(workspace.Ide.Dte, workspace.Datastore, target).Run());
				// After Cancel the target still holds only its own id.
				Assert.Equal(new object[] { "Close.1" }, Ids("Target.rftmap").ToArray());

				driver.Answer(wizard =>
				{
					Select(wizard, "Orders.rftmap", "Members.rftmap");
					ModalDriver.Click(wizard, "finishButton");
				});
				Assert.True(new MergeMapAction(workspace.Ide.Dte, workspace.Datastore, target).Run());
			}
			// Logon.1 comes before the Orders ids, although Orders.rftmap was passed to Select
			// first; Select only sets each row's flag, so the order of its arguments decides
			// nothing.
			Assert.Equal(new object[] { "Close.1", "Logon.1", "PlaceOrder.1", "Name.1" }, Ids("Target.rftmap").ToArray());
		}
	}
}
