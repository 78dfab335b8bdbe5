/*
 * Starts the environment enabler through the FT client once the application tool and object tool
 * are both closed, each checked at error level; a failed check ends the run.
 */
namespace Privaro.Test.Ft.VisualStudio {
	using System;
	using Privaro.Test.Ft.Application;
	using Privaro.Test.Ft.Services.Ide;
	using Privaro.Test.Ft.VisualStudio.Dialogs;

	internal class EnablerAction {
		public void Run() {
			UIMessage uimsg = new UIMessage();
			if (!AppToolService.EnsureAppToolClosed(uimsg, IMessageDialog_Fields.ERROR)) {
				return;
			}
			if (!ObjectToolService.EnsureObjectToolClosed(uimsg, IMessageDialog_Fields.ERROR)) {
				return;
			}
			try {
				rational_ft_client ftclient = FtClientManager.GetClient("", false);
				rational_ide ide = rational_ide.GetIDE();
				ide.SetOperationStarted();
				ftclient.EnableEnvironment("", true);
			} catch (Exception e) {
				// On failure the started operation is marked completed before the error is shown.
				rational_ide.GetIDE().SetOperationCompleted();
				uimsg.ShowThrowableAsError(e);
			}
		}
	}
}
