/*
 * Starts the application, reads its tree control as test data and prints the total and root node
 * counts. It then walks each root and its descendants depth-first, printing every node indented by
 * depth with its child count, and finally closes the application.
 */
using System;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Object.Interfaces;

/// <summary>
/// Summary description for GetTreeDataExample.
/// </summary>
public class GetTreeDataExample : GetTreeDataExampleHelper
{
	/// <summary>
	/// One tab per level of depth; ShowTree takes a prefix of this string, so nodes deeper than its
	/// length all get its full width.
	/// </summary>
	private const string Tabs = "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t";

	public GetTreeDataExample()
	{
	}

	public object TestMain(object[] args)
	{
		RationalTestScript.SetOption("rt.bring_up_logviewer", false);
		RationalTestScript.StartApp("ClassicsJavaA");
		Tree2().WaitForExistence();
		Console.WriteLine($"Available Tree Data Types: {Tree2().GetTestDataTypes()}");
		ITestDataTree dataTree = (ITestDataTree) Tree2().GetTestData("tree");
		ITestDataTreeNode[] nodes; 
		ITestDataTreeNodes allNodes = dataTree.GetTreeNodes();
		nodes = allNodes.GetRootNodes();
		Console.WriteLine("Tree Total Node Count: " + allNodes.GetNodeCount());
		Console.WriteLine("Tree Root Node Count : " + allNodes.GetRootNodeCount());
		// Each root starts at depth 0, so roots print with no leading tabs.
		for (int i = 0; i <= nodes.Length - 1; i++) ShowTree(nodes[i], 0);
		ClassicsJava(ANY, MAY_EXIT).Close();
		return null;
	}

	public void ShowTree(ITestDataTreeNode Node, int Indent)
	{
		int indent;
		ITestDataTreeNode[] children;
		// Clamped so Substring never reads past the string's end, which would throw
		// ArgumentOutOfRangeException; the unclamped Indent still grows by one per level. For
		// example, a node at depth 2 prints two tabs, its text and "(n Children)".
		indent = Math.Min(Indent, Tabs.Length);
		Console.WriteLine(Tabs.Substring(0, indent) + Node.GetNode() + " (" + Node.GetChildCount() + " Children)");
		children = Node.GetChildren();
		for (int i = 0; i <= children.Length - 1; i++) ShowTree(children[i], Indent + 1);
	}
}
