/*
 * Maps the tree example's two names to repository objects, the application window and the tree
 * control. Each accessor passes a fixed key to GetMappedTestObject and wraps the result in a new
 * object, and the anchor-and-flags overloads forward both to the wrapper.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for GetTreeDataExampleHelper.
/// </summary>
public abstract class GetTreeDataExampleHelper : Privaro.Test.Ft.Script.RationalTestScript
{
	#region Object repository mapping code for GetTreeDataExample
	protected TopLevelTestObject ClassicsJava()
	{
		return new TopLevelTestObject(GetMappedTestObject("ClassicsJava"));
	}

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

	/// <summary>
	/// Names the script GetTreeDataExample through IScriptInternal.
	/// </summary>
	protected GetTreeDataExampleHelper() 
	{
		((IScriptInternal) this).SetScriptName("GetTreeDataExample");
	}
}
