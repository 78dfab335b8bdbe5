using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script.Services;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Project;
using Privaro.Test.Ft.VisualStudio.Tm;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>
	/// Deleting, renaming and copying the items of a datastore, and refreshing the solution's
	/// datastores, as the IDE's commands run the project actions; no source control.
	/// </summary>
	[Collection("UI")]
	public class ProjectActionTests : IDisposable
	{
		/// <summary>
		/// Each test gets its own root. The datastore lives in root\Orders, and Dispose removes
		/// root with everything under it.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "prj" + Guid.NewGuid().ToString("N"));
		private readonly string datastore;
		private readonly ScriptDefinition script;
		private readonly DevEnv ide;

		public ProjectActionTests()
		{
			datastore = Path.Combine(root, "Orders");
			new CreateDatastoreService(null, new NullActionMonitor()).register(datastore, "Orders", false, true);
			// Script1 has no shared map, so it gets the private map resources\Script1.rftxmap.
			script = CreateScript("Script1", "");
			ide = new DevEnv(root);
			// The holder is process-wide, so it is pointed at this test's IDE before every test.
			CMDTEHolder.GetInstance().SetDTE(ide.Dte);
			// The scripts here are VB, so the "vb" maker must be registered before any copy or
			// rename rewrites a source.
			FileFactory.GetInstance().Register("vb", new FileVBMaker());
		}

		public void Dispose()
		{
			// Some tests set these variables; clearing them keeps a test-manager repository from
			// reaching the next test.
			Environment.SetEnvironmentVariable(TestManager.REPOSITORY_SETTING, null);
			Environment.SetEnvironmentVariable(TestManager.USER_SETTING, null);
			Directory.Delete(root, true);
		}

		private ScriptDefinition CreateScript(string name, string map)
		{
			return new NewScriptService(null, new NullActionMonitor(), null, null).Create(datastore, name, map, "", "", "vb",
				true, false, false, "", false);
		}

		private string InDatastore(string relative)
		{
			return FileManager.ToPath(datastore, relative);
		}

		private ArrayList Scripts()
		{
			ArrayList names = new ArrayList();
			// GetScripts gives an enumerator, so it is drained into a list for comparison.
			IEnumerator scripts = DatastoreDefinition.Get(datastore).GetScripts();
			while (scripts.MoveNext())
				names.Add(scripts.Current);
			return names;
		}

		[Fact]
		public void DeletingAScriptDeletesItsHelperDefinitionAndMap()
		{
			string[] files = script.GetScriptAssets(false);
			// The four assets are the source, the helper, the definition and the private map.
			Assert.Equal(4, files.Length);
			Assert.True(new DeleteAction(script.GetScriptFile().FullName, RationalType.SCRIPT, DeleteHow.DELETE_FROM_FILE_SYSTEM).Run());
			foreach (string file in files)
				Assert.False(File.Exists(file), file);
			Assert.Empty(Scripts());
		}

		[Fact]
		public void AMapStillUsedIsDeletedOnlyWhenTheUserAgreesAndItsScriptsGetTheirOwn()
		{
			string map = InDatastore(@"maps\Shared.rftmap");
			Directory.CreateDirectory(Path.GetDirectoryName(map));
			TestObjectMap.Store(new TestObjectMap(), new FileInfo(map));
			CreateScript("Script2", @"maps\Shared.rftmap");
			string question = null;
			using (ModalDriver driver = new ModalDriver())
			{
				// Answering No keeps the map. The question names only the scripts that use the
				// map; Script1 has its own.
				driver.Answer(box => { question = ModalDriver.Text(box); ModalDriver.Click(box, "No"); });
				// Run returns false when the user refuses.
				Assert.False(new DeleteAction(map, RationalType.UNKNOWN, DeleteHow.DELETE_FROM_FILE_SYSTEM).Run());
			}
			Assert.Contains("Script2", question);
			Assert.DoesNotContain("Script1", question);
			Assert.True(File.Exists(map));

			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				Assert.True(new DeleteAction(map, RationalType.UNKNOWN, DeleteHow.DELETE_FROM_FILE_SYSTEM).Run());
			}
			Assert.False(File.Exists(map));
			ScriptDefinition script2 = ScriptDefinition.Load(datastore, "Script2");
			// After the shared map is deleted, Script2 gets a private map named after itself.
			Assert.Equal(@"resources\Script2.rftxmap", script2.GetMapName());
			Assert.True(File.Exists(InDatastore(script2.GetMapName())));
		}

		[Fact]
		public void DeletingAFolderDeletesTheResourcesOfItsScripts()
		{
			CreateScript("billing.Invoice", "");
			string folder = InDatastore("billing");
			Assert.True(new DeleteAction(folder, RationalType.LOG, DeleteHow.DELETE_FROM_FILE_SYSTEM).Run());
			Assert.False(Directory.Exists(folder));
			Assert.False(Directory.Exists(InDatastore(@"resources\billing")));
			Assert.Equal(new ArrayList { "Script1" }, Scripts());
		}

		[Fact]
		public void DeletingALogDeletesItsFolder()
		{
			// Logs sit beside the datastore, in a folder named after it with "_logs" added.
			string log = Path.Combine(datastore + "_logs", "run1");
			Directory.CreateDirectory(log);
			File.WriteAllText(Path.Combine(log, "rational_ft_log.txt"), "PASS");
			Assert.True(new DeleteAction(log, RationalType.LOG, DeleteHow.DELETE_FROM_FILE_SYSTEM).Run());
			Assert.False(Directory.Exists(log));
			Assert.Equal(new ArrayList { "Script1" }, Scripts());
		}

		[Fact]
		public void ARenamedScriptTakesItsHelperDefinitionAndClassName()
		{
			string newSource = InDatastore("Login.vb");
			// Renaming moves the helper, the definition and the private map, and rewrites the
			// class name in the source.
			Assert.True(new RenameAction(script.GetScriptFile().FullName, newSource, RationalType.SCRIPT).Run());
			ScriptDefinition renamed = ScriptDefinition.Load(datastore, "Login");
			Assert.Contains("Public Class Login\n\tInherits LoginHelper\n", File.ReadAllText(newSource));
			Assert.Contains("LoginHelper", File.ReadAllText(renamed.GetHelperFile().FullName));
			Assert.Equal(@"resources\Login.rftxmap", renamed.GetMapName());
			Assert.Equal(new ArrayList { "Login" }, Scripts());
			Assert.False(File.Exists(script.GetScriptFile().FullName));
		}

		[Fact]
		public void TheScriptsOfARenamedMapAndTheDefaultMapFollowItsNewName()
		{
			string map = InDatastore("Shared.rftmap");
			TestObjectMap.Store(new TestObjectMap(), new FileInfo(map));
			CreateScript("Script2", "Shared.rftmap");
			// The map is made the default first, so the rename has to carry the default along as
			// well.
			new RftNet().SetMapDefault(datastore, map);
			Assert.True(new RenameAction(map, InDatastore("Main.rftmap"), RationalType.UNKNOWN).Run());
			Assert.True(new RftNet().IsDefaultMap(datastore, InDatastore("Main.rftmap")));
			Assert.True(File.Exists(InDatastore("Main.rftmap")));
			Assert.Equal("Main.rftmap", ScriptDefinition.Load(datastore, "Script2").GetMapName());
			// A script with a private map is not touched by renaming another map.
			Assert.Equal(@"resources\Script1.rftxmap", ScriptDefinition.Load(datastore, "Script1").GetMapName());
			// The default map name is stored relative to the datastore, with a leading backslash.
			Assert.Equal(@"\Main.rftmap", Datastore.GetDefaultMapName(datastore));
		}

		[Fact]
		public void OnlyAnEmptyFolderIsRenamed()
		{
			CreateScript("billing.Invoice", "");
			using (ModalDriver driver = new ModalDriver())
			{
				// A folder that holds a script is not renamed. A box explains why, and Run still
				// returns true.
				driver.Answer(box => ModalDriver.Click(box, "OK"));
				Assert.True(new RenameAction(InDatastore("billing"), InDatastore("invoices"), RationalType.UNKNOWN).Run());
			}
			Assert.True(Directory.Exists(InDatastore("billing")));
			Assert.False(Directory.Exists(InDatastore("invoices")));

			Directory.CreateDirectory(InDatastore("drafts"));
			Assert.True(new RenameAction(InDatastore("drafts"), InDatastore("archive"), RationalType.UNKNOWN).Run());
			Assert.False(Directory.Exists(InDatastore("drafts")));
			Assert.True(Directory.Exists(InDatastore("archive")));
		}

		[Fact]
		public void ARenamedProjectTakesItsCompanionProjectAlong()
		{
			// The companion project is named "<name> - Functional Test.vbproj" and is renamed with
			// the .rftvs file.
			Assert.True(new RenameAction(InDatastore("Orders.rftvs"), InDatastore("Sales.rftvs"), RationalType.PROJECT).Run());
			Assert.True(File.Exists(InDatastore("Sales.rftvs")));
			Assert.True(File.Exists(InDatastore("Sales - Functional Test.vbproj")));
			Assert.False(File.Exists(InDatastore("Orders.rftvs")));
			Assert.False(File.Exists(InDatastore("Orders - Functional Test.vbproj")));
		}

		[Fact]
		public void ACopiedScriptGetsItsOwnFilesAndClassAndACopiedFileIsTheSame()
		{
			string copy = InDatastore("Script2.vb");
			Assert.True(new CopyAction(script.GetScriptFile().FullName, copy, RationalType.SCRIPT).Run());
			Assert.Contains("Public Class Script2\n\tInherits Script2Helper\n", File.ReadAllText(copy));
			Assert.Equal(@"resources\Script2.rftxmap", ScriptDefinition.Load(datastore, "Script2").GetMapName());
			Assert.Equal(new ArrayList { "Script1", "Script2" }, Scripts());

			File.WriteAllText(InDatastore("notes.txt"), "first");
			// A file of no known type is copied as it is, and the original stays.
			Assert.True(new CopyAction(InDatastore("notes.txt"), InDatastore("notes2.txt"), RationalType.UNKNOWN).Run());
			Assert.Equal("first", File.ReadAllText(InDatastore("notes2.txt")));
			Assert.True(File.Exists(InDatastore("notes.txt")));
		}

		[Fact]
		public void ARefreshDropsAProjectWhoseFileIsGoneAndRegistersTheOtherUnderItsName()
		{
			string sales = Path.Combine(root, "Sales");
			new CreateDatastoreService(null, new NullActionMonitor()).register(sales, "Sales", false, true);
			// The repository lies under root, so Dispose removes it too.
			Environment.SetEnvironmentVariable(TestManager.REPOSITORY_SETTING, Path.Combine(root, "tm"));
			Environment.SetEnvironmentVariable(TestManager.USER_SETTING, "tester");
			// It is registered as "Billing", but after the refresh the script source carries the
			// project's name, "Sales".
			TestManager.GetInstance().RegisterDatastore(sales, "Billing");
			DevEnv solution = new DevEnv(root);
			// With its .rftvs file gone, the refresh cannot find Orders, warns, and drops it from
			// the solution.
			File.Delete(InDatastore("Orders.rftvs"));
			string warning = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => { warning = ModalDriver.Text(box); ModalDriver.Click(box, "OK"); });
				new RefreshDatastoreAction(solution.Dte, "", 0).Run();
			}
			Assert.Equal(Message.Fmt("vs.cantfind_datastore", "Orders"), warning);
			Assert.Equal(1, solution.Dte.Solution.Projects.Count);
			Assert.Equal("Sales", solution.Dte.Solution.Projects.Item(1).Name);
			TestManager tm = TestManager.GetInstance();
			Assert.Equal("Sales", tm.GetScriptSourceNameByUID(tm.GetScriptSourceUID(sales)));
		}

		[Fact]
		public void ARefreshShowsWhyADatastoreCouldNotBeRefreshed()
		{
			string definition = InDatastore(@"resources\datastore.rftds");
			// An unreadable definition file makes the refresh show an error box that names the
			// file.
			File.WriteAllText(definition, "not a definition");
			string error = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => { error = ModalDriver.Kind(box) + ": " + ModalDriver.Text(box); ModalDriver.Click(box, "OK"); });
				new RefreshDatastoreAction(ide.Dte, "", 0).Run();
			}
			Assert.Equal("Error: " + Message.Fmt("definitionfile.unreadable", definition), error);
		}

		[Fact]
		public void ADatastoreRegisteredWithTheTestManagerIsAScriptSourceUntilItIsUnregistered()
		{
			Environment.SetEnvironmentVariable(TestManager.REPOSITORY_SETTING, Path.Combine(root, "tm"));
			Environment.SetEnvironmentVariable(TestManager.USER_SETTING, "tester");
			Assert.True(TestManager.CanDatastoreBeRegistered(datastore));
			new RegisterDatastoreAction(datastore, "Orders").Run();
			Assert.False(TestManager.CanDatastoreBeRegistered(datastore));
			Assert.True(TestManager.CanDatastoreBeUnRegistered(datastore));
			Assert.Equal("Orders", DatastorePropertyPageService.GetProjectName(datastore));
			Assert.Equal(datastore, DatastorePropertyPageService.GetProjectPath(datastore));

			string question = null;
			using (ModalDriver driver = new ModalDriver())
			{
				// The first unregister is declined with No, and the datastore stays registered.
				// The second is confirmed with Yes.
				driver.Answer(box => ModalDriver.Click(box, "No"))
					.Answer(box => { question = ModalDriver.Text(box); ModalDriver.Click(box, "Yes"); });
				new UnRegisterDatastoreAction(datastore).Run();
				Assert.True(TestManager.CanDatastoreBeUnRegistered(datastore));
				new UnRegisterDatastoreAction(datastore).Run();
			}
			Assert.Equal(Message.Fmt("wsw.unregisterdatastoreaction.warning"), question);
			Assert.True(TestManager.CanDatastoreBeRegistered(datastore));
			Assert.Null(DatastorePropertyPageService.GetScriptSourceUID(datastore));
		}

		[Fact]
		public void ADatastoreIsNotRegisteredUnderANameAnotherAlreadyHas()
		{
			string sales = Path.Combine(root, "Sales");
			new CreateDatastoreService(null, new NullActionMonitor()).register(sales, "Sales", false, true);
			Environment.SetEnvironmentVariable(TestManager.REPOSITORY_SETTING, Path.Combine(root, "tm"));
			Environment.SetEnvironmentVariable(TestManager.USER_SETTING, "tester");
			// Sales takes the name "Orders" first, so registering the Orders datastore under that
			// name only warns and leaves it unregistered.
			new RegisterDatastoreAction(sales, "Orders").Run();
			string kind = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => { kind = ModalDriver.Kind(box); ModalDriver.Click(box, "OK"); });
				new RegisterDatastoreAction(datastore, "Orders").Run();
			}
			Assert.Equal("Warning", kind);
			Assert.True(TestManager.CanDatastoreBeRegistered(datastore));
		}
	}
}
