/*
 * Opens the order-status dialog for one customer and reads the resulting table as test data. It
 * prints the table's data types, size and every cell, then closes the dialog and the application.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for GetGridDataExample.
/// </summary>
public class GetGridDataExample : GetGridDataExampleHelper
{
	public GetGridDataExample()
	{
	}

	/// <summary>
	/// Steps run in order: the menu bar and the table are each awaited before use, since each step
	/// acts on a control that the previous click brings up.
	/// </summary>
	public object TestMain(object[] args)
	{
		RationalTestScript.StartApp("ClassicsJavaA");
		Jmb().WaitForExistence();
		Jmb().Click(SubitemFactory.AtPath("Order"));
		Jmb().Click(SubitemFactory.AtPath("Order->View Existing Order Status..."));
		NameComboB().Click();
		NameComboB().Click(SubitemFactory.AtText("Jane Sample"));
		OK().Click();
		ExistingTable().WaitForExistence();
		ITestDataTable dataTable = (ITestDataTable) ExistingTable().GetTestData("contents");
		Console.WriteLine($"Available Data Types: {ExistingTable().GetTestDataTypes()}");
		Console.WriteLine($"Total Rows in table : {dataTable.GetRowCount()}");
		Console.WriteLine($"Total Cols in table : {dataTable.GetColumnCount()}");
		// Rows then columns, both counted from zero, so an empty table prints nothing; a 2 by 3
		// table prints six lines, each labelled with the column header rather than its index.
		for (int i = 0; i <= dataTable.GetRowCount() - 1; i++)
			for (int j = 0; j <= dataTable.GetColumnCount() - 1; j++)
				Console.WriteLine("Row {0}, {1}: {2}", i, dataTable.GetColumnHeader(j), dataTable.GetCell(i, j));
		Close().Click();
		ClassicsJava(ANY, MAY_EXIT).Close();
		return null;
	}
}
