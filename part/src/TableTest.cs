/*
 * Opens the order-status dialog for one customer and clicks one cell in the order table. It then
 * reads the table as test data and prints its size and each cell by row and column index, before
 * closing the dialog and the application.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for TableTest.
/// </summary>
public class TableTest : TableTestHelper
{
	public TableTest()
	{
	}

	public object TestMain(object[] args)
	{
		RationalTestScript.StartApp("ClassicsJavaA");
		Jmb().Click(SubitemFactory.AtPath("Order"));
		Jmb().Click(SubitemFactory.AtPath("Order->View Existing Order Status..."));
		NameComboB().Click();
		NameComboB().Click(SubitemFactory.AtText("Jane Sample"));
		OK2().Click();
		// The row is found by its values in three columns rather than by index, and the cell by
		// its column header; AtPoint gives the position used for the click.
		ExistingTable().Click(SubitemFactory.AtCell(
			SubitemFactory.AtRow("ORDER ID", "7", "ORDER DATE", "3/11/98", 
			"STATUS", "Order Initiated"), 
			SubitemFactory.AtColumn("ORDER ID")), 
			SubitemFactory.AtPoint(26, 12));
		System.Console.WriteLine(ExistingTable().GetTestDataTypes().ToString());
		ITestDataTable dataTable = (ITestDataTable)ExistingTable().GetTestData("contents");
		System.Console.WriteLine($"Total Rows: {dataTable.GetRowCount()}");
		System.Console.WriteLine($"Total Cols: {dataTable.GetColumnCount()}");
		// Unlike the grid example, labels each cell by column index rather than header.
		for (int i = 0; i < dataTable.GetRowCount(); i++)
			for (int j = 0; j < dataTable.GetColumnCount(); j++)
				System.Console.WriteLine("Value at cell Row {0}, Col {1} is: {2}", i, j, dataTable.GetCell(i, j));
		Close().Click();
		ClassicsJava(ANY, MAY_EXIT).Close();
		return null;
	}
}
