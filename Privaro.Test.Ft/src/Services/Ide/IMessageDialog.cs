using System;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Messages and questions put to the user, each in a modal box with the tool's caption.
	/// </summary>
	public interface IMessageDialog
	{
		void ShowError(string message);

		void ShowWarning(string message);

		void ShowThrowableAsError(Exception e);

		/// <summary>The question over a list of the items it is about; true when the user answers Yes.</summary>
		bool AskYesNoQuestion(string question, object[] items);
	}

	/// <summary>
	/// The levels a message can be given at; 0 is a plain message with no level.
	/// </summary>
	public sealed class IMessageDialog_Fields
	{
		public const int ERROR = 1;
		public const int WARNING = 2;

		private IMessageDialog_Fields()
		{
		}
	}
}
