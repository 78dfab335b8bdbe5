namespace Privaro.Test.Ft.Sys.Graphical
{
	/// <summary>
	/// Font style codes carried in a FontInfo.
	/// </summary>
	public sealed class FontStyles
	{
		public const int PLAIN = 0;
		public const int BOLD = 1;

		private FontStyles()
		{
		}
	}
}
