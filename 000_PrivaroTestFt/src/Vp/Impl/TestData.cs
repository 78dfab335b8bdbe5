using System;
using System.Collections;

namespace Privaro.Test.Ft.Vp.Impl
{
	/// <summary>A table's data: headers, then rows of cells.</summary>
	public class TestDataTable : ITestDataTable
	{
		private readonly object[] headers;
		private readonly object[][] cells;

		public TestDataTable(object[] headers, object[][] cells)
		{
			this.headers = headers;
			this.cells = cells;
		}

		public int GetRowCount()
		{
			return cells.Length;
		}

		public int GetColumnCount()
		{
			return headers.Length;
		}

		public object GetColumnHeader(int column)
		{
			return headers[column];
		}

		public object GetCell(int row, int column)
		{
			return cells[row][column];
		}
	}

	/// <summary>A tree's data, given by its root nodes.</summary>
	public class TestDataTree : ITestDataTree, ITestDataTreeNodes
	{
		private readonly ITestDataTreeNode[] roots;

		public TestDataTree(ITestDataTreeNode[] roots)
		{
			this.roots = roots;
		}

		public ITestDataTreeNodes GetTreeNodes()
		{
			return this;
		}

		public ITestDataTreeNode[] GetRootNodes()
		{
			return roots;
		}

		public int GetNodeCount()
		{
			return Count(roots);
		}

		public int GetRootNodeCount()
		{
			return roots.Length;
		}

		private static int Count(ITestDataTreeNode[] nodes)
		{
			int count = nodes.Length;
			foreach (ITestDataTreeNode node in nodes)
				count += Count(node.GetChildren());
			return count;
		}
	}

	public class TestDataTreeNode : ITestDataTreeNode
	{
		private readonly object node;
		private readonly ITestDataTreeNode[] children;

		public TestDataTreeNode(object node, ITestDataTreeNode[] children)
		{
			this.node = node;
			this.children = children;
		}

		public object GetNode()
		{
			return node;
		}

		public int GetChildCount()
		{
			return children.Length;
		}

		public ITestDataTreeNode[] GetChildren()
		{
			return children;
		}
	}
}
