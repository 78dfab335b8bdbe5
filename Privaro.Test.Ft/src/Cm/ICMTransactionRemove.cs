namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// What CMBaseTransaction.Remove does besides taking the elements out of source control (a
	/// class, since an interface holds no constant on this framework).
	/// </summary>
	public static class ICMTransactionRemove
	{
		/// <summary>Nothing besides: the files leave the view with their elements.</summary>
		public const int NONE = 0;
	}
}
