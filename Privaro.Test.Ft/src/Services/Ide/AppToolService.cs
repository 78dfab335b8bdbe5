using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Makes sure the client's applications tool is closed before an action that changes what it
	/// edits: when a client still has it open the user is told, at the level given, and the
	/// answer is false.
	/// </summary>
	public sealed class AppToolService
	{
		private AppToolService()
		{
		}

		public static bool EnsureAppToolClosed(IMessageDialog messages, int level)
		{
			return EnsureToolClosed(rational_ft_client.APPLICATIONS, "vs.apptoolservice.open", messages, level);
		}

		/// <summary>False, after telling the user, when any client has the tool open.</summary>
		internal static bool EnsureToolClosed(string tool, string messageKey, IMessageDialog messages, int level)
		{
			foreach (rational_ft_client client in FtClientManager.GetAllClients())
			{
				if (client.IsToolOpen(tool))
				{
					if (level == IMessageDialog_Fields.ERROR)
						messages.ShowError(Message.Fmt(messageKey));
					else
						messages.ShowWarning(Message.Fmt(messageKey));
					return false;
				}
			}
			return true;
		}
	}
}
