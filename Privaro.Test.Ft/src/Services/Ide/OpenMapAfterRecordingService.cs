using System;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// After a recording, opens the script's map in the client's map editor, so that the user
	/// can look over the test objects the recording added.
	/// </summary>
	public class OpenMapAfterRecordingService
	{
		private readonly IMessageDialog messages;

		public OpenMapAfterRecordingService(IMessageDialog messages)
		{
			this.messages = messages;
		}

		/// <summary>A failure is shown through the messages.</summary>
		public void run(string datastore, string script, ScriptDefinition definition, long mapFileSize)
		{
			try
			{
				FtClientManager.GetClient(datastore, false).EditFile(FileManager.ToPath(datastore, definition.GetMapName()), null, script);
			}
			catch (Exception e)
			{
				messages.ShowThrowableAsError(e);
			}
		}
	}
}
