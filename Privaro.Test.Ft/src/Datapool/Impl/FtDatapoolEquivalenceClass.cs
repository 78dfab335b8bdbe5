using System;
using System.Collections;

using Eclipse.Hyades.Edit.Datapool;

namespace Privaro.Test.Ft.Datapool.Impl
{
	/// <summary>
	/// A set of records of one datapool.
	/// </summary>
	public class FtDatapoolEquivalenceClass : IDatapoolEquivalenceClass
	{
		private FtDatapool datapool;
		private ArrayList records = new ArrayList();

		internal FtDatapoolEquivalenceClass(FtDatapool datapool)
		{
			this.datapool = datapool;
		}

		public int GetRecordCount()
		{
			return records.Count;
		}

		/// <summary>
		/// A record with one cell a variable of the datapool; the cells take the values given, in
		/// order, and are empty past them or when none are given.
		/// </summary>
		public IDatapoolRecord ConstructRecord(object[] cells)
		{
			FtDatapoolRecord record = new FtDatapoolRecord(datapool);
			for (int i = 0; i < datapool.GetVariableCount(); i++)
				record.InsertCell(i, cells != null && i < cells.Length ? cells[i] : null);
			return record;
		}

		public void AppendRecord(IDatapoolRecord record)
		{
			InsertRecord(records.Count, record);
		}

		public void InsertRecord(int index, IDatapoolRecord record)
		{
			records.Insert(index, record);
			datapool.SetChanged();
		}

		public IDatapoolRecord GetRecord(int index)
		{
			return (FtDatapoolRecord) records[index];
		}

		public void RemoveRecord(int index)
		{
			records.RemoveAt(index);
			datapool.SetChanged();
		}

		public void MoveRecord(int from, int to)
		{
			object record = records[from];
			records.RemoveAt(from);
			records.Insert(to, record);
			datapool.SetChanged();
		}
	}

	/// <summary>
	/// One row of values, a cell for each variable of the datapool in its order.
	/// </summary>
	public class FtDatapoolRecord : IDatapoolRecord
	{
		private FtDatapool datapool;
		private ArrayList cells = new ArrayList();

		internal FtDatapoolRecord(FtDatapool datapool)
		{
			this.datapool = datapool;
		}

		public int GetCellCount()
		{
			return cells.Count;
		}

		public IDatapoolCell GetCell(int index)
		{
			return (FtDatapoolCell) cells[index];
		}

		internal void InsertCell(int index, object value)
		{
			FtDatapoolCell cell = new FtDatapoolCell(datapool);
			cell.SetCellValue(value);
			cells.Insert(index, cell);
		}

		internal void RemoveCell(int index)
		{
			cells.RemoveAt(index);
		}

		internal void MoveCell(int from, int to)
		{
			object cell = cells[from];
			cells.RemoveAt(from);
			cells.Insert(to, cell);
		}
	}

	public class FtDatapoolCell : IDatapoolCell
	{
		private FtDatapool datapool;
		private object value;

		internal FtDatapoolCell(FtDatapool datapool)
		{
			this.datapool = datapool;
		}

		public object GetCellValue()
		{
			return value;
		}

		public void SetCellValue(object value)
		{
			this.value = value;
			datapool.SetChanged();
		}
	}
}
