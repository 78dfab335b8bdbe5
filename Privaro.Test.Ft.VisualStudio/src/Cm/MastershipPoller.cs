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
			lock (this)
			{
				if (m_list != null)
				{
					m_list.Add(item);
				}
			}
		}

		/// <summary>
		/// Takes the items watched so far, leaving a fresh list for the next batch, which the next
		/// Poll watches. Loops every 250 ms until a full pass finds none of its items pending. It
		/// then notifies the dialog once.
		/// </summary>
		protected void ThreadPoll()
		{
			bool bPending = true;
			ArrayList list;

			lock (this)
			{
				list = m_list;
				m_list = new ArrayList();
			}

			if (list != null)
			{
				while (bPending)
				{
					bPending = false;

					IEnumerator it = list.GetEnumerator();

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
