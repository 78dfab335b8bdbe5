/*
 * Opens the test object inspector tool, marking an IDE operation as started beforehand and as
 * completed in the finally block even when the client call throws.
 */
namespace Privaro.Test.Ft.VisualStudio {
	using Privaro.Test.Ft.Application;
	using Privaro.Test.Ft.Services.Ide;
	using Privaro.Test.Ft.VisualStudio.Dialogs;

	internal class InspectorAction {
		public InspectorAction() {
		}

		public void Run() {
			rational_ide ide = rational_ide.GetIDE();
			ide.SetOperationStarted();
			try {
				rational_ft_client ftclient = FtClientManager.GetClient("", false);
				ftclient.RunTestObjectInspectorTool(true);
			} finally {
				ide.SetOperationCompleted();
			}
		}
	}
}
