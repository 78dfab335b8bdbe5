namespace Privaro.Test.Ft
{
	/// <summary>
	/// Fixes up the contents of one file after the script or class it holds has been renamed or
	/// copied: the old and new names are dotted (a.b.Script1).
	/// </summary>
	public interface IFileContent
	{
		void Update(string oldName, string newName);
	}
}
