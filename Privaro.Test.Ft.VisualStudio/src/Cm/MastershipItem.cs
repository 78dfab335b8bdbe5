/*
 * Tracks whether this site masters a file's ClearCase branch and how a request to obtain
 * mastership is progressing. The state starts as GRANTED or ELSEWHERE. RequestMastership moves
 * ELSEWHERE or DENIED to PENDING and hands the item to MastershipPoller, whose worker calls
 * IsPending until ClearCase reports the branch mastered. UpdateMastershipStatus only ever raises
 * the state to GRANTED and never lowers it.
 */
using System;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	public class MastershipItem
	{
		/// <summary>
		/// The four states; m_nMastershipState holds one of them.
		/// </summary>
		private const int MASTERSHIP_ELSEWHERE = 0;
		private const int MASTERSHIP_PENDING = 1;
		private const int MASTERSHIP_DENIED = 2;
        private const int MASTERSHIP_GRANTED = 3;
		
		private static FtDebug m_debug = new FtDebug("cm");

		private DiskObj m_file;
		private int m_nMastershipState;
		private string m_sMastershipError;

		public MastershipItem(DiskObj file)
		{
			m_file = file;
			UpdateMastershipStatus(true);
			
			// Any state other than GRANTED after the cached query starts as ELSEWHERE.
			if (m_nMastershipState != MASTERSHIP_GRANTED)
			{
				m_nMastershipState = MASTERSHIP_ELSEWHERE;
			}
		}

	    public virtual void RequestMastership(SelectionItemMgr selectionItemMgr)
		{
			try
			{
			    // Skips GRANTED and PENDING, so a repeat call cannot send a second request; a
			    // DENIED item may request again.
			    if (m_nMastershipState != MASTERSHIP_GRANTED && m_nMastershipState != MASTERSHIP_PENDING)
			    {
   				    MastershipPoller poller = MastershipPoller.GetInstance();
					poller.SetSelectionItemMgr(selectionItemMgr);

			        ClearCase.GetInstance().RequestMastership(m_file.GetPath());
			        m_nMastershipState = MASTERSHIP_PENDING;
			        poller.Watch(this);
			    }
			}
			catch (Exception e)
			{
				// Any exception from the poller or from ClearCase marks the request denied and
				// keeps its message for GetMastershipStatusString.
				m_nMastershipState = MASTERSHIP_DENIED;
				m_sMastershipError = e.Message;
			}
		}
      
		public virtual bool WasRequestForMastershipMade()
		{
			if (m_nMastershipState == MASTERSHIP_DENIED || m_nMastershipState == MASTERSHIP_PENDING)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns null in the GRANTED and ELSEWHERE states.
		/// </summary>
		public virtual string GetMastershipStatusString()
		{
			string s = null;

			if (m_nMastershipState == MASTERSHIP_DENIED)
			{
				s = m_sMastershipError;
			}
			else if (m_nMastershipState == MASTERSHIP_PENDING)
			{
				s = Message.Fmt("wswplugin.cm.masteritem.pending");
			}

			return s;
		}
	    
		public virtual void UpdateMastershipStatus(bool bUseCache)
		{
			ClearCase ccase = ClearCase.GetInstance();

			bool bMaster = ccase.IsMasterOfBranch(m_file.GetPath(), bUseCache);

			if (bMaster)
			{
				ccase.MastershipStatusChanged(m_file.GetPath(), bMaster);
				
				m_nMastershipState = MASTERSHIP_GRANTED;
			}
		}

		/// <summary>
		/// The poller's worker thread calls this while UI code may call IsMaster, so both lock this
		/// item. Querying without the cache is what lets a granted request leave PENDING.
		/// </summary>
		public virtual bool IsPending()
		{
			lock (this)
			{
				// Reset the cache so we force clearcase to check the latest mastership
				// status.
				UpdateMastershipStatus(false);

				if (m_nMastershipState == MASTERSHIP_PENDING)
				{
				    return true;
				}
				else
				{
					return false;
				}
			}
		}

		public virtual bool IsMaster()
		{
			lock (this)
			{
				if (m_nMastershipState == MASTERSHIP_GRANTED)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}

		/// <summary>
		/// True when a request is neither granted nor already pending.
		/// </summary>
		public virtual bool ShouldDisplayRequestMastership()
		{
			if (m_nMastershipState == MASTERSHIP_ELSEWHERE || m_nMastershipState == MASTERSHIP_DENIED)
			{
				return true;
			}

			return false;
		}
	}
}
