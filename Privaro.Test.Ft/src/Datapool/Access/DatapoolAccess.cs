using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool.Impl;

namespace Privaro.Test.Ft.Datapool.Access
{
	/// <summary>
	/// What the IDE's datapool editor (a grid) works through: the datapools it has open, by file
	/// name, and the current one, the last opened, whose columns (variables), rows (the records of
	/// the default equivalence class) and cells it reads and changes.
	/// </summary>
	public class DatapoolAccess
	{
		private Hashtable open = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private FtDatapool datapool;
		private string[] enumLiterals = new string[0];
		private int nextEnumLiteral;
		private DatapoolFactory.IteratorClassName[] iterators;
		private int nextIterator;

		/// <summary>
		/// The text of the column type at index, or "" past the last type.
		/// </summary>
		public static string GetTypeText(int index)
		{
			return FtDatapoolSuggestedType.GetTypeText(index);
		}

		/// <summary>
		/// The index of the column type with this text, or -1.
		/// </summary>
		public static int GetTypeIndex(string typeText)
		{
			return FtDatapoolSuggestedType.GetTypeIndex(typeText);
		}

		/// <summary>
		/// Opens the datapool of the file, once however often it is asked, and makes it current.
		/// </summary>
		public void LoadDatapool(string file)
		{
			string key = new FileInfo(file).FullName;
			datapool = (FtDatapool) open[key];
			if (datapool == null)
			{
				datapool = (FtDatapool) DatapoolFactory.Get().Load(new FileInfo(key), true);
				open[key] = datapool;
			}
		}

		public void UnloadDatapool(string file)
		{
			string key = new FileInfo(file).FullName;
			FtDatapool unloaded = (FtDatapool) open[key];
			if (unloaded == null)
				return;
			open.Remove(key);
			DatapoolFactory.Get().Unload(unloaded);
			if (unloaded == datapool)
				datapool = null;
		}

		/// <summary>
		/// Reads the open datapool of the file again, dropping its unsaved changes.
		/// </summary>
		public void ReloadDatapool(string file)
		{
			FtDatapool reloaded = (FtDatapool) open[new FileInfo(file).FullName];
			if (reloaded != null)
				reloaded.Read(reloaded.GetFile());
		}

		/// <summary>
		/// 0 when the datapool of the file is not open here, 1 when it is open and saved, 2 when it
		/// has unsaved changes.
		/// </summary>
		public int FtAdapterState(string file)
		{
			FtDatapool opened = (FtDatapool) open[new FileInfo(file).FullName];
			if (opened == null)
				return 0;
			return opened.IsChanged() ? 2 : 1;
		}

		public void GetDatapoolParam(out int colCount, out int rowCount)
		{
			colCount = GetVariableCount();
			rowCount = GetRecordCount();
		}

		public int GetVariableCount()
		{
			return datapool.GetVariableCount();
		}

		public int GetRecordCount()
		{
			int ec = datapool.GetDefaultEquivalenceClassIndex();
			return ec == -1 ? 0 : datapool.GetEquivalenceClass(ec).GetRecordCount();
		}

		public int GetCellCount(int row)
		{
			return GetRecord(row).GetCellCount();
		}

		public string GetColumnName(int column)
		{
			return GetVariable(column).GetName();
		}

		public void SetColumnName(int column, string name)
		{
			GetVariable(column).SetName(name);
		}

		public string GetColTypeName(int column)
		{
			return GetTypeText(GetColumnType(column));
		}

		public int GetColumnType(int column)
		{
			return GetSuggestedType(column).GetSuggestedType();
		}

		public void SetColumnType(int column, int type)
		{
			GetSuggestedType(column).SetSuggestedType(type);
		}

		public string GetSuggestedClassName(int column)
		{
			return GetSuggestedType(column).GetSuggestedClassName();
		}

		public void SetSuggestedClassName(int column, string className)
		{
			GetSuggestedType(column).SetSuggestedClassName(className);
		}

		/// <summary>
		/// Adds a column of the type with that text (String when there is none) before the column
		/// at index, or after the last one when index is past it.
		/// </summary>
		public void InsertColumn(string variableName, string variableType, int columnIndex)
		{
			IDatapoolVariable variable = datapool.ConstructVariable();
			variable.SetName(variableName);
			((FtDatapoolSuggestedType) variable.GetSuggestedType()).SetSuggestedType(GetTypeIndex(variableType));
			if (columnIndex >= 0 && columnIndex < datapool.GetVariableCount())
				datapool.InsertVariable(variable, columnIndex);
			else
				datapool.AppendVariable(variable);
		}

		public void MoveVariable(int from, int to)
		{
			datapool.MoveVariable(from, to);
		}

		public void RemoveVariable(int column)
		{
			datapool.RemoveVariable(column);
		}

		/// <summary>
		/// Adds an empty row at index; a datapool without an equivalence class gets one first.
		/// </summary>
		public void InsertRow(int row)
		{
			if (datapool.GetDefaultEquivalenceClassIndex() == -1)
				datapool.AppendEquivalenceClass(datapool.ConstructEquivalenceClass());
			FtDatapoolEquivalenceClass ec = GetEquivalenceClass();
			ec.InsertRecord(row, ec.ConstructRecord(null));
		}

		/// <summary>
		/// Adds a row at index whose first cell holds the value, as the first column's type takes
		/// it.
		/// </summary>
		public void InsertRowColumn(int row, string value)
		{
			InsertRow(row);
			if (datapool.GetVariableCount() > 0)
				SetCellValue(row, 0, GetColumnType(0), value);
		}

