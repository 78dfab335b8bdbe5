using EnvDTE;
using Privaro.Test.Ft.VisualStudio.Project;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	public class SynchronizeWithEditorActionTests
	{
		[Fact]
		public void TheOpenScriptIsSelectedInItsDatastoreInSolutionExplorer()
		{
			using (SolutionFolder folder = new SolutionFolder())
			{
				// Both datastores hold a Script1, and DS2 has one at its root too. Only the match
				// in the open file's datastore and folder may be selected.
				folder.AddDatastore("DS1");
				folder.AddFile("DS1/tests/Script1.vb", "");
				folder.AddDatastore("DS2");
				folder.AddFile("DS2/Script1.vb", "");
				string script = folder.AddFile("DS2/tests/Script1.vb", "");
				DevEnv vs = new DevEnv(folder.Path);
				vs.Dte.ItemOperations.OpenFile(script, Constants.vsViewKindPrimary);

				// The script name is dotted and relative to the datastore, so "tests.Script1" is
				// tests\Script1 inside the datastore.
				new SynchronizeWithEditorAction(vs.Dte, "tests.Script1").Run();

				UIHierarchy tree = (UIHierarchy)vs.Dte.Windows.Item(Constants.vsWindowKindSolutionExplorer).Object;
				Assert.Equal("Solution Explorer", vs.ActiveWindow);
				Assert.True(tree.GetItem(folder.Name + @"\DS2\tests\Script1").IsSelected);
				Assert.False(tree.GetItem(folder.Name + @"\DS1\tests\Script1").IsSelected);
				Assert.False(tree.GetItem(folder.Name + @"\DS2\Script1").IsSelected);
			}
		}
	}
}
