namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>What a selected path is.</summary>
	public enum CMItemType
	{
		FILE,
		FOLDER,
		DATASTORE,
		SCRIPT
	}
}
