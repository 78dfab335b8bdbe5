namespace Privaro.Test.Ft.Services
{
	/// <summary>
	/// Progress of a long operation, shown to the user or not, and the user's cancel.
	/// </summary>
	public interface IActionMonitor
	{
		/// <summary>Starts the task; a total of -1 means its length is unknown.</summary>
		void BeginTask(string name, int totalWork);

		void SubTask(string name, int work);

		/// <summary>Sets the progress to the work done so far (a running total).</summary>
		void Worked(int work);

		/// <summary>The number of items to come, each worth the given weight of work.</summary>
		void SetItemCount(int count, int weight);

		void Verbose(string message);

		/// <summary>Throws Cm.RationalCMInterruptedException once the user has cancelled.</summary>
		void CheckCancel();

		/// <summary>Ends the task; calling it again does nothing.</summary>
		void Done();
	}

	/// <summary>
	/// A monitor that shows nothing and is never cancelled.
	/// </summary>
	public class NullActionMonitor : IActionMonitor
	{
		public void BeginTask(string name, int totalWork)
		{
		}

		public void SubTask(string name, int work)
		{
		}

		public void Worked(int work)
		{
		}

		public void SetItemCount(int count, int weight)
		{
		}

		public void Verbose(string message)
		{
		}

		public void CheckCancel()
		{
		}

		public void Done()
		{
		}
	}
}
