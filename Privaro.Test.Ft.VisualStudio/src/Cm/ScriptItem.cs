/*
 * Represents a script as one CM selection item whose details are the script's individual files.
 * The constructor asks a CMScriptTransaction for the files, filters them for the operation and
 * builds a ScriptItemDetail for each. Run performs the operation through a new transaction on the
 * filtered list. A check-in first saves the script and its displays and, for a shared map, merges
 * and checks in the map. When the map or the datapool is shared, Run then refreshes source-control
 * status on a separate thread.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Application;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class ScriptItem : BaseItem, ISelectionItem
	{
		private ScriptDefinition m_scriptdef = null;
        
		public ScriptItem(ScriptDefinition scriptDef, CMOperation eOperation, bool bConvertHijackToCheckout) : base(scriptDef.GetDatastore(), eOperation, bConvertHijackToCheckout)
		{
			m_scriptdef = scriptDef;
			m_eType = CMItemType.SCRIPT;
	
			if (m_scriptdef == null)
			{
				return;
			}
			
			CMScriptTransaction cmt = new CMScriptTransaction(m_scriptdef);
			FileLinkedList list = cmt.List();

			if (eOperation == CMOperation.ADDTOCM_OPERATION)
			{
				// Zero-size files are not added to CM.
				list.FilterZeroSize();
			}

		    if (eOperation == CMOperation.CHECKOUT_OPERATION)
			{
			    list.Filter(4);
			}

		    // Create a detail node for each file, and add it's details to our item which
		    // is a container for it.

		    foreach (DiskObj file in list)
		    {
				ItemDetail detail = new ScriptItemDetail(eOperation, m_sDatastoreLocation, file, scriptDef != null ? scriptDef.GetScriptName() : null);
				detail.Init();
				m_detailList.Add(detail);
		    }
		}

		/// <summary>
		/// Returns the full script path; PartitionMgr groups items by its directory.
		/// </summary>
		public override string MakeKey()
		{
			return m_scriptdef.GetScriptFile().FullName;
		}

		public override bool GetDoesHaveDetails()
		{
			return true;
		}
		
		public override string GetElementName()
		{
			return m_scriptdef.GetScriptName();
		}
		
		/// <summary>
		/// Saves the script, then the shared map, then the datapool when one is named, then each
		/// verification point. The one-element array is reused for each SaveDisplays call.
		/// </summary>
		public override void Save()
		{
			string sScriptPath = m_scriptdef.GetScriptFile().FullName;

			SaveInternal(sScriptPath);
			
			// We also need to save the shared map
			string sMap = m_scriptdef.GetDatastore() + System.IO.Path.DirectorySeparatorChar + m_scriptdef.GetMapName();
			string[] sDisplayNames = {sMap};

            FtClientManager.GetClient(m_sDatastoreLocation, false).SaveDisplays(sDisplayNames);
			
			// And shared datapool if there's one...
			string sDataPool = m_scriptdef.GetDatapoolName();
			if (sDataPool != null)
			{
				sDataPool = m_scriptdef.GetDatastore() + System.IO.Path.DirectorySeparatorChar + sDataPool;
				sDisplayNames[0] = sDataPool;
				
                FtClientManager.GetClient(m_sDatastoreLocation, false).SaveDisplays(sDisplayNames);
			}

		    System.Collections.IEnumerator vpNames = m_scriptdef.GetVpNames();
		    while (vpNames.MoveNext())
		    {
		        string fullVpPath = m_scriptdef.GetVpFileName((string) vpNames.Current);
				sDisplayNames[0] = fullVpPath;

                FtClientManager.GetClient(m_sDatastoreLocation, false).SaveDisplays(sDisplayNames);
		    }
		}

		public override bool UsesSharedMap()
		{
			return !m_scriptdef.IsPrivateMap();
		}

		public override void Run()
		{
			UIFeedback feedback = new UIFeedback();

			ShowCancelIfAppropriate(feedback, m_eOperation);
			
			feedback.SetItemCount(GetFilteredFileList().Count, 3);

			try
			{
				CMScriptTransaction cmt = new CMScriptTransaction(m_scriptdef, feedback);
				cmt.SetFilteredList(GetFilteredFileList());

			    if (m_eOperation == CMOperation.CHECKIN_OPERATION)
				{
					// Save runs before any check-in step, so the transaction works on the saved
					// files.
					Save();

					// A private map has no shared map to merge or check in.
					if (!m_scriptdef.IsPrivateMap())
					{
						cmt.MergeSharedMap();
						cmt.CheckinSharedMap(m_attrib.m_sComment, m_attrib.m_bKeepCheckedOut);
				    }

					Checkin(cmt);
				}
				else
				{
					RunInternal(cmt);
				}
				
				// Only a shared map or a shared datapool starts the refresh thread; a script with
				// both private skips it.
				if (!m_scriptdef.IsPrivateMap() || !m_scriptdef.IsPrivateDatapool())
				{
					System.Threading.ThreadStart threadDelegate = new System.Threading.ThreadStart(AutomationThreadMethod);
					System.Threading.Thread newThread = new System.Threading.Thread(threadDelegate);
			
					newThread.Start();
				}				
			}
			catch (ClearCaseException e)
			{
				// ClearCase failures reach the caller as RationalTestException with the same
				// message, and feedback.Done still runs.
				throw new RationalTestException(e.Message);
			}
			finally
			{
				feedback.Done();
			}
		}
		
		public static void AutomationThreadMethod()
		{
			// Need to wait a small amount of time before starting automation processing.
			// Delay long enough for VS to finish doing its update.
			System.Threading.Thread.Sleep(100);

			Automation automation = new Automation();
			automation.SourceCodeControlRefreshStatus();
		}
		
		/// <summary>
		/// For check-in, only the shared-map merge-and-check-in phase counts: 3 steps when the map
		/// stays checked out and 2 otherwise. Other check-in phases count 0, and other operations
		/// use the base count.
		/// </summary>
		public override int GetFeedbackItemCount()
		{
			int nCount = 0;

			if (m_eOperation == CMOperation.CHECKIN_OPERATION)
			{
				if (m_ePhase == CMPhase.MERGE_AND_CHECKIN_SHARED_MAP_PHASE)
				{
					if (m_attrib.m_bKeepCheckedOut)
					{
						nCount = 3;
					}
					else
					{
						nCount = 2;
					}
				}
			}
			else
			{
				nCount = base.GetFeedbackItemCount();
			}

			return nCount;
		}
	}
}
