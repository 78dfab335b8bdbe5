using System.IO;
using EnvDTE;
using Privaro.Test.Ft.VisualStudio.Cm;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	public class AutomationTests
	{
		/// <summary>
		/// Solution Explorer items are looked up by path as solution name, then folders, then the
		/// file name without its extension, e.g. "Solution…\DS1\Script1".
		/// </summary>
		private static UIHierarchy SolutionExplorer(DTE dte)
		{
			return (UIHierarchy)dte.Windows.Item(Constants.vsWindowKindSolutionExplorer).Object;
		}

		[Fact]
		public void RefreshStatusSelectsTheSolutionAndRunsTheRefreshAndFailsQuietlyWithoutAnIde()
		{
			using (SolutionFolder folder = new SolutionFolder())
			{
				folder.AddDatastore("DS1");
				folder.AddFile("DS1/Script1.vb", "");
				DevEnv vs = new DevEnv(folder.Path);
				UIHierarchy tree = SolutionExplorer(vs.Dte);
				// The script is selected first so the test can show that the refresh moves the
				// selection up to the solution node.
				tree.GetItem(folder.Name + @"\DS1\Script1").Select(vsUISelectionType.vsUISelectionTypeSelect);
				CMDTEHolder.GetInstance().SetDTE(vs.Dte);

				Assert.True(new Automation().SourceCodeControlRefreshStatus());
				Assert.Equal("Solution Explorer", vs.ActiveWindow);
				Assert.True(tree.GetItem(folder.Name).IsSelected);
				Assert.False(tree.GetItem(folder.Name + @"\DS1\Script1").IsSelected);
				Assert.Equal(new string[] {"File.RefreshStatus"}, vs.Commands);

				// With no DTE held the call must return false, because an exception would fail the
				// test.
				CMDTEHolder.GetInstance().SetDTE(null);
				Assert.False(new Automation().SourceCodeControlRefreshStatus());
			}
		}

		[Fact]
		public void PendingCheckinsWindowIsShownAndHidden()
		{
			using (SolutionFolder folder = new SolutionFolder())
			{
				CMDTEHolder.GetInstance().SetDTE(new DevEnv(folder.Path).Dte);
				Automation automation = new Automation();
				automation.ShowPendingCheckins(true);
				Assert.True(automation.IsPendingCheckinsVisible());
				automation.ShowPendingCheckins(false);
				Assert.False(automation.IsPendingCheckinsVisible());
			}
		}

		/// <summary>
		/// Appends text at the end of the active document's buffer through an edit point, so the
		/// document is changed but not saved.
		/// </summary>
		private static void Type(DTE dte, string text)
		{
			((TextDocument)dte.ActiveDocument.Object("TextDocument")).EndPoint.CreateEditPoint().Insert(text);
		}

		[Fact]
		public void CloseActiveClosesTheActiveDocumentKeepingOrDroppingItsEdits()
		{
			using (SolutionFolder folder = new SolutionFolder())
			{
				string script = folder.AddFile("DS1/Script1.vb", "Sub Main\r\nEnd Sub\r\n");
				string other = folder.AddFile("DS1/Script2.vb", "");
				DTE dte = new DevEnv(folder.Path).Dte;
				CMDTEHolder.GetInstance().SetDTE(dte);
				Automation automation = new Automation();
				// The other file is opened first so that the script becomes active and, once it is
				// closed, the other file is active again.
				dte.ItemOperations.OpenFile(other, Constants.vsViewKindPrimary);
				dte.ItemOperations.OpenFile(script, Constants.vsViewKindPrimary);

				Type(dte, "' dropped\r\n");
				automation.CloseActive(false);
				Assert.Equal("Sub Main\r\nEnd Sub\r\n", File.ReadAllText(script));
				Assert.Equal(other, dte.ActiveDocument.FullName);

				dte.ItemOperations.OpenFile(script, Constants.vsViewKindPrimary);
				Type(dte, "' kept\r\n");
				automation.CloseActive(true);
				Assert.Equal("Sub Main\r\nEnd Sub\r\n' kept\r\n", File.ReadAllText(script));
				Assert.Equal(1, dte.Documents.Count);

				// This closes the last open document, and the next call runs with no active
				// document and must not throw.
				automation.CloseActive(true);
				Assert.Null(dte.ActiveDocument);
				automation.CloseActive(true);
			}
		}
	}
}
