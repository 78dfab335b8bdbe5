using System;
using System.Collections;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// While enabled, the transactions ask ClearCase for each path's state once and keep it until
	/// they change the path; disabling forgets every state.
	/// </summary>
	public class StateCache
	{
		private static readonly StateCache instance = new StateCache();

		private readonly Hashtable states = new Hashtable(StringComparer.OrdinalIgnoreCase);
		private bool enabled;

		private StateCache()
		{
		}

		public static StateCache GetInstance()
		{
			return instance;
		}

		public void Enable()
		{
			lock (states)
			{
				enabled = true;
			}
		}

		public void Disable()
		{
			lock (states)
			{
				enabled = false;
				states.Clear();
			}
		}

		internal ClearCaseState GetState(string path)
		{
			lock (states)
			{
				if (!enabled || path == null)
					return ClearCase.GetInstance().GetState(path);
				ClearCaseState state = (ClearCaseState) states[path];
				if (state == null)
				{
					state = ClearCase.GetInstance().GetState(path);
					states[path] = state;
				}
				return state;
			}
		}

		/// <summary>Forgets the state of the path and of everything below it.</summary>
		internal void Forget(string path)
		{
			lock (states)
			{
				foreach (string known in new ArrayList(states.Keys))
				{
					if (known.StartsWith(path, StringComparison.OrdinalIgnoreCase))
						states.Remove(known);
				}
			}
		}
	}
}
