/*
 * Opens the object library editor through the FT client once the application tool and enabler are
 * both closed, each checked at warning level; a failed check ends the run.
 */
namespace Privaro.Test.Ft.VisualStudio {
	using System;
	using Privaro.Test.Ft.Application;
	using Privaro.Test.Ft.VisualStudio.Dialogs;
	using Privaro.Test.Ft.Services.Ide;


	internal class ObjectLibraryAction {
		public void Run() {
			UIMessage uimsg = new UIMessage();
			if (!AppToolService.EnsureAppToolClosed(uimsg, IMessageDialog_Fields.WARNING)) {
				return;
			}
			if (!EnablerService.EnsureEnablerClosed(uimsg, IMessageDialog_Fields.WARNING)) {
				return;
			}
			try {
				rational_ft_client ftclient = FtClientManager.GetClient("", false);
				rational_ide ide = rational_ide.GetIDE();
				ide.SetOperationStarted();
				ftclient.editObjectLibrary(true);
			} catch (Exception e) {
				// On failure the started operation is marked completed before the error is shown.
				rational_ide.GetIDE().SetOperationCompleted();
				uimsg.ShowThrowableAsError(e);
			}
		}
	}
}
