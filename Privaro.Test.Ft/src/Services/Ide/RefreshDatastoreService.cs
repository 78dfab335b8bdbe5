namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Brings what the test-management server holds of a datastore in line with its project: a
	/// datastore registered under another name than its project's (the project was renamed since)
	/// is registered again under the project's name. The server's refusals are shown as warnings.
	/// </summary>
	public class RefreshDatastoreService
	{
		private readonly string projectHome;
		private readonly string projectName;
		private readonly IMessageDialog messageDialog;
		private readonly IActionMonitor monitor;

		public RefreshDatastoreService(string projectHome, string projectName, IMessageDialog messageDialog, IActionMonitor monitor)
		{
			this.projectHome = projectHome;
			this.projectName = projectName;
			this.messageDialog = messageDialog;
			this.monitor = monitor;
		}

		/// <summary>Does nothing unless the user is logged in to the server and the datastore is registered.</summary>
		public void RefreshTMRegistration()
		{
			TestManager testManager = TestManager.GetInstance();
			if (testManager == null || !testManager.IsLoggedIn())
				return;
			string uid = testManager.GetScriptSourceUID(projectHome);
			string registeredName = uid == null ? null : testManager.GetScriptSourceNameByUID(uid);
			if (registeredName == null || registeredName == projectName)
				return;
			monitor.SubTask(projectName, 0);
			try
			{
				testManager.UnregisterDatastore(projectHome, false);
				testManager.RegisterDatastore(projectHome, projectName);
			}
			catch (TestManagerException e)
			{
				// the datastore keeps the registration it had
				if (testManager.GetScriptSourceUID(projectHome) == null)
					testManager.RegisterDatastore(projectHome, registeredName);
				messageDialog.ShowWarning(e.Message);
			}
		}
	}
}
