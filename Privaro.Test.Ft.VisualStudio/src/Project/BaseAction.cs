namespace Privaro.Test.Ft.VisualStudio.Project
{
	/// <summary>
	/// Base class for all option actions.
	/// </summary>
	internal class BaseAction
	{
		/// <summary>
		/// Type codes for CopyAction; its Run handles only SCRIPT and FILE.
		/// </summary>
		public const int SCRIPT = 1;
		public const int MAP = 2;
		public const int FILE = 3;
		public const int PROJECT = 4;
		public const int DIRECTORY = 5;
		
		public BaseAction()
		{
		}
	}
}
