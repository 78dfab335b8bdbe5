using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script.Services;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Tests.Cm;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.DataTransfer;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests.DataTransfer
{
	/// <summary>
	/// Moving a datastore's assets to another through a data transfer file, with the export and
	/// import wizards as the IDE runs them.
	/// </summary>
	[Collection("UI")]
	public class DataTransferTests
	{
		private static string NewDatastore(string name)
		{
			string datastore = Path.Combine(Path.GetTempPath(), "ft-" + name + "-" + Guid.NewGuid().ToString("N"));
			new CreateDatastoreService(new UIMessage(), new NullActionMonitor()).register(datastore, name, false, true);
			foreach (string map in new string[] { "Orders.rftmap", "Customers.rftmap" })
				File.WriteAllText(Path.Combine(datastore, map), "<TestObjectMap>" + name + "</TestObjectMap>");
			new rational_ide(new DevEnv(datastore).Dte);
			return datastore;
		}

		private static TreeNode Node(TreeNodeCollection nodes, string text)
		{
			foreach (TreeNode node in nodes)
				if (node.Text == text)
					return node;
			throw new InvalidOperationException("No node " + text);
		}

		/// <summary>
		/// Checks or unchecks a node as the user does: selects it and presses the space bar on the
		/// tree, which takes the key as from the keyboard (a checkbox set by code is not the user's
		/// choice to the page).
		/// </summary>
		private static void Check(TreeView tree, TreeNode node, bool check)
		{
			tree.SelectedNode = node;
			typeof(Control).GetMethod("OnKeyDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
				.Invoke(tree, new object[] { new KeyEventArgs(Keys.Space) });
			Assert.Equal(check, node.Checked);
		}

		private static string[] Entries(string archive)
		{
			List<string> entries = new List<string>();
			using (ZipArchive zip = new ZipArchive(File.OpenRead(archive)))
				foreach (ZipArchiveEntry entry in zip.Entries)
					entries.Add(entry.FullName);
			entries.Sort(StringComparer.Ordinal);
			return entries.ToArray();
		}

		[Fact]
		public void AScriptAMapAndALogGoToAnotherDatastoreOverwritingTheChosenFile()
		{
			string source = NewDatastore("source");
			// a datapool in a folder, named by the folder's tree and by the script's definition
			Directory.CreateDirectory(Path.Combine(source, "data"));
			File.WriteAllText(Path.Combine(source, "data", "People.rftdp"), "<Datapool><EquivalenceClass /></Datapool>");
			new NewScriptService(null, new NullActionMonitor(), null, null).Create(source, "Sale", "Orders.rftmap", @"data\People.rftdp", "", "vb",
				true, false, false, "", false);
			File.WriteAllText(Path.Combine(source, "Spare.rftmap"), "<TestObjectMap />");
			string log = Path.Combine(source + "_logs", "run1");
			Directory.CreateDirectory(log);
			File.WriteAllText(LogManager.GetLogFile(log), "INFO\tScript start Sale\n");
			File.WriteAllText(Path.Combine(log, "Sale.Total.actual.rftvp"), "<VP/>");
			string transfer = Path.Combine(Path.GetTempPath(), "ft-" + Guid.NewGuid().ToString("N") + ".rftvdtr");

			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					TreeView tree = (TreeView) ModalDriver.Find(wizard, "treeViewFiles");
					Assert.True(Node(tree.Nodes, "Sale").Checked);
					Assert.True(Node(tree.Nodes, "Orders").Checked);
					Check(tree, Node(Node(tree.Nodes, "Logs").Nodes, "run1"), true);
					ModalDriver.Find(wizard, "exportNameField").Text = "transfer.rftvdtr";
					Assert.False(ModalDriver.Find(wizard, "finishButton").Enabled);
					// a folder that is not there: the export fails, and the wizard is shown again
					ModalDriver.Find(wizard, "exportNameField").Text = Path.Combine(transfer + ".missing", "transfer");
					ModalDriver.Click(wizard, "finishButton");
				});
				driver.Answer(error =>
				{
					Assert.StartsWith("The export failed.", ModalDriver.Text(error));
					ModalDriver.Click(error, "OK");
				});
				driver.Answer(wizard =>
				{
					TreeView tree = (TreeView) ModalDriver.Find(wizard, "treeViewFiles");
					Assert.True(Node(Node(tree.Nodes, "Logs").Nodes, "run1").Checked);
					// a map unchecked after the failed export stays out of the next one
					Check(tree, Node(tree.Nodes, "Spare"), false);
					ModalDriver.Find(wizard, "exportNameField").Text = transfer.Substring(0, transfer.Length - ".rftvdtr".Length);
					ModalDriver.Click(wizard, "finishButton");
				});
				new ExportAction(source).Run();
			}
			Assert.Equal(new string[] { "datastore/Customers.rftmap", "datastore/Orders.rftmap", "datastore/Sale.vb", "datastore/data/People.rftdp", "datastore/resources/Sale.rftdef",
				"datastore/resources/SaleHelper.vb", "logs/run1/Sale.Total.actual.rftvp", "logs/run1/rational_ft_log.txt" }, Entries(transfer));

			// Both maps are in the other datastore already: the user replaces one of them.
			string target = NewDatastore("target");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					ModalDriver.Find(wizard, "importNameField").Text = transfer + ".missing";
					Assert.False(ModalDriver.Find(wizard, "finishButton").Enabled);
					ModalDriver.Find(wizard, "importNameField").Text = transfer;
					ModalDriver.Click(wizard, "nextButton");
					ListView files = (ListView) ModalDriver.Find(wizard, "listViewFiles");
					Assert.Equal(2, files.Items.Count);
					foreach (ListViewItem file in files.Items)
						file.Checked = file.Text.EndsWith("Orders.rftmap");
					ModalDriver.Click(wizard, "finishButton");
				});
				new ImportAction(target).Run();
			}
			Assert.Equal("<TestObjectMap>source</TestObjectMap>", File.ReadAllText(Path.Combine(target, "Orders.rftmap")));
			Assert.Equal("<TestObjectMap>target</TestObjectMap>", File.ReadAllText(Path.Combine(target, "Customers.rftmap")));
			Assert.Equal(File.ReadAllText(Path.Combine(source, "Sale.vb")), File.ReadAllText(Path.Combine(target, "Sale.vb")));
			Assert.True(ScriptDefinition.GetFile(target, "Sale").Exists);
			Assert.True(LogManager.HasLog(Path.Combine(target + "_logs", "run1")));
			Assert.True(File.Exists(Path.Combine(target + "_logs", "run1", "Sale.Total.actual.rftvp")));
		}
	}

	/// <summary>An import into a datastore in a snapshot view over one of its logs and its script.</summary>
	[Collection("UI")]
	public class ImportUnderCMTests : SnapshotView
	{
		private readonly string transfer = Path.Combine(Path.GetTempPath(), "ft-" + Guid.NewGuid().ToString("N") + ".rftvdtr");

		/// <summary>Imports the transfer file, replacing every file the wizard offers, as listed.</summary>
		private void Import(string[] offered, Action<Form> error)
		{
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(wizard =>
				{
					ModalDriver.Find(wizard, "importNameField").Text = transfer;
					ModalDriver.Click(wizard, "nextButton");
					ListView files = (ListView) ModalDriver.Find(wizard, "listViewFiles");
					Assert.Equal(offered, new string[] { files.Items[0].Text, files.Items[1].Text });
					ModalDriver.Click(wizard, "Select All");
					ModalDriver.Click(wizard, "finishButton");
				});
				if (error != null)
					driver.Answer(error);
				new ImportAction(datastore).Run();
			}
		}

		[Fact]
		public void AnExistingLogAndScriptAreOfferedAndCheckedOutWithTheFilesBesideTheLog()
		{
			new rational_ide(new DevEnv(datastore).Dte);
			string log = Path.Combine(datastore + "_logs", "run1");
			Directory.CreateDirectory(log);
			string actual = Path.Combine(log, "Script1.Total.actual.rftvp");
			File.WriteAllText(LogManager.GetLogFile(log), "old");
			File.WriteAllText(actual, "<VP/>");
			new CMFileTransaction(actual).AddToClearCase("", false, false);
			using (ZipArchive zip = new ZipArchive(File.Create(transfer), ZipArchiveMode.Create))
			{
				using (StreamWriter entry = new StreamWriter(zip.CreateEntry("logs/run1/rational_ft_log.txt").Open()))
					entry.Write("new");
				zip.CreateEntry("datastore/Script1.vb");
			}
			// a script is offered under its dotted name
			Import(new string[] { "run1", "Script1" }, null);
			Assert.Equal("new", File.ReadAllText(LogManager.GetLogFile(log)));
			Assert.True(State(actual).IsCheckedOutSelf());
			Assert.True(State(script.GetScriptFile().FullName).IsCheckedOutSelf());
			Assert.True(State(script.GetScriptDefinitionFile().FullName).IsCheckedOutSelf());

			// a script whose definition cannot be read: the import fails, and says so
			File.WriteAllText(script.GetScriptDefinitionFile().FullName, "");
			Import(new string[] { "run1", "Script1" }, box =>
			{
				Assert.StartsWith("The import failed.", ModalDriver.Text(box));
				ModalDriver.Click(box, "OK");
			});
			// and the IDE's wait ends
			foreach (Form form in System.Windows.Forms.Application.OpenForms)
				Assert.False(form.Name == "UIFeedback" && form.Visible);
		}
	}
}
