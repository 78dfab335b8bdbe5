using System;
using System.Diagnostics;
using System.IO;
using EnvDTE;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.VisualStudio.Dp;
using StandIn.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests.Datapool
{
	public class SubstitutionToolTests : IDisposable
	{
		private string datastore = Path.Combine(Path.GetTempPath(), "st" + Guid.NewGuid().ToString("N"));

		public SubstitutionToolTests()
		{
			Directory.CreateDirectory(datastore);
		}

		public void Dispose()
		{
			Directory.Delete(datastore, true);
		}

		[Fact]
		public void LiteralsAreFoundAndReplacedWithDatapoolReferences()
		{
			string script = Path.Combine(datastore, "Script1.vb");
			File.WriteAllText(script, "Public Sub TestMain(args() As Object)\r\n"
				+ "\t' Name(\"comment\")\r\n"
				+ "\tName().setText(\"John\")\r\n"
				+ "\tAge().setText(DpString(\"Age\"), 42)\r\n"
				+ "\tOther().setText(\"Jane\")\r\n"
				+ "\tDim price As Double = -3.5\r\n"
				+ "End Sub\r\n");
			string pool = Path.Combine(datastore, "pool.rftdp");
			new DatapoolCreate(datastore, "pool.rftdp", null, null, false, false, false).Run();
			DevEnv ide = new DevEnv(datastore);
			ide.Dte.ItemOperations.OpenFile(script, Constants.vsViewKindTextView).Activate();
			SubstitutionTool tool = SubstitutionTool.Get(ide.Dte);

			// The comment line and the argument of the datapool lookup are passed over.
			Assert.Equal("\"John\"", tool.Find(true, true, true, false));
			tool.Replace(pool, "\"John\"", "Name", true);
			// What the datapool editor saves in between is not lost by the next replace.
			DatapoolAccess grid = new DatapoolAccess();
			grid.LoadDatapool(pool);
			grid.SetCellValue(0, 0, 0, "Johnny");
			grid.SaveData();
			grid.UnloadDatapool(pool);
			Assert.Equal("42", tool.Find(true, true, true, false));
			tool.Replace(pool, "42", "Age", true);
			Assert.Equal("\"Jane\"", tool.Find(true, true, true, false));
			tool.Replace(pool, "\"Jane\"", "Name", true);
			// A negative number is found and replaced with its sign.
			Assert.Equal("-3.5", tool.Find(true, true, true, false));
			tool.Replace(pool, "-3.5", "Price", false);
			ide.Dte.ActiveDocument.Save("");
			Assert.Equal("Public Sub TestMain(args() As Object)\r\n"
				+ "\t' Name(\"comment\")\r\n"
				+ "\tName().setText(DpString(\"Name\"))\r\n"
				+ "\tAge().setText(DpString(\"Age\"), DpLong(\"Age\"))\r\n"
				+ "\tOther().setText(DpString(\"Name\"))\r\n"
				+ "\tDim price As Double = DpDouble(\"Price\")\r\n"
				+ "End Sub\r\n", File.ReadAllText(script));

			// A new column takes the value in every record; an existing one gets a new record
			// that copies the last and holds the value.
			grid.LoadDatapool(pool);
			Assert.Equal(new[] { "Name", "Age" }, new[] { grid.GetColumnName(0), grid.GetColumnName(1) });
			Assert.Equal(2, grid.GetRecordCount());
			Assert.Equal(new object[] { "Johnny", "42", "Jane", "42" }, new[] { grid.GetCellValue(0, 0, 0),
				grid.GetCellValue(0, 1, 0), grid.GetCellValue(1, 0, 0), grid.GetCellValue(1, 1, 0) });
		}

		[Fact]
		public void FindWrapsAtTheScriptsEdgesAndEndsWhenOnlyLookupsAreLeft()
		{
			// Each Find comes back: from a comment on the first line searching up and on the last
			// searching down, past a lookup call and a number in column one, at a string ending its
			// line, and where lookup arguments on one line are all that is left. The host runs in its
			// own process (the tool keeps the first IDE it is given) and is ended if it hangs.
			File.WriteAllText(Path.Combine(datastore, "Edges.vb"), "' Edges\r\nSub TestMain()\r\n\tName().setText(\"John\")\r\nEnd Sub\r\n' end");
			File.WriteAllText(Path.Combine(datastore, "Column1.vb"), "Sub TestMain()\r\nDpString(\"Name\")\r\n\tAge().setText( _\r\n42)\r\nEnd Sub\r\n");
			File.WriteAllText(Path.Combine(datastore, "EndOfLine.vb"), "Sub TestMain()\r\n\tDim a As String = \"a\"\r\nEnd Sub\r\n");
			File.WriteAllText(Path.Combine(datastore, "Lookups.vb"), "Sub TestMain()\r\n\tName().setText(DpString(\"Name\"), DpString(\"Age\"))\r\nEnd Sub\r\n");
			string commands = Path.Combine(datastore, "commands.txt");
			File.WriteAllText(commands, "File.OpenFile " + Path.Combine(datastore, "Edges.vb") + "\nEdit.GoTo 1\nFindLiteral true true true true\n"
				+ "Edit.GoTo 5\nFindLiteral true true true false\n"
				+ "File.OpenFile " + Path.Combine(datastore, "Column1.vb") + "\nEdit.GoTo 1\nFindLiteral true true true false\n"
				+ "Edit.GoTo 3\nFindLiteral true true true true\n"
				+ "File.OpenFile " + Path.Combine(datastore, "EndOfLine.vb") + "\nFindLiteral true true true false\n"
				+ "File.OpenFile " + Path.Combine(datastore, "Lookups.vb") + "\nFindLiteral true true true false\n");
			ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + typeof(Host).Assembly.Location + "\" \"" + datastore + "\" \"" + commands + "\"");
			start.UseShellExecute = false;
			start.RedirectStandardOutput = true;
			using (System.Diagnostics.Process host = System.Diagnostics.Process.Start(start))
			{
				System.Threading.Tasks.Task<string> output = host.StandardOutput.ReadToEndAsync();
				if (!host.WaitForExit(120000))
				{
					host.Kill();
					Assert.True(false, "the host hung after: " + output.Result);
				}
				Assert.Equal("\"John\"\n\"John\"\n42\n42\n\"a\"\n\n", output.Result.Replace("\r", ""));
			}
		}
	}
}
