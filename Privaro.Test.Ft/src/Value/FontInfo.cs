namespace Privaro.Test.Ft.Value
{
	/// <summary>
	/// A font as the tool's dialogs are told it: a family name, a style from
	/// Sys.Graphical.FontStyles and a point size.
	/// </summary>
	public class FontInfo
	{
		private readonly string name;
		private readonly int style;
		private readonly int size;

		public FontInfo(string name, int style, int size)
		{
			this.name = name;
			this.style = style;
			this.size = size;
		}
	}
}
