using System;

namespace Privaro.Test.Ft.Vp
{
	/// <summary>A verification point of a script.</summary>
	public interface IFtVerificationPoint
	{
		/// <summary>Captures the actual value, compares it with the baseline and logs the result.</summary>
		bool PerformTest();
	}
}
