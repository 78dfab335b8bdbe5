/*
 * Creates scripts through the new-script wizard and checks the IDE's name checks, answering each
 * modal window with ModalDriver. The driver's answers are queued and used in order, one for each
 * modal window that opens while it is in scope, so the order of Answer calls must match the order
 * in which the code opens its windows. Each instance registers a new datastore under the temporary
 * folder and deletes it in Dispose. The class joins the "UI" collection, so xUnit does not run it
 * in parallel with the other UI tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Folder;
using Privaro.Test.Ft.VisualStudio.Script;
using Privaro.Test.Ft.VisualStudio.SuperScript;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>Creating a script through the new-script wizard, and the checks of the names the IDE proposes.</summary>
	[Collection("UI")]
	public class NewScriptTests : IDisposable
	{
		private readonly string datastore = Path.Combine(Path.GetTempPath(), "ds" + Guid.NewGuid().ToString("N"));

		public NewScriptTests()
		{
			new CreateDatastoreService(null, new NullActionMonitor()).register(datastore, "Tests", false, true);
		}

		public void Dispose()
		{
			Directory.Delete(datastore, true);
		}

		private string InDatastore(string relative)
		{
			return Path.Combine(datastore, relative.Replace('\\', Path.DirectorySeparatorChar));
		}

		[Fact]
		public void AnEmptyScriptCreatedThroughTheWizardHasItsSourceHelperAndDefinition()
		{
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard => ModalDriver.Click(wizard, "finishButton"));
				// Finishing the wizard at once takes every default, which gives a private map.
				Assert.True(new NewScriptAction(datastore, InDatastore(@"Orders\Checkout.vb"), "vb", true, false).Run());
			}
			Assert.Contains("Public Class Checkout\n\tInherits CheckoutHelper\n", File.ReadAllText(InDatastore(@"Orders\Checkout.vb")));
			Assert.Contains("Public MustInherit Class CheckoutHelper\n\tInherits Privaro.Test.Ft.Script.RationalTestScript\n",
				File.ReadAllText(InDatastore(@"resources\Orders\CheckoutHelper.vb")));
			ScriptDefinition definition = ScriptDefinition.Load(datastore, "Orders.Checkout");
			Assert.True(definition.IsPrivateMap());
			Assert.True(File.Exists(InDatastore(definition.GetMapName())));
		}

		/// <summary>
		/// The wizard's clicks open the map picker and then the superclass picker, and the two
		/// answers after it serve them in that order.
		/// </summary>
		[Fact]
		public void TheWizardsPickersShowTheSharedMapsAndOfferTheBuiltInSuperclassAsItsPageNamesIt()
		{
			TestObjectMap.Store(new TestObjectMap(), new FileInfo(InDatastore(@"maps\Shared.rftmap")));
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
					{
						ModalDriver.Click(wizard, "browseForMapButton");
						ModalDriver.Click(wizard, "browseForSuperClassButton");
						ModalDriver.Click(wizard, "finishButton");
					})
					.Answer(dialog => Pick(dialog, "listViewMaps", "textBoxMapName", 1))
					.Answer(dialog => Pick(dialog, "listViewClasses", "textBoxClassName", 0));
				Assert.True(new NewScriptAction(datastore, InDatastore("Login.vb"), "vb", true, false).Run());
			}
			ScriptDefinition definition = ScriptDefinition.Load(datastore, "Login");
			// Entry 1 of the map list is the shared map; entry 0 of the class list is the built-in
			// superclass, which is stored as "".
			Assert.Equal(@"maps\Shared.rftmap", definition.GetMapName());
			Assert.Equal("", definition.GetHelperSuperClass());
		}

		[Fact]
		public void F1WhereTheUserTypesInTheSuperclassPickerOpensItsHelp()
		{
			DevEnv ide = new DevEnv(datastore);
			new rational_ide(ide.Dte);
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(dialog =>
				{
					Control field = ModalDriver.Find(dialog, "textBoxClassName");
					// The class-name field has the focus when the dialog opens, so F1 goes to it.
					Assert.True(field.Focused);
					// the key as the window system hands it to the field that has the focus
					foreach (int message in new int[] { 0x100, 0x101 })
						field.GetType().GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
							.Invoke(field, new object[] { System.Windows.Forms.Message.Create(field.Handle, message, (IntPtr) Keys.F1, IntPtr.Zero) });
					ModalDriver.Click(dialog, "buttonCancel");
				});
				// Cancelling gives back the name passed in, unchanged.
				Assert.Equal("PrivaroTestScript", new SelectHelperSuperclassDialog().AskForBaseClassName(datastore, "vb", "PrivaroTestScript"));
			}
			// F1 in the picker issued exactly one command, the help topic of this dialog.
			Assert.Equal(new string[] { "Help.F1Help RFT.SelectHelperSuperclassDB.htm" }, ide.Commands.ToArray());
		}

		/// <summary>Takes the list's entry as a user does: where the list shows it.</summary>
		private static void Pick(Form dialog, string listName, string fieldName, int index)
		{
			ListView list = (ListView) ModalDriver.Find(dialog, listName);
			// The item is hit-tested at a point inside the bounds the list reports for it, so an
			// item laid out with no size or out of place fails the NotNull.
			Rectangle shown = list.Items[index].Bounds;
			ListViewItem item = list.GetItemAt(shown.X + 2, shown.Y + 2);
			Assert.NotNull(item);
			ModalDriver.Find(dialog, fieldName).Text = item.Text;
			ModalDriver.Click(dialog, "buttonOK");
		}

		[Fact]
		public void EachNameCheckShowsWhyItRefusesABadName()
		{
			using (ModalDriver driver = new ModalDriver())
			{
				// Each refused name first shows a message box; the two answers close one box for
				// each check, and both checks still throw.
				driver.Answer(box => ModalDriver.Click(box, "OK"))
					.Answer(box => ModalDriver.Click(box, "OK"));
				Assert.Throws<RationalTestException>(() => NewScriptAction.VerifyScriptName(datastore, InDatastore("2Login.vb"), "vb"));
				Assert.Throws<RationalTestException>(() => NewFolderAction.VerifyTestFolderName("my tests", "vb"));
			}
		}
	}
}
