using System;
using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Has the client find a script's test object in the application under test and flash a
	/// border around it.
	/// </summary>
	public class HighlightService
	{
		private readonly IRational_ide ide;
		private readonly IMessageDialog messages;

		public HighlightService(IRational_ide ide, IMessageDialog messages)
		{
			this.ide = ide;
			this.messages = messages;
		}

		/// <summary>A failure, such as an object the script's map does not hold, is shown through the messages.</summary>
		public void Run(string datastore, string script, string testObject)
		{
			if (ide != null)
				ide.SetOperationStarted();
			try
			{
				FtClientManager.GetClient(datastore, false).HighlightTestObject(script, testObject);
			}
			catch (Exception e)
			{
				messages.ShowThrowableAsError(e);
			}
			finally
			{
				if (ide != null)
					ide.SetOperationCompleted();
			}
		}
	}
}
