using System;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;

/// <summary>
/// An example of a script on Superscript.ExtensionScript: it checks that its application is
/// defined, waits for the application's main window, prints its properties, waits for the
/// composers tree to match its baseline and checks it, and kills the application on an error.
/// </summary>
public class ExtensionExample : ExtensionExampleHelper
{
	public object TestMain(object[] args)
	{
		ScriptRequiresApp("ClassicsJavaA");
		ProcessTestObject application = StartApp("ClassicsJavaA");
		try
		{
			TestObject window = (TestObject) WaitForObject(new MainWindowFinder());
			PrintProperties(window);
			Unregister(new TestObject[] { window });
			WaitForVp(Composers_treeVP()).PerformTest();
			ClassicsJava(ANY, MAY_EXIT).Close();
		}
		catch (Exception e)
		{
			CleanupAndLogException(application, e);
		}
		return null;
	}

	/// <summary>Finds the shown window captioned ClassicsCD; null while there is none.</summary>
	private class MainWindowFinder : IFindObject
	{
		public object FindObject()
		{
			foreach (DomainTestObject domain in GetDomains())
				foreach (TestObject top in domain.GetTopObjects())
					if ("ClassicsCD".Equals(top.GetProperty(".captionText")))
						return top;
			return null;
		}
	}
}
