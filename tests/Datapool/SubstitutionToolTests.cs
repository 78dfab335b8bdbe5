using System;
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
	}
}
