namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// File-type codes of FileManager's table that have a name of their own.
	/// </summary>
	public sealed class ITypes
	{
		/// <summary>
		/// A script's private datapool (.rftxdp).
		/// </summary>
		public const int SDS = FileManager.PRIVATE_DATAPOOL;

		private ITypes()
		{
		}
	}
}
