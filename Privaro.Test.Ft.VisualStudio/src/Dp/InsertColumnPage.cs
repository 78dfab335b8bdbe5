/*
 * Collects a new column's name, type and position for a datapool and inserts the column.
 * SetVisible fills the control's labels and sets page completeness from the control. ValidatePage
 * marks the page complete only for a non-empty name that no datapool variable already uses, and
 * shows an error dialog otherwise. Insert builds a variable from the control's current name and
 * type, then places it at the index from GetLocation, which combines a chosen header column with a
 * before/after choice.
 */
using System;
using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Datapool.Access;
using Privaro.Test.Ft.Datapool.Impl;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	internal class InsertColumnPage : WizardPage
	{
    private IDatapool datapool = null;

    private InsertColumnPageControl pageControl = null;
    private string columnName = null;
    /// <summary>
    /// Cached from the last GetColumnType call; the index comes from DatapoolAccess.GetTypeIndex
    /// applied to the control's type string.
    /// </summary>
    private int columnType = 0;
   
    private bool isVisible = false;
    // constructor
    public InsertColumnPage( IDatapool datapool)
    {
      this.datapool = datapool;
      pageControl = new InsertColumnPageControl(this);
      SetControl(pageControl);
    }

    public override void SetVisible(bool visible)
    {
      isVisible = visible;
      if (visible) 
      {
        pageControl.SuspendLayout();
        SetImage(4);
        SetTitle(Message.Fmt("vs.insertcolumnpage.title"));
        SetDescription(Message.Fmt("vs.insertcolumnpage.desc"));
        pageControl.labelColumnName.Text = Message.Fmt("vs.insertcolumnname.label");
        pageControl.labelColumnType.Text = Message.Fmt("vs.insertcolumntype.label");
        pageControl.labelInsert.Text = Message.Fmt("vs.insert.label");
        SetValues();
        SetPageComplete(pageControl.IsPageComplete());
      }
    }
    public override void PerformHelp()
    {
      rational_ide.GetIDE().OpenHelp("insertcolumnpage.htm");
    }
   
    private void SetValues()
    {
      InsertColumnWizard wizard = ((InsertColumnWizard) GetWizard());
      IWizardContainer container = wizard.GetContainer();
      if (container == null)
      {
      }
    }

    public void ValidatePage()
    {
      
        bool bOk = false;
        // The page error message is cleared first, and problems are reported in a modal dialog
        // rather than on the page.
        SetErrorMessage(null);
        string newName = pageControl.GetColumnName();
        // The comparison is exact, so a name made only of spaces counts as non-empty here.
        if (newName.Equals(""))
        {
          UIMessage error = new UIMessage();
          error.ShowError(Message.Fmt("vs.insertcolpage.emptyname"));
        }
        else if (datapool.GetVariableIndex(newName) != -1)
        {
          // GetVariableIndex returns -1 when no variable has the name, so any other result means
          // the name is a duplicate.
          UIMessage error = new UIMessage();
          error.ShowError(Message.Fmt("vs.insertcolpage.duplicatename"));
        }
        else
        {
          bOk = true;
        }
        // Each call sets completeness again, so correcting the name re-enables finishing on the
        // next validation.
        SetPageComplete(bOk);
    }
    /// <summary>
    /// A position of -1, or at or past the variable count, appends; for example, with 3 columns,
    /// position 3 appends instead of inserting.
    /// </summary>
    public void Insert()
    {
      // The position is computed before the new variable is added, so GetVariableCount below still
      // counts only the existing columns.
      int position = GetLocation();
      IDatapoolVariable variable = null;
      // The variable's suggested type is cast to FtDatapoolSuggestedType so the type index from
      // GetColumnType can be set on it.
      variable = datapool.ConstructVariable();      
      variable.SetName(GetColumnName());
      ((FtDatapoolSuggestedType) variable.GetSuggestedType()).SetSuggestedType(GetColumnType());
      if (position != -1 && position < datapool.GetVariableCount())
      {
        datapool.InsertVariable(variable, position); 
      } 
      else 
      {
        datapool.AppendVariable(variable);
      }
    }
    
    public string GetColumnName() 
    {   
      // Each call re-reads the control, so the cached field holds only the latest value.
      columnName = pageControl.GetColumnName();
      return columnName;
    }
    public int GetColumnType()
    {
      string columnTypeString  = pageControl.GetColumnType();
      // The control's type string is mapped to an index by DatapoolAccess.GetTypeIndex.
      columnType =  DatapoolAccess.GetTypeIndex(columnTypeString);
      return columnType;
    }
    /// <summary>
    /// No header (a datapool with no columns) gives -1, which Insert appends. An unknown header
    /// gives 0, the front. "After" adds one to the header's index, so after column 2 the result is
    /// 3.
    /// </summary>
    public int GetLocation()
    {
      string headerName = pageControl.GetHeaderName();
      int index = -1;
      // A null or empty header name leaves index at -1.
      if (headerName != null && headerName.Length != 0)
      {
        index =  datapool.GetVariableIndex(headerName);
        if (index == -1)
        {
          return 0;
        }
        // true places the column after the header column at index plus one; false places it
        // before, at the header's own index.
        bool bAfter = pageControl.GetLocation();
        if (bAfter)
        {
          return ++index;
        }
        else 
        {
          return index;
        }
      }
      return index;
    }
    public IDatapool GetDatapool()
    {
      return datapool;
    }
    
  }
}
