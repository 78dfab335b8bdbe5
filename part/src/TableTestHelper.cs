/*
 * Maps the table test's names to repository objects, including two combo boxes, two OK buttons and
 * a Cancel button. Each accessor hands a fixed key to GetMappedTestObject and wraps the result in
 * a new typed object. The anchor-and-flags overloads forward both to that object's constructor,
 * and nothing is kept between calls.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for TableTestHelper.
/// </summary>
public abstract class TableTestHelper : Privaro.Test.Ft.Script.RationalTestScript
{
	#region Object repository mapping code for TableTest
	protected GuiTestObject Cancel()
	{
		return new GuiTestObject(GetMappedTestObject("Cancel"));
	}

	protected GuiTestObject Cancel(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("Cancel"), anchor, flags);
	}

	protected TopLevelTestObject ClassicsJava()
	{
		return new TopLevelTestObject(GetMappedTestObject("ClassicsJava"));
	}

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
	/// Same key and type as in the grid helper; TableTest clicks a cell in it and then reads its
	/// contents with GetTestData("contents").
	/// </summary>
	protected GuiSubitemTestObject ExistingTable()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("ExistingTable"));
	}

	protected GuiSubitemTestObject ExistingTable(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("ExistingTable"), anchor, flags);
	}

	protected GuiSubitemTestObject Jmb()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Jmb"));
	}

	protected GuiSubitemTestObject Jmb(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Jmb"), anchor, flags);
	}

	protected TextSelectGuiSubitemTestObject NameCombo()
	{
		return new TextSelectGuiSubitemTestObject(GetMappedTestObject("NameCombo"));
	}

	protected TextSelectGuiSubitemTestObject NameCombo(TestObject anchor, long flags)
	{
		return new TextSelectGuiSubitemTestObject(GetMappedTestObject("NameCombo"), anchor, flags);
	}

	/// <summary>
	/// NameCombo and NameComboB are separate keys, so each returns its own repository entry;
	/// TableTest selects the customer through this one.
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

	/// <summary>
	/// TableTest confirms the customer dialog through this key, not through OK.
	/// </summary>
	protected GuiTestObject OK2()
	{
		return new GuiTestObject(GetMappedTestObject("OK2"));
	}

	protected GuiTestObject OK2(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("OK2"), anchor, flags);
	}
	#endregion

	/// <summary>
	/// Names the script TableTest through IScriptInternal, matching the derived class.
	/// </summary>
	protected TableTestHelper() 
	{
		((IScriptInternal) this).SetScriptName("TableTest");
	}
}
