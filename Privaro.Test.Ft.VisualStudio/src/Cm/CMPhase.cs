namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>The pass of an operation an item is in; NONE until an item sets another.</summary>
	public enum CMPhase
	{
		NONE,
		FIRST_PASS_PENDING,
		MERGE_AND_CHECKIN_SHARED_MAP_PHASE,
		COMPLETE
	}
}
