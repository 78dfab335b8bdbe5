using System;
using System.Collections;

namespace Privaro.Test.Ft.Vp.Impl
{
	/// <summary>
	/// The baseline of a data VP, on the data a test object returns (a table, a tree, a list):
	/// its metadata by key and the expected data, as text. A script performs it through the test
	/// object, which gives the data.
	/// </summary>
	public class TestData
	{
		private readonly Hashtable metaData = new Hashtable();
		private string data = "";

		/// <summary>The metadata value of the key; null when the baseline has none.</summary>
		public object GetVPMetaData(string key)
		{
			return metaData[key];
		}

		public void SetVPMetaData(string key, string value)
		{
			metaData[key] = value;
		}

		internal ICollection GetVPMetaDataKeys()
		{
			return metaData.Keys;
		}

		public string GetData()
		{
			return data;
		}

		public void SetData(string data)
		{
			this.data = data == null ? "" : data;
		}
	}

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
