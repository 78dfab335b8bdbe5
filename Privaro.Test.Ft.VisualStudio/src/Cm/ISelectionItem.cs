using System.Windows.Forms;
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// One selected script, file, folder or datastore of a source-control operation: a row of the
	/// details dialog's selection list, with its files as the rows of its details list.
	/// </summary>
	public interface ISelectionItem
	{
		bool IsProblem();

		void RefreshViewer(ListView detailViewer, Label labelError);

		void AddToScriptViewer(ListView viewer, ListViewItem item);

		string GetElementName();

		string GetDatastore();

		void AddItemsToDetailViewer(ListView viewer);

		void SelectDetailItemWithWorstProblem(ListView detailViewer, Label labelError);

		ItemDetail FindByName(string fileName);

		void SetSelectedFile(ItemDetail detail);

		bool ShouldDisplayRequestMastership();

		bool IsHijacked();

		bool CanOperate();

		string GetErrorMessage();

		void SetConvertHijackToCheckout(bool convertHijackToCheckout);

		void RequestMastership(SelectionItemMgr selectionItemMgr);

		CMItemStatus GetPermission();

		void Run();

		string MakeKey();

		void FilteredAdd(FileLinkedList list);

		ItemAttributes GetAttributes();
	}
}
