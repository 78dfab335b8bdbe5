namespace Privaro.Test.Ft.VisualStudio
{
	/// <summary>
	/// How an item of a project is deleted: also from source control, from the disk only, or only
	/// from the project, its files left where they are.
	/// </summary>
	public enum DeleteHow
	{
		DELETE_FROM_CM,
		DELETE_FROM_FILE_SYSTEM,
		DELETE_FROM_PROJECT
	}
}
