using System;
using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Records into a script: the IDE's window steps aside as its record setting says, the
	/// client's recorder records at the start line, and the window comes back afterwards.
	/// </summary>
	public class RecordIntoService
	{
		private readonly IIDEModes modes;
		private readonly IMessageDialog messages;

		public RecordIntoService(IIDEModes modes, IMessageDialog messages, IRational_ide ide)
		{
			this.modes = modes;
			this.messages = messages;
		}

		/// <summary>A failed recording is shown through the messages.</summary>
		public void Run(string datastore, string script, int startLine)
		{
			if (modes != null)
				modes.SetToRecord();
			try
			{
				FtClientManager.GetClient(datastore, false).RecordInto(script, startLine);
			}
			catch (Exception e)
			{
				messages.ShowThrowableAsError(e);
			}
			finally
			{
				if (modes != null)
					modes.SetToAfterRecord();
			}
		}
	}
}
