/*
 * Maps the grid example's names to repository objects: the application window, the menu bar, the
 * customer combo box, the OK and Close buttons, and the order table and its header. Each accessor
 * passes its fixed key to GetMappedTestObject and returns a new wrapper of the declared type. The
 * overload with anchor and flags forwards both to that wrapper's constructor. Nothing is cached,
 * so each call yields a fresh wrapper.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for GetGridDataExampleHelper.
/// </summary>
public abstract class GetGridDataExampleHelper : Privaro.Test.Ft.Script.RationalTestScript
{
	#region Object repository mapping code for GetGridDataExample
	protected TopLevelTestObject ClassicsJava()
	{
		return new TopLevelTestObject(GetMappedTestObject("ClassicsJava"));
	}

	/// <summary>
	/// Scripts call this overload with ANY and MAY_EXIT, which are forwarded unchanged to the
	/// wrapper.
	/// </summary>
	protected TopLevelTestObject ClassicsJava(TestObject anchor, long flags)
	{
		return new TopLevelTestObject(GetMappedTestObject("ClassicsJava"), anchor, flags);
	}

	protected GuiTestObject Close()
	{
		return new GuiTestObject(GetMappedTestObject("Close"));
	}

	protected GuiTestObject Close(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("Close"), anchor, flags);
	}

	/// <summary>
	/// GetGridDataExample reads this object with GetTestData("contents") and casts the result to
	/// ITestDataTable, so the key must name the table itself.
	/// </summary>
	protected GuiSubitemTestObject ExistingTable()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("ExistingTable"));
	}

	protected GuiSubitemTestObject ExistingTable(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("ExistingTable"), anchor, flags);
	}

	protected GuiSubitemTestObject JTableHeader()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("JTableHeader"));
	}

	protected GuiSubitemTestObject JTableHeader(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("JTableHeader"), anchor, flags);
	}

	protected GuiSubitemTestObject Jmb()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Jmb"));
	}

	protected GuiSubitemTestObject Jmb(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Jmb"), anchor, flags);
	}

	/// <summary>
	/// A text-select subitem wrapper, so the caller can click the combo itself and then click an
	/// entry chosen by its text.
	/// </summary>
	protected TextSelectGuiSubitemTestObject NameComboB()
	{
		return new TextSelectGuiSubitemTestObject(GetMappedTestObject("NameComboB"));
	}

	protected TextSelectGuiSubitemTestObject NameComboB(TestObject anchor, long flags)
	{
		return new TextSelectGuiSubitemTestObject(GetMappedTestObject("NameComboB"), anchor, flags);
	}

	protected GuiTestObject OK()
	{
		return new GuiTestObject(GetMappedTestObject("OK"));
	}

	protected GuiTestObject OK(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("OK"), anchor, flags);
	}
	#endregion

	/// <summary>
	/// Sets the script name to GetGridDataExample through IScriptInternal; the name matches the
	/// derived script class.
	/// </summary>
	protected GetGridDataExampleHelper() 
	{
		((IScriptInternal) this).SetScriptName("GetGridDataExample");
	}
}
