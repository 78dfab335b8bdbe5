/*
 * Gives the ExtensionExample script its test objects and verification point by repository name,
 * with a new wrapper around a fresh lookup on each call, and names the script as it is built.
 * ExtensionExample reaches these members through inheritance.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for ExtensionExampleHelper.
/// </summary>
public abstract class ExtensionExampleHelper : Superscript.ExtensionScript
{
	#region Object repository mapping code for ExtensionExample
	protected TopLevelTestObject ClassicsJava()
	{
		return new TopLevelTestObject(GetMappedTestObject("ClassicsJava"));
	}

	/// <summary>
	/// The anchor and flags go to the wrapper along with the mapped object; ExtensionExample passes
	/// ANY and MAY_EXIT here before closing the application.
	/// </summary>
	protected TopLevelTestObject ClassicsJava(TestObject anchor, long flags)
	{
		return new TopLevelTestObject(GetMappedTestObject("ClassicsJava"), anchor, flags);
	}

	protected GuiSubitemTestObject Tree2()
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Tree2"));
	}

	protected GuiSubitemTestObject Tree2(TestObject anchor, long flags)
	{
		return new GuiSubitemTestObject(GetMappedTestObject("Tree2"), anchor, flags);
	}
	#endregion

	#region Object repository mapping code for ExtensionExample verification points
	protected IFtVerificationPoint Composers_treeVP()
	{
		return Vp("Composers_tree");
	}

	protected IFtVerificationPoint Composers_treeVP(TestObject anchor)
	{
		return Vp("Composers_tree", anchor);
	}
	#endregion

	/// <summary>
	/// Protected, so only a subclass such as ExtensionExample builds this; the name is set before
	/// its TestMain can run.
	/// </summary>
	protected ExtensionExampleHelper() 
	{
		((IScriptInternal) this).SetScriptName("ExtensionExample");
	}
}
