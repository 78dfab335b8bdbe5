using System;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script.Services;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Tests.Ui;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Assets;
using Privaro.Test.Ft.VisualStudio.SuperScript;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests.Application
{
	/// <summary>
	/// The jobs the add-in hands to the tool's client: first-run enablement, new helper
	/// superclasses and utility classes, and a script's helper written again from its map.
	/// </summary>
	[Collection("UI")]
	public class JavaClientTests : IDisposable
	{
		/// <summary>
		/// The "N" format gives the Guid as 32 hex digits with no dashes, so each test instance
		/// works in a folder of its own.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "ft" + Guid.NewGuid().ToString("N"));
		private readonly string install;
		private readonly string datastore;

		public JavaClientTests()
		{
			install = Path.Combine(folder, "install");
			datastore = Path.Combine(folder, "Tests");
			Directory.CreateDirectory(install);
			// The manager is closed before it is created again, so each test starts with a manager
			// made over its own install folder.
			FtClientManager.Close();
			FtClientManager.CreateFtClientManager(install, Path.Combine(install, "rational_ft.jar"), "vsnet_*ide*_x1", "vsnet");
			new CreateDatastoreService(null, new NullActionMonitor()).register(datastore, "Tests", false, true);
		}

		public void Dispose()
		{
			FtClientManager.Close();
			Directory.Delete(folder, true);
		}

		[Fact]
		public void FirstRunEnablesTheDefaultJreThenEachDefaultEnvironment()
		{
			// The expected enabled.txt lists the default JRE first, from EnableDefaultJREAction.
			// The two environments follow in the order environments.txt lists them.
			File.WriteAllLines(Path.Combine(install, "environments.txt"), new string[] { "Firefox", "JRE 1.8 (C:\\Java)" });
			new EnableDefaultJREAction().Run();
			new EnableDefaultEnvironmentsAction().Run();
			Assert.Equal(new string[] { "default JRE", "Firefox", "JRE 1.8 (C:\\Java)" }, File.ReadAllLines(Path.Combine(install, "enabled.txt")));
			Assert.Null(ProgressWindow());
		}

		[Fact]
		public void EnablementThatFailsIsShownAndStillClosesItsProgress()
		{
			File.WriteAllLines(Path.Combine(install, "environments.txt"), new string[] { "Firefox" });
			// A directory named enabled.txt stands where the file would be written, so writing the
			// enablement fails and raises the error box the driver dismisses.
			Directory.CreateDirectory(Path.Combine(install, "enabled.txt"));
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "OK"));
				new EnableDefaultEnvironmentsAction().Run();
			}
			Assert.Null(ProgressWindow());
		}

		[Fact]
		public void NewHelperSuperclassIsOfferedToScriptsAndNewUtilityClassIsNot()
		{
			// Both classes go into the datastore's lib folder. Only the one made by
			// NewSuperScriptAction is expected back from GetSuperClasses, as lib.Base and as its
			// one item.
			Assert.True(new NewSuperScriptAction(datastore, Path.Combine(datastore, "lib", "Base.vb"), "vb").Run());
			Assert.True(new NewUtilityClassAction(datastore, Path.Combine(datastore, "lib", "Strings.vb"), "vb").Run());
			Assert.Contains("Public MustInherit Class Base", File.ReadAllText(Path.Combine(datastore, "lib", "Base.vb")));
			// The namespace is taken from the lib subfolder, and the line ends with "\n" alone.
			Assert.Contains("Namespace lib\n", File.ReadAllText(Path.Combine(datastore, "lib", "Strings.vb")));

			System.Collections.IEnumerator superclasses = DatastoreDefinition.Get(datastore).GetSuperClasses("vb");
			Assert.True(superclasses.MoveNext());
			Assert.Equal("lib.Base", superclasses.Current);
			Assert.False(superclasses.MoveNext());
		}

		[Fact]
		public void ClassThatIsNoValidNameIsRefusedWithAnError()
		{
			// A class name starting with a digit is refused. Run gives false after the error box
			// is answered, and no file is written.
			string file = Path.Combine(datastore, "lib", "2Base.vb");
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "OK"));
				Assert.False(new NewSuperScriptAction(datastore, file, "vb").Run());
			}
			Assert.False(File.Exists(file));
		}

		[Fact]
		public void UpdateHelperWritesTheHelperFromTheMapAndReopensTheScript()
		{
			// A Visual Basic script a.Login gets its helper under resources\a, and before the map
			// changes that helper has no OK member.
			ScriptDefinition script = new NewScriptService(null, new NullActionMonitor(), null, null).Create(datastore, "a.Login", "", "", "", "vb",
				true, false, false, "", false);
			string helper = Path.Combine(datastore, "resources", "a", "LoginHelper.vb");
			Assert.DoesNotContain("OK()", File.ReadAllText(helper));

			// The map gains the test object the script names, as a recording elsewhere would leave it.
			FileInfo map = new FileInfo(Path.Combine(datastore, script.GetMapName().Replace('\\', Path.DirectorySeparatorChar)));
			TestObjectMap objects = TestObjectMap.Load(map);
			objects.Add(new MappedTestObject("OK.1", "GuiTestObject", "PushButton"));
			TestObjectMap.Store(objects, map);
			script.AddTestObject("OK", "OK.1");
			ScriptDefinition.Store(script, script.GetScriptDefinitionFile());

			DevEnv ide = new DevEnv(datastore);
			// The script is opened and shown so UpdateHelperAction finds it as the active
			// document. The test expects it to be active again once the helper is rewritten.
			ide.Dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, script.GetScriptFile().FullName).Visible = true;
			new UpdateHelperAction(ide.Dte).Run();
			Assert.Contains("Protected Function OK() As GuiTestObject", File.ReadAllText(helper));
			Assert.Equal(script.GetScriptFile().FullName, ide.Dte.ActiveDocument.FullName);
		}

		[Fact]
		public void UpdateHelperOfAFileThatIsNoScriptWarnsAndStillReopensIt()
		{
			// A plain class, not a script, so there is no map to write a helper from. The test
			// expects a warning box and no StringsHelper.vb.
			string file = Path.Combine(datastore, "Strings.vb");
			File.WriteAllText(file, "Public Class Strings\nEnd Class\n");
			DevEnv ide = new DevEnv(datastore);
			ide.Dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, file).Visible = true;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "OK"));
				new UpdateHelperAction(ide.Dte).Run();
			}
			Assert.Equal(file, ide.Dte.ActiveDocument.FullName);
			Assert.False(File.Exists(Path.Combine(datastore, "resources", "StringsHelper.vb")));
		}

		[Fact]
		public void WhileTheObjectLibraryIsOpenTheApplicationsToolAndTheEnablerAreRefusedUntilItsClientCloses()
		{
			new rational_ide(new DevEnv(datastore).Dte);
			new ObjectLibraryAction().Run();
			rational_ft_client client = FtClientManager.GetClient("", false);
			Assert.True(client.IsToolOpen(rational_ft_client.OBJECT_LIBRARY));
			Assert.Null(ProgressWindow());

			System.Collections.ArrayList shown = new System.Collections.ArrayList();
			// Each box is recorded as its kind and text and then clicked OK. Two answers are
			// queued, one for each action below.
			Action<Form> answer = box => { shown.Add(ModalDriver.Kind(box) + ": " + ModalDriver.Text(box)); ModalDriver.Click(box, "OK"); };
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(answer).Answer(answer);
				new ConfigEditAction().Run();
				new EnablerAction().Run();
			}
			string open = Message.Fmt("vs.objecttoolservice.open");
			// Both refusals carry the same message: the configuration editor's as a warning, the
			// enabler's as an error.
			Assert.Equal(new string[] { "Warning: " + open, "Error: " + open }, shown.ToArray());
			Assert.False(client.IsToolOpen(rational_ft_client.APPLICATIONS));
			Assert.False(client.IsToolOpen(rational_ft_client.ENABLER));
			Assert.Null(ProgressWindow());

			// The inspector asks no service; closing the client closes the object library with it.
			new InspectorAction().Run();
			Assert.True(client.IsToolOpen(rational_ft_client.INSPECTOR));
			// After the client closes, a new one from GetClient opens the enabler without a
			// refusal.
			FtClientManager.CloseClient("");
			new EnablerAction().Run();
			Assert.True(FtClientManager.GetClient("", false).IsToolOpen(rational_ft_client.ENABLER));
			Assert.Null(ProgressWindow());
		}

		/// <summary>
		/// The first visible open form named UIFeedback, or null when there is none.
		/// </summary>
		private static Form ProgressWindow()
		{
			foreach (Form form in System.Windows.Forms.Application.OpenForms)
			{
				if (form.Name == "UIFeedback" && form.Visible)
					return form;
			}
			return null;
		}
	}
}
