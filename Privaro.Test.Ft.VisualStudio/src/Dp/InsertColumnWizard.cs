/*
 * Wizard with a single InsertColumnPage that inserts a column into the datapool passed to its
 * constructor. PerformFinish copies the page's name, type and location into fields for the
 * getters, then asks the page to insert while the IDE is marked busy. A failed insert is shown as
 * an error dialog and makes PerformFinish return false.
 */
using System ;
using System.Windows.Forms ;

using Eclipse.Hyades.Edit.Datapool ;
using Eclipse.Hyades.Execution.Runtime.Datapool ;

using Privaro.Test.Ft.Util ;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.VisualStudio.Dialogs ;
using Privaro.Test.Ft.Ui.WizardDialog ;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	/// <summary>
	/// Wizard for inserting a column into a datapool.
	/// </summary>
	internal class InsertColumnWizard : Wizard
	{
		InsertColumnPage insertColumnPage ;
		Eclipse.Hyades.Execution.Runtime.Datapool.IDatapool datapool ;
		string columnName ;
		int columnType ;
		int nColumn;
		private static FtDebug debug = new FtDebug("Net");
		
		public InsertColumnWizard(Eclipse.Hyades.Execution.Runtime.Datapool.IDatapool datapool)
		{
			this.datapool = datapool ;
		}

		public override void AddPages()
		{
			// The page takes the edit-side IDatapool, so the datapool given to the constructor
			// must also implement that interface or this cast throws.
			insertColumnPage = new InsertColumnPage((Eclipse.Hyades.Edit.Datapool.IDatapool)datapool);
			AddPage(insertColumnPage);
		}
		public override bool PerformFinish()
		{
			// These values are captured before the insert, so the getters return them even when
			// the insert then fails.
			columnName		= insertColumnPage.GetColumnName();
			columnType		= insertColumnPage.GetColumnType();
			nColumn			= insertColumnPage.GetLocation();

			UIMessage msg = new UIMessage() ;
			rational_ide ide = rational_ide.GetIDE() ;
			// SetOperationCompleted is called on both the failure and the success path, so the
			// IDE's busy state is cleared either way.
			ide.SetOperationStarted() ;

			try 
			{
				insertColumnPage.Insert();
			}
			catch(Exception exc) 
			{
				ide.SetOperationCompleted() ;
				msg.ShowThrowableAsErrorDetail(Message.Fmt("insertoperation.failed"), exc);
				return false ;
			}

			ide.SetOperationCompleted() ;

			return true ;
		}

		/// <summary>
		/// Returns null until PerformFinish has run.
		/// </summary>
		public String GetColumnName() 
		{
			return columnName;
		}

		public int GetColumnType() 
		{
			return columnType;
		}

		public int GetLocation() 
		{
			return nColumn;
		}
	}
}
