/*
 * Exercises the datastore and script model on a real datastore folder: lookup and caching of the
 * datastore definition, placing and typing of files, loading scripts by name, name checks, helper
 * generation, templates and property pages. Each test object registers a new datastore under the
 * temporary folder in its constructor and deletes it in Dispose. xUnit builds a new instance for
 * each test, so no test sees another's files. Most tests create scripts through NewScriptService,
 * then edit files on disk and reload, since the loaded definition reflects the files only as they
 * were when it was read.
 */
using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script.Services;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>The datastore and script model: the rules the datastore and new-script jobs rest on.</summary>
	public class ModelTests : IDisposable
	{
		/// <summary>
		/// A new GUID-named folder for each instance, so runs and tests do not collide.
		/// </summary>
		private readonly string datastore = Path.Combine(Path.GetTempPath(), "ds" + Guid.NewGuid().ToString("N"));

		public ModelTests()
		{
			new CreateDatastoreService(null, new NullActionMonitor()).register(datastore, "Tests", false, true);
		}

		public void Dispose()
		{
			Directory.Delete(datastore, true);
		}

		/// <summary>
		/// Creates a VB script through the same service the new-script wizard uses, with the given
		/// dotted name and map path and the other arguments fixed.
		/// </summary>
		private ScriptDefinition CreateScript(string name, string map)
		{
			return new NewScriptService(null, new NullActionMonitor(), null, null).Create(datastore, name, map, "", "", "vb",
				true, false, false, "", false);
		}

		/// <summary>
		/// Expected paths are written with backslashes and mapped to the platform's separator here,
		/// so they also hold where the separator is '/'.
		/// </summary>
		private string InDatastore(string relative)
		{
			return Path.Combine(datastore, relative.Replace('\\', Path.DirectorySeparatorChar));
		}

		[Fact]
		public void DatastoreIsCachedPerFolderAndRefreshedInPlace()
		{
			// Get gives null both for no folder and for a folder without a datastore definition.
			Assert.Null(DatastoreDefinition.Get(null));
			Assert.Null(DatastoreDefinition.Get(Path.GetTempPath()));
			DatastoreDefinition definition = DatastoreDefinition.Get(datastore);
			// A trailing separator finds the same cached object, so the cache key does not depend
			// on it.
			Assert.Same(definition, DatastoreDefinition.Get(datastore + Path.DirectorySeparatorChar));
			Assert.Equal(0, definition.CompareMajorVersion());

			string file = InDatastore(DatastoreDefinition.DEFINITION_FILE);
			// Raising the version in the definition file and refreshing updates the object already
			// handed out: the compare that gave 0 for version 1.0 is positive for 2.0.
			File.WriteAllText(file, File.ReadAllText(file).Replace("DatastoreDefinition version=\"1.0\"", "DatastoreDefinition version=\"2.0\""));
			DatastoreDefinition.Refresh(datastore);
			Assert.True(definition.CompareMajorVersion() > 0);
			Assert.Equal("2.0", new DatastorePropertyPageService(datastore).GetDatastoreVersion());
		}

		[Fact]
		public void FilesAreFoundInTheirDatastoreAndTypedBySuffixOrPlace()
		{
			ScriptDefinition script = CreateScript("a.b.Login", "");
			string source = script.GetScriptFile().FullName;
			// The dots of a script name become folders: a.b.Login is stored as a\b\Login.vb.
			Assert.Equal(InDatastore(@"a\b\Login.vb"), source);
			Assert.Equal(datastore, DatastoreDefinition.GetDatastorePathForFile(new FileInfo(source)));
			Assert.Null(DatastoreDefinition.GetDatastorePathForFile(new FileInfo(Path.GetTempPath())));
			// The datastore-relative name is asserted with backslashes even where the platform
			// separator is '/'.
			Assert.Equal(@"a\b\Login.vb", DatastoreDefinition.GetDatastoreRelativeName(new FileInfo(source)));

			DatastoreDefinition definition = DatastoreDefinition.Get(datastore);
			// A class at the datastore root is typed as a library, while the script and a file
			// under resources are not.
			File.WriteAllText(InDatastore("Util.vb"), "Public Class Util\nEnd Class\n");
			Assert.True(definition.IsScript(new FileInfo(source)));
			Assert.False(definition.IsLibrary(new FileInfo(source)));
			Assert.True(definition.IsLibrary(new FileInfo(InDatastore("Util.vb"))));
			Assert.False(definition.IsLibrary(new FileInfo(InDatastore(@"resources\a\b\LoginHelper.vb"))));

			FileLinkedList list = new FileLinkedList();
			foreach (string asset in script.GetScriptAssets(false))
				list.Add(new DiskObj(asset));
			// The script's four assets come back in a fixed order; the two filters leave the
			// source first and the definition second.
			Assert.Equal(4, list.Count);
			list.Filter(9);
			list.Filter(5);
			Assert.Equal(2, list.Count);
			Assert.Equal(source, ((DiskObj) list[0]).GetPath());
			Assert.Equal(script.GetScriptDefinitionFile().FullName, ((DiskObj) list[1]).GetPath());
		}

		[Fact]
		public void ScriptsAreLoadedByAnyFormOfTheirNameAndThrowWhenMissing()
		{
			CreateScript("a.Login", @"\maps\Shared.rftmap");
			// The name may be given as a path with a leading separator, with forward slashes, or
			// against a datastore path that ends in a separator; each resolves to the dotted name.
			Assert.Equal("a.Login", ScriptDefinition.Load(datastore, @"\a\Login").GetScriptName());
			Assert.Equal("a.Login", ScriptDefinition.Load(datastore + @"\", "a/Login").GetScriptName());
			// The map is stored without the leading separator it was given.
			Assert.Equal(@"maps\Shared.rftmap", ScriptDefinition.Load(datastore, "a.Login").GetMapName());
			Assert.Throws<RationalTestException>(() => ScriptDefinition.Load(datastore, "a.Logout"));

			// A lookup by the shared map's path with forward slashes finds exactly the one script
			// that uses it.
			IEnumerator scripts = DatastoreDefinition.Get(datastore).GetObjectMapScripts("maps/Shared.rftmap");
			Assert.True(scripts.MoveNext());
			Assert.Equal("a.Login", scripts.Current);
			Assert.False(scripts.MoveNext());
		}

		[Fact]
		public void NamesAreCheckedPartByPart()
		{
			// Every folder part is checked, as is the file name; a space in "my tests" is refused,
			// and "a.b" is refused too.
			ScriptDefinition.VerifyTestFolderName(@"a\b2\Login.vb", "vb");
			ScriptDefinition.VerifyTestFolderName(@"pools\Orders.rftdp", "vb");
			Assert.Throws<RationalTestException>(() => ScriptDefinition.VerifyTestFolderName(@"my tests\Login.vb", "vb"));
			Assert.Throws<RationalTestException>(() => ScriptDefinition.VerifyTestFolderName("a.b", "vb"));
			ScriptDefinition.VerifyDatapoolName("Orders 2", "vb");
			Assert.Throws<RationalTestException>(() => ScriptDefinition.VerifyDatapoolName("Orders:2", "vb"));
		}

		[Fact]
		public void TheHelperHasAPairOfAccessorsForEachMappedTestObjectAndVp()
		{
			ScriptDefinition script = CreateScript("a.Order", "");
			TestObjectMap map = new TestObjectMap();
			// The map holds only id "1", so in the definition edited below "OK" resolves to a
			// button and "Gone" (id "2") counts as deleted from the map.
			map.Add(new MappedTestObject("1", "GuiTestObject", "Button"));
			TestObjectMap.Store(map, new FileInfo(InDatastore(script.GetMapName())));
			File.WriteAllText(script.GetScriptDefinitionFile().FullName, File.ReadAllText(script.GetScriptDefinitionFile().FullName)
				.Replace("</ScriptDefinition>", "<TestObject name=\"OK\" id=\"1\" /><TestObject name=\"Gone\" id=\"2\" />"
				+ "<VerificationPoint name=\"Total\" /></ScriptDefinition>"));
			// Reloaded because the definition was changed on disk after the script was created.
			script = ScriptDefinition.Load(datastore, "a.Order");
			Assert.Equal("button", script.GetRole("OK").ToLower());
			Assert.True(script.IsDeletedFromMap("Gone"));
			Assert.Equal(InDatastore(@"resources\a\Order.Total.base.rftvp"), script.GetVpFileName("Total"));

			// The helper gets two accessors for "OK", one with an anchor and flags, and one
			// TotalVP accessor for the VP, and nothing for the deleted "Gone".
			HelperWriter.Write(script);
			string helper = File.ReadAllText(InDatastore(@"resources\a\OrderHelper.vb"));
			Assert.Contains("Namespace a\nPublic MustInherit Class OrderHelper\n\tInherits Privaro.Test.Ft.Script.RationalTestScript\n", helper);
			Assert.Contains("\tProtected Function OK() As GuiTestObject\n\t\tReturn New GuiTestObject(GetMappedTestObject(\"OK\"))\n", helper);
			Assert.Contains("\tProtected Function OK(ByVal anchor As TestObject, ByVal flags As Long) As GuiTestObject\n", helper);
			Assert.DoesNotContain("Gone", helper);
			Assert.Contains("\tProtected Function TotalVP(ByVal anchor As TestObject) As IFtVerificationPoint\n\t\tReturn Vp(\"Total\", anchor)\n", helper);
			Assert.Contains("CType(Me, IScriptInternal).SetScriptName(\"a.Order\")", helper);
		}

		[Fact]
		public void ATemplateIsTheDatastoresOnceStoredAndShapesNewScripts()
		{
			TemplateManager templates = new TemplateManager(datastore, "vb");
			// "Script" is the only template type, and until one is stored its text is the default.
			Assert.Equal("Script", templates.GetFirstTemplateType());
			Assert.Null(templates.GetNextTemplateType());
			Assert.Equal(templates.GetDefaultTemplateText("Script"), templates.GetTemplateText("Script"));

			FileInfo file = templates.GetTemplateFile("Script");
			Assert.True(file.Exists);
			// The stored template is read again by a new manager, so it comes from the datastore
			// rather than from memory.
			templates.StoreTemplate(file, "' %script:name% of %helper:name%\n%script:namespace_begin%\n%script:namespace_end%\n");
			Assert.StartsWith("' %script:name%", new TemplateManager(datastore, "vb").GetTemplateText("Script"));
			Assert.NotEqual(templates.GetTemplateText("Script"), templates.GetDefaultTemplateText("Script"));

			CreateScript("t.Search", "");
			// Creating t.Search fills the template: %script:name% gives Search, %helper:name%
			// gives SearchHelper, and the namespace markers give "Namespace t" and "End
			// Namespace".
			Assert.Equal("' Search of SearchHelper\nNamespace t\nEnd Namespace\n", File.ReadAllText(InDatastore(@"t\Search.vb")));
		}

		[Fact]
		public void PropertyPagesStoreTheirValues()
		{
			DatastorePropertyPageService datastorePage = new DatastorePropertyPageService(datastore);
			// The built-in superclass is reported by name, but setting it back stores "" in the
			// preferences, as the assert after the reset shows.
			Assert.Equal("PrivaroTestScript", datastorePage.GetHelperSuperClass());
			datastorePage.SetHelperSuperClass("lib.Base");
			Assert.Equal("lib.Base", new DatastorePropertyPageService(datastore).GetHelperSuperClass());
			Assert.Equal("lib.Base", ScriptPreferences.GetScriptPreferences().GetHelperSuperclass(datastore));
			datastorePage.SetHelperSuperClass("PrivaroTestScript");
			Assert.Equal("", ScriptPreferences.GetScriptPreferences().GetHelperSuperclass(datastore));
			Assert.Equal("1.0", datastorePage.GetDatastoreVersion());

			CreateScript("Checkout", "");
			ScriptPropertyPageService scriptPage = new ScriptPropertyPageService(datastore, "Checkout");
			Assert.Equal("", scriptPage.GetDatapoolName());
			// Superclass, datapool and iterator persist across a new page object, and the helper
			// is rewritten to inherit lib.Base.
			scriptPage.SetScriptProperties("lib.Base", @"pools\Orders.rftdp");
			scriptPage.SetIteratorClass("Sequential");
			scriptPage = new ScriptPropertyPageService(datastore, "Checkout");
			Assert.Equal("lib.Base", scriptPage.GetHelperSuperClass());
			Assert.Equal(@"pools\Orders.rftdp", scriptPage.GetDatapoolName());
			Assert.Equal("Sequential", scriptPage.GetIteratorClass());
			Assert.Contains("\tInherits lib.Base\n", File.ReadAllText(InDatastore(@"resources\CheckoutHelper.vb")));
		}
	}
}
