namespace Privaro.Test.Ft.Cm
{
	/// <summary>The actions the CM transactions take on request.</summary>
	public static class CMBaseApi
	{
		/// <summary>For Remove: the files on disk are not altered; they stay as view-private files.</summary>
		public const int CMAction_2DontAlter = 2;
	}
}
