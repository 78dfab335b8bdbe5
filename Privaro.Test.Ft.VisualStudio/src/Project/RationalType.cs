namespace Privaro.Test.Ft.VisualStudio.Project
{
	/// <summary>
	/// The kinds of item the IDE hands the project actions, as the actions' type codes: any file
	/// that is not a script is UNKNOWN, and any folder (a log or another) is LOG.
	/// </summary>
	internal static class RationalType
	{
		public const int SCRIPT = BaseAction.SCRIPT;
		public const int UNKNOWN = BaseAction.FILE;
		public const int PROJECT = BaseAction.PROJECT;
		public const int LOG = BaseAction.DIRECTORY;
	}
}
