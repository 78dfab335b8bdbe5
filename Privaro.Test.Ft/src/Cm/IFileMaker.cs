namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// Makes the content fixer for a file of the suffix it is registered for with FileFactory;
	/// useEditor asks for one that edits the file in the IDE's active editor.
	/// </summary>
	public interface IFileMaker
	{
		IFileContent Instantiate(string location, bool useEditor);
	}
}
