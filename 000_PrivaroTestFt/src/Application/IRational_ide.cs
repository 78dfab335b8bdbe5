using System;

namespace Privaro.Test.Ft.Application
{
	/// <summary>
	/// What the tool's client and services ask of the IDE that hosts the add-in: a help index
	/// entry, and the start and end of a long operation.
	/// </summary>
	public interface IRational_ide
	{
		void OpenHelpIndex(String index);

		void SetOperationStarted();

		void SetOperationCompleted();
	}
}
