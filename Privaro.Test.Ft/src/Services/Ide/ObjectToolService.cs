using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>Makes sure the client's object library is closed; false, after telling the user, when it is open.</summary>
	public sealed class ObjectToolService
	{
		private ObjectToolService()
		{
		}

		public static bool EnsureObjectToolClosed(IMessageDialog messages, int level)
		{
			return AppToolService.EnsureToolClosed(rational_ft_client.OBJECT_LIBRARY, "vs.objecttoolservice.open", messages, level);
		}
	}
}
