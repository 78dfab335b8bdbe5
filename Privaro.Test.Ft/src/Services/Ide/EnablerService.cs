using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>Makes sure the client's enabler is closed; false, after telling the user, when it is open.</summary>
	public sealed class EnablerService
	{
		private EnablerService()
		{
		}

		public static bool EnsureEnablerClosed(IMessageDialog messages, int level)
		{
			return AppToolService.EnsureToolClosed(rational_ft_client.ENABLER, "vs.enablerservice.open", messages, level);
		}
	}
}
