/*
 * Gives a test script named Classics typed handles on the application's windows, menu bar, text
 * fields, buttons, check box and tree, plus two verification points. Each accessor hands a fixed
 * repository key to GetMappedTestObject and wraps the result in a new test-object wrapper of the
 * type the caller will drive. The parameterless form finds the object by its key alone. The second
 * form also passes an anchor object and flags on to the wrapper. No state is kept between calls,
 * so every call builds a fresh wrapper, and the only state this class sets is the script name the
 * constructor assigns.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for ClassicsHelper.
/// </summary>
public abstract class ClassicsHelper : Privaro.Test.Ft.Script.RationalTestScript
{
	#region Object repository mapping code for Classics
	/// <summary>
	/// Returns a text-subitem wrapper rather than a plain GUI wrapper, so the caller gets that
	/// type's text and subitem operations; a new wrapper is built on each call.
	/// </summary>
	protected TextGuiSubitemTestObject CardNumberIncludeTheSpacesText()
	{
		return new TextGuiSubitemTestObject(GetMappedTestObject("CardNumberIncludeTheSpacesText"));
	}

	/// <summary>
	/// Uses the same key as the overload above, so both overloads refer to one repository entry;
	/// only the anchor and flags given to the wrapper differ.
	/// </summary>
	protected TextGuiSubitemTestObject CardNumberIncludeTheSpacesText(TestObject anchor, long flags)
	{
		return new TextGuiSubitemTestObject(GetMappedTestObject("CardNumberIncludeTheSpacesText"), anchor, flags);
	}

	/// <summary>
	/// Wrapped as a top-level object, the type used here for window entries, as with MemberLogon
	/// and PlaceAnOrder.
	/// </summary>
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

	protected TextGuiSubitemTestObject ExpirationDateText()
	{
		return new TextGuiSubitemTestObject(GetMappedTestObject("ExpirationDateText"));
	}

	protected TextGuiSubitemTestObject ExpirationDateText(TestObject anchor, long flags)
	{
		return new TextGuiSubitemTestObject(GetMappedTestObject("ExpirationDateText"), anchor, flags);
	}

	protected GuiSubitemTestObject Jmb()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Jmb"));
	}

	protected GuiSubitemTestObject Jmb(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Jmb"), anchor, flags);
	}

	protected TopLevelTestObject MemberLogon()
	{
		return new TopLevelTestObject(GetMappedTestObject("MemberLogon"));
	}

	protected TopLevelTestObject MemberLogon(TestObject anchor, long flags)
	{
		return new TopLevelTestObject(GetMappedTestObject("MemberLogon"), anchor, flags);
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
	/// OK, OK2 and OK3 are separate repository keys, and each resolves to its own entry, so the key
	/// string, not button text, decides which object is found.
	/// </summary>
	protected GuiTestObject OK2()
	{
		return new GuiTestObject(GetMappedTestObject("OK2"));
	}

	protected GuiTestObject OK2(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("OK2"), anchor, flags);
	}

	protected GuiTestObject OK3()
	{
		return new GuiTestObject(GetMappedTestObject("OK3"));
	}

	protected GuiTestObject OK3(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("OK3"), anchor, flags);
	}

	/// <summary>
	/// The lookup key is the string passed to GetMappedTestObject, not the method name, so renaming
	/// this method leaves the mapped object unchanged.
	/// </summary>
	protected GuiTestObject OrderForTrentCulpito()
	{
		return new GuiTestObject(GetMappedTestObject("OrderForJohnSample"));
	}

	protected GuiTestObject OrderForTrentCulpito(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("OrderForJohnSample"), anchor, flags);
	}

	protected TextGuiSubitemTestObject PasswordText()
	{
		return new TextGuiSubitemTestObject(GetMappedTestObject("PasswordText"));
	}

	protected TextGuiSubitemTestObject PasswordText(TestObject anchor, long flags)
	{
		return new TextGuiSubitemTestObject(GetMappedTestObject("PasswordText"), anchor, flags);
	}

	protected TopLevelTestObject PlaceAnOrder()
	{
		return new TopLevelTestObject(GetMappedTestObject("PlaceAnOrder"));
	}

	protected TopLevelTestObject PlaceAnOrder(TestObject anchor, long flags)
	{
		return new TopLevelTestObject(GetMappedTestObject("PlaceAnOrder"), anchor, flags);
	}

	protected GuiTestObject PlaceOrder()
	{
		return new GuiTestObject(GetMappedTestObject("PlaceOrder"));
	}

	protected GuiTestObject PlaceOrder(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("PlaceOrder"), anchor, flags);
	}

	protected GuiTestObject PlaceOrder2()
	{
		return new GuiTestObject(GetMappedTestObject("PlaceOrder2"));
	}

	protected GuiTestObject PlaceOrder2(TestObject anchor, long flags)
	{
		return new GuiTestObject(GetMappedTestObject("PlaceOrder2"), anchor, flags);
	}

	/// <summary>
	/// Returned as a toggle wrapper, the only accessor here typed for a two-state control.
	/// </summary>
	protected ToggleGUITestObject RememberPassword()
	{
		return new ToggleGUITestObject(GetMappedTestObject("RememberPassword"));
	}

	protected ToggleGUITestObject RememberPassword(TestObject anchor, long flags)
	{
		return new ToggleGUITestObject(GetMappedTestObject("RememberPassword"), anchor, flags);
	}

	/// <summary>
	/// The same key and type appear in the tree-data helper, where the result is read with
	/// GetTestData("tree").
	/// </summary>
	protected GuiSubitemTestObject Tree2()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Tree2"));
	}

	protected GuiSubitemTestObject Tree2(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Tree2"), anchor, flags);
	}
	#endregion

	#region Object repository mapping code for Classics verification points
	/// <summary>
	/// Verification points are fetched by name through Vp rather than through GetMappedTestObject;
	/// the name passed is Classics_tree, without the VP suffix the method carries.
	/// </summary>
	protected IFtVerificationPoint Classics_treeVP()
	{
		return Vp("Classics_tree");
	}

	/// <summary>
	/// The anchor goes to Vp along with the name, so the same verification point can be tied to a
	/// given test object.
	/// </summary>
	protected IFtVerificationPoint Classics_treeVP(TestObject anchor)
	{
		return Vp("Classics_tree", anchor);
	}

	/// <summary>
	/// As with the order button accessor, the string argument, not the method name, picks the
	/// verification point.
	/// </summary>
	protected IFtVerificationPoint OrderForTrentCulpito_standaVP()
	{
		return Vp("OrderForJohnSample_standa");
	}

	protected IFtVerificationPoint OrderForTrentCulpito_standaVP(TestObject anchor)
	{
		return Vp("OrderForJohnSample_standa", anchor);
	}
	#endregion

	/// <summary>
	/// Casts to IScriptInternal to set the script name to Classics; each helper here does the same
	/// with its own script's name.
	/// </summary>
	protected ClassicsHelper() 
	{
		((IScriptInternal) this).SetScriptName("Classics");
	}
}