		public void MoveRecord(int from, int to)
		{
			GetEquivalenceClass().MoveRecord(from, to);
		}

		public void RemoveRecord(int row)
		{
			GetEquivalenceClass().RemoveRecord(row);
		}

		/// <summary>
		/// The cell's value as the type at typeIndex takes it; as text for Object, or when it is no
		/// value of that type.
		/// </summary>
		public object GetCellValue(int row, int cell, int typeIndex)
		{
			object value = GetRecord(row).GetCell(cell).GetCellValue();
			if (value == null)
				return null;
			if (typeIndex == FtDatapoolSuggestedType.OBJECT)
				return RegisteredConverters.ToText(value);
			string className = FtDatapoolSuggestedType.GetTypeClass(typeIndex);
			if (value.GetType().FullName == className)
				return value;
			try
			{
				return RegisteredConverters.FromText(RegisteredConverters.ToText(value), className);
			}
			catch (Exception)
			{
				return RegisteredConverters.ToText(value);
			}
		}

		/// <summary>
		/// Stores the value converted to the type at typeIndex (Object: the column's class); throws
		/// when it is no value of that type.
		/// </summary>
		public void SetCellValue(int row, int cell, int typeIndex, object value)
		{
			string className = GetClassName(cell, typeIndex);
			if (value != null && value.GetType().FullName != className)
				value = RegisteredConverters.FromText(RegisteredConverters.ToText(value), className);
			GetRecord(row).GetCell(cell).SetCellValue(value);
		}

		/// <summary>
		/// Lets the user edit the text of a cell that holds an object of the column's class.
		/// 1 when a new value was stored, 0 when the edit was cancelled.
		/// </summary>
		public int ObjectCellEditor(int row, int cell)
		{
			using (ObjectCellEditorDialog dialog = new ObjectCellEditorDialog())
			{
				dialog.Text = GetColumnName(cell);
				dialog.textBoxValue.Text = (string) GetCellValue(row, cell, FtDatapoolSuggestedType.OBJECT);
				if (dialog.ShowDialog() != DialogResult.OK)
					return 0;
				SetCellValue(row, cell, FtDatapoolSuggestedType.OBJECT, dialog.textBoxValue.Text);
				return 1;
			}
		}

		/// <summary>
		/// The number of values that the cell's column class allows (True and False, or an
		/// enumeration's names; 0 for any other class), with the first of them in literal ("" when
		/// there is none). GetNextEnumLiteral gives the others, then "".
		/// </summary>
		public int GetFirstEnumLiteral(int row, int cell, out string literal)
		{
			Type type = Type.GetType(GetSuggestedClassName(cell));
			if (type == typeof(bool))
				enumLiterals = new string[] { Boolean.TrueString, Boolean.FalseString };
			else if (type != null && type.IsEnum)
				enumLiterals = Enum.GetNames(type);
			else
				enumLiterals = new string[0];
			nextEnumLiteral = 0;
			literal = GetNextEnumLiteral();
			return enumLiterals.Length;
		}

		public string GetNextEnumLiteral()
		{
			return nextEnumLiteral < enumLiterals.Length ? enumLiterals[nextEnumLiteral++] : "";
		}

		/// <summary>
		/// The first record iterator's description and class; GetNextIteratorClassName gives the
		/// others, then "" for both.
		/// </summary>
		public void GetFirstIteratorClassName(out string name, out string className)
		{
			iterators = DatapoolFactory.Get().GetIteratorClassNames();
			nextIterator = 0;
			GetNextIteratorClassName(out name, out className);
		}

		public void GetNextIteratorClassName(out string name, out string className)
		{
			name = "";
			className = "";
			if (iterators != null && nextIterator < iterators.Length)
			{
				name = iterators[nextIterator].GetDescription();
				className = iterators[nextIterator++].GetName();
			}
		}

		public void SaveData()
		{
			DatapoolFactory.Get().Save(datapool);
		}

		/// <summary>
		/// Writes the current datapool to the file, which it is open under from then on.
		/// </summary>
		public void SaveDataAs(string file)
		{
			open.Remove(datapool.GetFile().FullName);
			DatapoolFactory.Get().SaveAs(datapool, new FileInfo(file));
			open[datapool.GetFile().FullName] = datapool;
		}

		private FtDatapoolEquivalenceClass GetEquivalenceClass()
		{
			return (FtDatapoolEquivalenceClass) datapool.GetEquivalenceClass(datapool.GetDefaultEquivalenceClassIndex());
		}

		private IDatapoolRecord GetRecord(int row)
		{
			return GetEquivalenceClass().GetRecord(row);
		}

		private FtDatapoolVariable GetVariable(int column)
		{
			return (FtDatapoolVariable) datapool.GetVariable(column);
		}

		private FtDatapoolSuggestedType GetSuggestedType(int column)
		{
			return (FtDatapoolSuggestedType) GetVariable(column).GetSuggestedType();
		}

		/// <summary>
		/// The class of the type at typeIndex; for Object, the column's own class.
		/// </summary>
		private string GetClassName(int column, int typeIndex)
		{
			if (typeIndex == FtDatapoolSuggestedType.OBJECT)
				return GetSuggestedClassName(column);
			return FtDatapoolSuggestedType.GetTypeClass(typeIndex);
		}
	}
}
