namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The state of the check-in under way, shared by the items it runs: 1 while they are checked
	/// in, 2 once a merge has changed an item's checked-out files and the user is to confirm its
	/// check-in.
	/// </summary>
	public class CheckinState
	{
		private static readonly CheckinState instance = new CheckinState();

		private int state;

		private CheckinState()
		{
		}

		public static CheckinState GetInstance()
		{
			return instance;
		}

		public int GetState()
		{
			return state;
		}

		public void SetState(int state)
		{
			this.state = state;
		}
	}
}
