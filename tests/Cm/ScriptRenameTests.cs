/*
 * Renames scripts through CMScriptTransaction, with FileVBMaker registered for "vb", then checks
 * the renamed source, helper, map and datapool names and the CM state of the files.
 */
using System.IO;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Cm;
using Xunit;

namespace Privaro.Test.Ft.Tests.Cm
{
	/// <summary>A script renamed as the IDE renames it, with the IDE's content fixer registered.</summary>
	[Collection("UI")]
	public class ScriptRenameTests : SnapshotView
	{
		[Fact]
		public void ARenamedScriptsSourceTakesTheNewClassName()
		{
			// The maker is registered inside each test, before any rename, so that each test
			// stands alone whatever order they run in.
			FileFactory.GetInstance().Register("vb", new FileVBMaker());
			string oldSource = script.GetScriptFile().FullName;
			new CMScriptTransaction(script).RenameTo("Script2");

			ScriptDefinition renamed = ScriptDefinition.Load(datastore, "Script2");
			string source = renamed.GetScriptFile().FullName;
			Assert.Contains("Public Class Script2\n\tInherits Script2Helper\n", File.ReadAllText(source));
			Assert.Contains("Script2Helper", File.ReadAllText(renamed.GetHelperFile().FullName));
			// The private map takes the new script name under resources, and the file is on disk
			// under that name.
			Assert.Equal(@"resources\Script2.rftxmap", renamed.GetMapName());
			Assert.True(File.Exists(FileManager.ToPath(datastore, renamed.GetMapName())));
			Assert.False(File.Exists(oldSource));
			// The old source leaves CM, while the new source and its definition are left checked
			// out to the user.
			Assert.False(State(oldSource).IsUnderCM());
			Assert.True(State(source).IsCheckedOutSelf());
			Assert.True(State(renamed.GetScriptDefinitionFile().FullName).IsCheckedOutSelf());
		}

		[Fact]
		public void AScriptMovedToAnotherFolderTakesItsNamespace()
		{
			FileFactory.GetInstance().Register("vb", new FileVBMaker());
			script.SetDatapoolName(@"resources\Script1.rftxdp");
			ScriptDefinition.Store(script, script.GetScriptDefinitionFile());
			File.WriteAllText(FileManager.ToPath(datastore, script.GetDatapoolName()), "");
			new CMScriptTransaction(script).RenameTo("a.Moved");
			// the private datapool keeps the name without folders that ScriptAssets gives it
			Assert.Equal(@"resources\Moved.rftxdp", ScriptDefinition.Load(datastore, "a.Moved").GetDatapoolName());
			Assert.True(File.Exists(FileManager.ToPath(datastore, @"resources\Moved.rftxdp")));
			string text = File.ReadAllText(ScriptDefinition.Load(datastore, "a.Moved").GetScriptFile().FullName);
			// Moving the script into folder a wraps its class in Namespace a, closed at the end of
			// the file.
			Assert.Contains("\nNamespace a\nPublic Class Moved\n", text);
			Assert.EndsWith("\nEnd Namespace", text);

			new CMScriptTransaction(ScriptDefinition.Load(datastore, "a.Moved")).RenameTo("b.c.Moved");
			text = File.ReadAllText(ScriptDefinition.Load(datastore, "b.c.Moved").GetScriptFile().FullName);
			// A deeper folder gives a dotted namespace, b.c.
			Assert.Contains("\nNamespace b.c\nPublic Class Moved\n", text);

			new CMScriptTransaction(ScriptDefinition.Load(datastore, "b.c.Moved")).RenameTo("Moved");
			// Moving the script back to the root drops the namespace entirely.
			Assert.DoesNotContain("Namespace", File.ReadAllText(ScriptDefinition.Load(datastore, "Moved").GetScriptFile().FullName));
		}
	}
}
