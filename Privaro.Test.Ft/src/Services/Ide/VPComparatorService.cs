using System;
using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Opens the client's comparator on a failed verification point: the actual result that a
	/// run left in its log folder against the VP's baseline in the datastore.
	/// </summary>
	public sealed class VPComparatorService
	{
		private VPComparatorService()
		{
		}

		/// <summary>A failure is shown through the messages; the IDE's operation is always ended.</summary>
		public static void OpenComparator(string datastore, string logFolder, string actualFile, IMessageDialog messages, IRational_ide ide)
		{
			if (ide != null)
				ide.SetOperationStarted();
			try
			{
				FtClientManager.GetClient(datastore, false).OpenComparator(logFolder, actualFile);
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
