namespace Privaro.Test.Ft.VisualStudio {
	using Privaro.Test.Ft.Application;
	using Privaro.Test.Ft.Services.Ide;
	using Privaro.Test.Ft.VisualStudio.Dialogs;

	/// <summary>
	/// Unlike the other actions, an exception here skips SetOperationCompleted.
	/// </summary>
	internal class InspectorAction {
		public InspectorAction() {
		}

		public void Run() {
			privaro_ide ide = privaro_ide.GetIDE();
			ide.SetOperationStarted();
			privaro_ft_client ftclient = FtClientManager.GetClient("", false);
			ftclient.RunTestObjectInspectorTool(true);
			ide.SetOperationCompleted();
		}
	}
}
