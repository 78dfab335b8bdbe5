namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>The IDE's source-control commands whose options the add-in shows, numbered as the IDE numbers them.</summary>
	public enum CShpSCCCOMMAND
	{
		SCC_COMMAND_CHECKOUT = 1,
		SCC_COMMAND_CHECKIN = 2,
		SCC_COMMAND_UNCHECKOUT = 3,
		SCC_COMMAND_OPTIONS = 10
	}
}
