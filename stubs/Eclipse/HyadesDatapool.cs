// Stand-in for the Eclipse Hyades datapool interfaces, an outside library: only the members the
// project calls. The datapool classes behind them are the project's own
// (Privaro.Test.Ft.Datapool.Impl).

namespace Eclipse.Hyades.Execution.Runtime.Datapool
{
	/// <summary>
	/// A datapool as a test reads it: its variables (columns).
	/// </summary>
	public interface IDatapool
	{
		int GetVariableCount();
		IDatapoolVariable GetVariable(int index);
	}

	public interface IDatapoolVariable
	{
		string GetName();
	}

	public interface IDatapoolCell
	{
		object GetCellValue();
	}
}

namespace Eclipse.Hyades.Edit.Datapool
{
	/// <summary>
	/// A datapool that can be changed: variables, and equivalence classes that hold the records.
	/// </summary>
	public interface IDatapool : Eclipse.Hyades.Execution.Runtime.Datapool.IDatapool
	{
		/// <summary>-1 when no variable has the name.</summary>
		int GetVariableIndex(string name);
		IDatapoolVariable ConstructVariable();
		void InsertVariable(IDatapoolVariable variable, int index);
		void AppendVariable(IDatapoolVariable variable);
		int GetEquivalenceClassCount();
		IDatapoolEquivalenceClass ConstructEquivalenceClass();
		void AppendEquivalenceClass(IDatapoolEquivalenceClass equivalenceClass);
		/// <summary>-1 when there is no equivalence class.</summary>
		int GetDefaultEquivalenceClassIndex();
		IDatapoolEquivalenceClass GetEquivalenceClass(int index);
	}

	public interface IDatapoolVariable : Eclipse.Hyades.Execution.Runtime.Datapool.IDatapoolVariable
	{
		void SetName(string name);
		IDatapoolSuggestedType GetSuggestedType();
	}

	public interface IDatapoolSuggestedType
	{
		int GetSuggestedType();
	}

	public interface IDatapoolEquivalenceClass
	{
		int GetRecordCount();
		/// <summary>A record with one cell a variable; cells null gives empty cells.</summary>
		IDatapoolRecord ConstructRecord(object[] cells);
		void AppendRecord(IDatapoolRecord record);
		IDatapoolRecord GetRecord(int index);
	}

	public interface IDatapoolRecord
	{
		int GetCellCount();
		IDatapoolCell GetCell(int index);
	}

	public interface IDatapoolCell : Eclipse.Hyades.Execution.Runtime.Datapool.IDatapoolCell
	{
		void SetCellValue(object value);
	}
}
