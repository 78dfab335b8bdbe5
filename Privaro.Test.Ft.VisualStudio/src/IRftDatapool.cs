/*
 * Declares the calls behind a datapool editor. A datapool file is loaded, reloaded or unloaded by
 * name, and GetDatapoolParam returns its size through out parameters. Its columns and cells are
 * read and changed by index, and the file is saved in place or under a new name. Some lookups come
 * as a First and Next pair, and the Next call takes no arguments, so an implementation must keep a
 * cursor between the two calls.
 */
using System;

namespace Privaro.Test.Ft.VisualStudio
{
	/// <summary>
	/// The datapool editor's back end, and the replacing of a script's literals with datapool
	/// references.
	/// </summary>
	public interface IRftDatapool
	{
		void InsertColumn(String variableName, String variableType, int columnInx);
		void InitDatapoolAccess();
		void LoadDatapool(String datapoolFile);
		void UnloadDatapool(String datapoolFile);
		void GetDatapoolParam(out int ColCount, out int RowCount);
		String GetColumnName(int ColumnInx);
		void SetColumnName(int ColumnInx, String sColumnName);
		void SetSuggestedClassName(int ColumnInx, String sColumnName);
		int GetVariableCount();
		int GetRecordCount();
		int GetCellCount(int RowInx);
		object GetCellValue(int RowInx, int CellInx, int nTypeInx);
		void SetCellValue(int RowInx, int CellInx, int nTypeInx, object cellValue);
		String GetColTypeName(int ColInx);
		int GetColumnType(int ColInx);
		String GetSuggestedClassName(int ColInx);
		void SetColumnType(int ColInx, int colType);
		void MoveVariable(int VarInxSrc, int VarInxDest);
		void RemoveVariable(int VarInx);
		void MoveRecord(int RecInxSrc, int RecInxDest);
		void RemoveRecord(int RowInx);
		void SaveData();
		void SaveDataAs(String newDatapoolFile);
		int ObjectCellEditor(int RowInx, int CellInx);
		/// <summary>
		/// GetNextEnumLiteral names no cell, so it continues from the cell given here.
		/// </summary>
		int GetFirstEnumLiteral(int RowInx, int CellInx, out String sLiteral);
		String GetNextEnumLiteral();
		void GetFirstIteratorClassName(out String iterName, out String iterClass);
		void GetNextIteratorClassName(out String iterName, out String iterClass);
		void InsertRowColumn(int nRowInx, String sValue);
		void InsertRow(int nRowInx);
		int FtAdapterState(String dpName);
		void ReloadDatapool(String dpName);
		string FindLiteral(bool strings, bool numbers, bool booleans, bool searchup);
		void ReplaceLiteral(string datapoolFile, string text, string columnName,
			bool addToDatapool);
		void GetFindLine(out int nLine, out bool bLine);
	}
}
