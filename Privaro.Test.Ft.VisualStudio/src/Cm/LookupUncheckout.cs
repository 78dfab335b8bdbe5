/*
 * Decides whether undo-checkout applies to a file, whether it is allowed, and why not. It covers
 * files checked out by this view. It also covers a verification point file not yet under CM whose
 * script definition is checked out by this view. Shared-map statistics in m_stats can lower the
 * permission; in the shown code only LookupFileUncheckout sets them.
 */
using System;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupUncheckout : LookupCMState
	{
		protected SharedMapStats m_stats;

		public LookupUncheckout(DiskObj file, string sDatastore) : base(file)
		{
		}

		/// <summary>
		/// Hook that lets subclasses exclude a file; here every file qualifies.
		/// </summary>
		public virtual bool ShouldFileBeUncheckedOut()
		{
			return true;
		}

		public override bool ShouldApply()
		{
			if (m_state.IsInView())
			{
				if (!ShouldFileBeUncheckedOut())
				{
					return false;
				}

				if (m_state.IsCheckedOutSelf())
				{
					return true;
				}

				if (!m_state.IsUnderCM() && IsVPInScriptThatIsCheckedOut())
				{
					return true;
				}
			}

			return false;
		}

		public override CMItemStatus GetPermission()
		{
			CMItemStatus eStatus = CMItemStatus.ALLOWED;

			if (!m_state.IsInView())
			{
				eStatus = CMItemStatus.NOT_ALLOWED;
			}
			else if (!m_file.Exists() || !m_state.IsCheckedOutSelf() && !IsSharedMap())
			{
				eStatus = CMItemStatus.MAYBE_ALLOWED;
			}

			// This runs after the branches above, so a map shared by other scripts ends as
			// MAYBE_ALLOWED even when the view check gave NOT_ALLOWED.
			if (SharedMapStats.IsSharedMap(m_file) && m_stats != null && m_stats.GetSharedScriptCount() > 0)
			{
				eStatus = CMItemStatus.MAYBE_ALLOWED;
			}

			return eStatus;
		}

		/// <summary>
		/// Strips the last three extensions from the path and appends the script-definition suffix
		/// to find the owning script's definition. A path with fewer than three dots gives false.
		/// For example, d\s.a.b.c becomes d\s before the suffix is added.
		/// </summary>
		private bool IsVPInScriptThatIsCheckedOut()
		{
			string sScriptPath = m_file.GetPath();
			string sExt = FileManager.GetFileSuffix(m_file.GetPath());
			int type = FileManager.GetFileType(sExt);

			if (type == FileManager.VP)
			{
				int npos = 0;

				for (int i = 0; i < 3; i++)
				{
					npos = sScriptPath.LastIndexOf(".");

					if (npos == -1)
					{
						return false;
					}

					sScriptPath = sScriptPath.Substring(0, npos);
				}

				sExt = FileManager.GetFileSuffix(FileManager.SCRIPT_DEFINITION);
				string sScriptDefPath = sScriptPath + "." + sExt;
				ClearCaseState scriptState = ClearCase.GetInstance().GetState(sScriptDefPath);

				if (scriptState.IsCheckedOutSelf())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the first failing reason in this order, or an empty string when none fails.
		/// </summary>
		public override string GetErrorString()
		{
			string s = "";

			if (!m_state.IsInView())
			{
				s = Message.Fmt("wsw.lookup_uncheckout.notinview");
			}
			else if (m_state.IsHijacked())
			{
				s = Message.Fmt("wsw.lookup_uncheckout.hijack");
			}
			else if (!m_state.IsUnderCM())
			{
				if (IsVPInScriptThatIsCheckedOut())
				{
					s = Message.Fmt("wsw.lookup_uncheckout.notaddedvp");
				}
				else
				{
					s = Message.Fmt("wsw.lookup_uncheckout.notadded");	
				}
			}
			else if (!m_state.IsCheckedOutSelf())
			{
				s = Message.Fmt("wsw.lookup_uncheckout.notcheckedout");
			}
			else if (!m_file.Exists())
			{
				s = Message.Fmt("wsw.lookup_uncheckout.noexist");
			}

			return s;
		}
	}
}
