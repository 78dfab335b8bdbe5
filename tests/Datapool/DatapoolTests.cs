/*
 * Tests datapool creation with DatapoolCreate: from nothing, from a CSV file (with its separator,
 * header row and type row), and from another datapool file. They also cover export with
 * ExportDatapoolService and grid editing through DatapoolAccess. Each instance works in its own
 * temporary folder, made in the constructor and deleted with all its contents in Dispose. Csv
 * writes a file into that folder, Open loads a datapool by a path relative to it, and Row reads
 * one record's cells by each column's own type.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.Services.Ide;
using Xunit;

namespace Privaro.Test.Ft.Tests.Datapool
{
	/// <summary>
	/// Datapools created, imported and exported, and read and edited as the IDE's datapool editor
	/// does it, through DatapoolAccess.
	/// </summary>
	public class DatapoolTests : IDisposable
	{
		/// <summary>
		/// The GUID suffix gives each instance its own folder, so tests never see each other's
		/// files.
		/// </summary>
		private string datastore = Path.Combine(Path.GetTempPath(), "dp" + Guid.NewGuid().ToString("N"));

		public DatapoolTests()
		{
			Directory.CreateDirectory(datastore);
		}

		public void Dispose()
		{
			Directory.Delete(datastore, true);
		}

		private string Csv(string name, string text)
		{
			string file = Path.Combine(datastore, name);
			File.WriteAllText(file, text);
			return file;
		}

		private DatapoolAccess Open(string relPath)
		{
			DatapoolAccess access = new DatapoolAccess();
			access.LoadDatapool(Path.Combine(datastore, relPath));
			return access;
		}

		private static string[] Row(DatapoolAccess access, int row)
		{
			// The array is sized by the record's own cell count, and the cast to string holds only
			// where each column reads as text.
			string[] values = new string[access.GetCellCount(row)];
			for (int i = 0; i < values.Length; i++)
				values[i] = (string) access.GetCellValue(row, i, access.GetColumnType(i));
			return values;
		}

		[Fact]
		public void EmptyDatapoolIsEditedThroughTheGridAndSaved()
		{
			// The target path starts with a backslash, yet the pool is opened later as
			// pools/empty.rftdp, so it resolves inside the datastore folder.
			new DatapoolCreate(datastore, @"\pools\empty.rftdp", null, null, false, false, false).Run();
			DatapoolAccess grid = Open("pools/empty.rftdp");
			int cols, rows;
			grid.GetDatapoolParam(out cols, out rows);
			Assert.Equal(new[] { 0, 0 }, new[] { cols, rows });

			// Trace: Name goes at 0; Age at index 5, past the end, lands last; First at 0 gives
			// First, Name, Age, and MoveVariable(0, 2) later makes it Name, Age, First. The
			// unknown type reads back as String.
			grid.InsertColumn("Name", "String", 0);
			grid.InsertColumn("Age", "Integer", 5);
			grid.InsertColumn("First", "No such type", 0);
			// The "x" record is made first and the "Ann" record second; MoveRecord(1, 0) swaps
			// them, so Ann is record 0 on reopening.
			grid.InsertRowColumn(0, "x");
			grid.InsertRow(1);
			grid.SetCellValue(1, 1, 0, "Ann");
			grid.SetCellValue(1, 2, grid.GetColumnType(2), "42");
			grid.MoveRecord(1, 0);
			grid.MoveVariable(0, 2);
			// The adapter state for the file is 2 after the edits, 1 after SaveData and 0 after
			// UnloadDatapool.
			Assert.Equal(2, grid.FtAdapterState(Path.Combine(datastore, "pools/empty.rftdp")));
			grid.SaveData();
			Assert.Equal(1, grid.FtAdapterState(Path.Combine(datastore, "pools/empty.rftdp")));
			grid.UnloadDatapool(Path.Combine(datastore, "pools/empty.rftdp"));
			Assert.Equal(0, grid.FtAdapterState(Path.Combine(datastore, "pools/empty.rftdp")));

			DatapoolAccess reopened = Open("pools/empty.rftdp");
			Assert.Equal(new[] { "Name", "Age", "First" },
				new[] { reopened.GetColumnName(0), reopened.GetColumnName(1), reopened.GetColumnName(2) });
			Assert.Equal(new[] { "String", "Integer", "String" },
				new[] { reopened.GetColTypeName(0), reopened.GetColTypeName(1), reopened.GetColTypeName(2) });
			Assert.Equal("Ann", reopened.GetCellValue(0, 0, 0));
			Assert.Equal(42, reopened.GetCellValue(0, 1, 3));
			// A cell that was never set reads as null, not as an empty string.
			Assert.Null(reopened.GetCellValue(0, 2, 0));
			Assert.Equal("x", reopened.GetCellValue(1, 2, 0));
			reopened.RemoveVariable(0);
			reopened.RemoveRecord(0);
			reopened.GetDatapoolParam(out cols, out rows);
			Assert.Equal(new[] { 2, 1 }, new[] { cols, rows });
			// The removals were never saved, so reloading from disk brings back 3 columns and 2
			// records.
			reopened.ReloadDatapool(Path.Combine(datastore, "pools/empty.rftdp"));
			reopened.GetDatapoolParam(out cols, out rows);
			Assert.Equal(new[] { 3, 2 }, new[] { cols, rows });
		}

		[Fact]
		public void CsvIsImportedWithItsSeparatorAndHeaderRow()
		{
			// The first record quotes a field that holds the separator, and a field with doubled
			// quotes and a line break. The blank line is not a record, and "Ann;" ends with an
			// empty field.
			string csv = Csv("people.csv", "Name;Note\r\n\"Smith; John\";\"said \"\"hi\"\"\nand left\"\r\n\r\nAnn;\n");
			new DatapoolCreate(datastore, @"\header.rftdp", csv, ";", true, false, false).Run();
			new DatapoolCreate(datastore, @"\noheader.rftdp", csv, ";", false, false, false).Run();
			new DatapoolCreate(datastore, @"\comma.rftdp", csv, ",", true, false, false).Run();

			DatapoolAccess header = Open("header.rftdp");
			Assert.Equal(new[] { "Name", "Note" }, new[] { header.GetColumnName(0), header.GetColumnName(1) });
			Assert.Equal(2, header.GetRecordCount());
			Assert.Equal(new[] { "Smith; John", "said \"hi\"\nand left" }, Row(header, 0));
			Assert.Equal(new[] { "Ann", "" }, Row(header, 1));

			DatapoolAccess noHeader = Open("noheader.rftdp");
			// Without a header row, the columns are named Column1 and Column2 and the header line
			// becomes record 0.
			Assert.Equal(new[] { "Column1", "Column2" }, new[] { noHeader.GetColumnName(0), noHeader.GetColumnName(1) });
			Assert.Equal(new[] { "Name", "Note" }, Row(noHeader, 0));

			// With the wrong separator each line is one field.
			DatapoolAccess comma = Open("comma.rftdp");
			Assert.Equal(1, comma.GetVariableCount());
			// The whole header line becomes the single column's name.
			Assert.Equal("Name;Note", comma.GetColumnName(0));
		}

		[Fact]
		public void CsvWithTypeRowAndDatapoolFilesAreImported()
		{
			// The second line gives the column types, which the fifth argument of DatapoolCreate
			// reads. The third field of the record is empty.
			string csv = Csv("typed.csv", "n\tok\tname\nInteger\tBoolean\tString\n7\tTrue\t\n");
			new DatapoolCreate(datastore, "typed.rftdp", csv, "\t", true, true, false).Run();
			// The source is a datapool file rather than CSV, so no separator is given, and the
			// copy keeps the column types.
			new DatapoolCreate(datastore, @"\copy.rftxdp", Path.Combine(datastore, "typed.rftdp"), null, false, false, false).Run();

			DatapoolAccess copy = Open("copy.rftxdp");
			Assert.Equal(new[] { "Integer", "Boolean", "String" },
				new[] { copy.GetColTypeName(0), copy.GetColTypeName(1), copy.GetColTypeName(2) });
			Assert.Equal(7, copy.GetCellValue(0, 0, 3));
			Assert.Equal(true, copy.GetCellValue(0, 1, 1));
			Assert.Equal("", copy.GetCellValue(0, 2, 0));
		}

		[Fact]
		public void DatapoolIsExportedToCsvAndImportedBack()
		{
			string csv = Csv("in.csv", "a,b\r\n\"1,5\",x\"y\r\n,\"two\nlines\"\r\n");
			new DatapoolCreate(datastore, "in.rftdp", csv, ",", true, false, false).Run();
			string exported = Path.Combine(datastore, "out.csv");
			new ExportDatapoolService(Path.Combine(datastore, "in.rftdp"), exported, ";").ExecuteExport();
			// With ";" as separator, "1,5" needs no quotes, while x"y is quoted with its quote
			// doubled and the two-line field stays quoted.
			Assert.Equal("a;b\r\n1,5;\"x\"\"y\"\r\n;\"two\nlines\"\r\n", File.ReadAllText(exported));

			new DatapoolCreate(datastore, "back.rftdp", exported, ";", true, false, false).Run();
			DatapoolAccess back = Open("back.rftdp");
			// Importing the export gives back the original values, quote and line break included.
			Assert.Equal(new[] { "1,5", "x\"y" }, Row(back, 0));
			Assert.Equal(new[] { "", "two\nlines" }, Row(back, 1));
		}

		[Fact]
		public void CellValuesFollowTheColumnType()
		{
			new DatapoolCreate(datastore, "types.rftdp", Csv("t.csv", "v\n12\nabc\n"), ",", true, false, false).Run();
			DatapoolAccess grid = Open("types.rftdp");
			int integer = DatapoolAccess.GetTypeIndex("Integer");
			Assert.Equal("", DatapoolAccess.GetTypeText(8));
			// A misspelled type name gives -1, and type index 8 gives empty text.
			Assert.Equal(-1, DatapoolAccess.GetTypeIndex("Integr"));

			// A column's type changes how its cells are read, not what they hold.
			grid.SetColumnType(0, integer);
			Assert.Equal("System.Int32", grid.GetSuggestedClassName(0));
			Assert.Equal(12, grid.GetCellValue(0, 0, integer));
			// Reading text that is not a number as Integer returns the text, while writing it
			// throws.
			Assert.Equal("abc", grid.GetCellValue(1, 0, integer));
			Assert.ThrowsAny<Exception>(() => grid.SetCellValue(1, 0, integer, "abc"));
			grid.SetCellValue(1, 0, integer, "-3");
			Assert.Equal(-3, grid.GetCellValue(1, 0, integer));
			Assert.Equal("-3", grid.GetCellValue(1, 0, 0));

			string literal;
			// A String column offers no literals: the count is 0 and the literal is empty.
			Assert.Equal(0, grid.GetFirstEnumLiteral(0, 0, out literal));
			Assert.Equal("", literal);
			grid.SetColumnType(0, DatapoolAccess.GetTypeIndex("Boolean"));
			Assert.Equal(2, grid.GetFirstEnumLiteral(0, 0, out literal));
			// The count 2 matches the Boolean literals, and each call after the last returns an
			// empty string.
			Assert.Equal(new[] { "True", "False", "" },
				new[] { literal, grid.GetNextEnumLiteral(), grid.GetNextEnumLiteral() });

			// An Object column takes any class that converts from text; its cells read as text.
			grid.SetSuggestedClassName(0, "System.DayOfWeek");
			Assert.Equal("Object", grid.GetColTypeName(0));
			grid.SetCellValue(0, 0, 7, "Friday");
			// The count matches the seven values of System.DayOfWeek.
			Assert.Equal(7, grid.GetFirstEnumLiteral(0, 0, out literal));
			grid.SaveData();
			// Saving and reloading keeps both the cell text and the suggested class name.
			grid.ReloadDatapool(Path.Combine(datastore, "types.rftdp"));
			Assert.Equal("Friday", grid.GetCellValue(0, 0, 7));
			Assert.Equal("System.DayOfWeek", grid.GetSuggestedClassName(0));
		}
	}
}
