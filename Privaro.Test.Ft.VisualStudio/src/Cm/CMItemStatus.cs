namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// Whether an operation may act on an item, from best to worst: the order ranks problems, and
	/// the value is the item's icon in the details dialog's image list.
	/// </summary>
	public enum CMItemStatus
	{
		ALLOWED,
		MAYBE_ALLOWED,
		NOT_ALLOWED
	}
}
