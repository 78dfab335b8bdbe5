using System;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The user cancelled a source-control operation while it ran.
	/// </summary>
	public class RationalCMInterruptedException : Exception
	{
		public RationalCMInterruptedException()
		{
		}
	}
}
