namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>The source-control operation a selection of items is given.</summary>
	public enum CMOperation
	{
		CHECKIN_OPERATION,
		CHECKOUT_OPERATION,
		CHECKOUT_UNRESERVED_OPERATION,
		CHECKOUT_RESERVED_OPERATION,
		UPDATE_OPERATION,
		ADDTOCM_OPERATION,
		UNCHECKOUT_OPERATION,
		REMOVE_OPERATION,
		RENAME_OPERATION
	}
}
