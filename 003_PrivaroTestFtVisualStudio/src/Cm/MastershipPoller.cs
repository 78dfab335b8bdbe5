using System.Threading;
using System.Collections;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// A single shared poller that watches pending mastership requests and notifies the selection
	/// manager when they all resolve.
	/// </summary>
	internal class MastershipPoller
	{
		private static MastershipPoller m_mastershipPoller;
		private SelectionItemMgr m_selectionItemMgr;
		private ArrayList m_list = new ArrayList();

		protected MastershipPoller()
		{
		}
		
		public void SetSelectionItemMgr(SelectionItemMgr selectionItemMgr)
		{
			m_selectionItemMgr = selectionItemMgr;
		}
	
		public static MastershipPoller GetInstance()
		{
			if (m_mastershipPoller == null)
			{
				m_mastershipPoller = new MastershipPoller();
			}

			return m_mastershipPoller;
		}

		public void Watch(MastershipItem item)
		{
			if (m_list != null)
			{
				m_list.Add(item);
			}
		}

		/// <summary>
		/// Loops every 250 ms until a full pass finds no pending item. It then notifies the dialog
		/// once and starts a fresh list for the next batch.
		/// </summary>
		protected void ThreadPoll()
		{
			bool bPending = true;

			if (m_list != null)
			{
				while (bPending)
				{
					bPending = false;

					IEnumerator it = m_list.GetEnumerator();

					while (it.MoveNext())
					{
						MastershipItem item = (MastershipItem) it.Current;

						bool bIsPending = item.IsPending();

						if (bIsPending)
						{
							bPending = true;
						}
					}
					
					Thread.Sleep(250);
	
					// See if anything has finished, so we can update the UI
					UpdateDialog(false);
				}
			}
			
			// All pending requests are done.
			UpdateDialog(true);

			m_list = new ArrayList();
		}
        
		public static void WorkerThreadMethod()
		{
			MastershipPoller mastershipPoller = MastershipPoller.GetInstance();
			mastershipPoller.ThreadPoll();
		}
        
		public void Poll()
		{
			ThreadStart threadDelegate = new ThreadStart(WorkerThreadMethod);
			Thread newThread = new Thread(threadDelegate);
			
			newThread.Start();
		}

		/// <summary>
		/// Only completion reaches the manager, so the intermediate false calls have no effect.
		/// m_selectionItemMgr must be set before polling.
		/// </summary>
		public void UpdateDialog(bool bRequestComplete)
		{
			if (bRequestComplete)
			{
				m_selectionItemMgr.MastershipStateChanged(bRequestComplete);
			}
		}
    }
}
