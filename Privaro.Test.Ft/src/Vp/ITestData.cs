using System;

namespace Privaro.Test.Ft.Vp
{
	/// <summary>The data of a table control: its column headers and cells.</summary>
	public interface ITestDataTable
	{
		int GetRowCount();

		int GetColumnCount();

		object GetColumnHeader(int column);

		object GetCell(int row, int column);
	}

	/// <summary>The data of a tree control.</summary>
	public interface ITestDataTree
	{
		ITestDataTreeNodes GetTreeNodes();
	}

	/// <summary>The nodes of a tree: its roots, and how many nodes it holds in all.</summary>
	public interface ITestDataTreeNodes
	{
		ITestDataTreeNode[] GetRootNodes();

		int GetNodeCount();

		int GetRootNodeCount();
	}

	/// <summary>One node of a tree; a leaf has an empty array of children.</summary>
	public interface ITestDataTreeNode
	{
		object GetNode();

		int GetChildCount();

		ITestDataTreeNode[] GetChildren();
	}
}
