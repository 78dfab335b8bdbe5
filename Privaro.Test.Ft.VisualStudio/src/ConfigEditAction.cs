/*
 * Opens the application configuration editor through the FT client, but only once the enabler is
 * closed (checked at error level) and the object tool is closed (warning level); a failed check
 * ends the run.
 */
namespace Privaro.Test.Ft.VisualStudio {
	using System;
	using Privaro.Test.Ft.Application;
	using Privaro.Test.Ft.Services.Ide;
	using Privaro.Test.Ft.VisualStudio.Dialogs;
	using Privaro.Test.Ft.Util;

	internal class ConfigEditAction {
		public void Run() {
			UIMessage uimsg = new UIMessage();
			if (!EnablerService.EnsureEnablerClosed(uimsg, IMessageDialog_Fields.ERROR)) {
				return;
			}
			if (!ObjectToolService.EnsureObjectToolClosed(uimsg, IMessageDialog_Fields.WARNING)) {
				return;
			}
			try {
				rational_ft_client ftclient = FtClientManager.GetClient("", false);
				rational_ide ide = rational_ide.GetIDE();
				ide.SetOperationStarted();
				ftclient.EditApplications("", true);
			} catch (Exception e) {
				// A failed edit marks the started operation completed before the error is shown.
				rational_ide.GetIDE().SetOperationCompleted();
				uimsg.ShowThrowableAsError(e);
			}
		}
	}
}
