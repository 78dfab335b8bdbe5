namespace Privaro.Test.Ft.VisualStudio.Tm
{
	using Privaro.Test.Ft.Services;
	using Privaro.Test.Ft.VisualStudio.Dialogs;

	/// <summary>
	/// This class is responsible for registering a Test Datastore with TestManager.
	/// </summary>
	internal class RegisterDatastoreAction
	{
		private TestManager tm;										// A handle to the TestManager.
		private string datastore;									// A string holding the location of the datastore to register.
		private string datastoreLogicalName;						// Logical name to register the datastore under.

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="datastore"></param>
		/// <param name="logicalName"></param>
		public RegisterDatastoreAction(string datastore, string logicalName)
		{
			this.datastore = datastore;
			this.datastoreLogicalName = logicalName;
			this.tm = TestManager.GetInstance();
		}

		/// <summary>
		/// The work is done in here.  Note that we are a runnable, but do not provide the instantiation
		/// of a new thread.  We only follow the normal conventions for naming things in Java.
		/// </summary>
		public void Run()
		{
			// When there is no TestManager instance or it is not logged in, this returns quietly
			// without a message.
			if ((this.tm == null) || (!this.tm.IsLoggedIn()))		// Must be logged into TM to perform this action.
				return;

			rational_ide ide = rational_ide.GetIDE();
			try
			{
				// ide may be null, so started and completed are both guarded. The finally block
				// sends completed even on the warning return.
				if (ide != null)
					ide.SetOperationStarted();
				this.tm.RegisterDatastore(this.datastore, this.datastoreLogicalName);
			}
			catch (TestManagerException ee)
			{
				// Only TestManagerException is turned into a warning. Other exceptions pass to the
				// caller after the finally block.
				string msgTxt = ee.Message;								// Grab the error message returned.
				UIMessage uiMessage = new UIMessage();
				uiMessage.ShowWarning(msgTxt);
				return;
			}
			finally
			{
				if (ide != null)
					ide.SetOperationCompleted();
			}
		}
	}
}
