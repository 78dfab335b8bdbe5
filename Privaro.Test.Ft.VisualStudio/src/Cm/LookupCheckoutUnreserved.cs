/*
 * Decides whether an unreserved checkout applies to a file, how far it is permitted, and which
 * message explains a refusal. All three answers combine the file's ClearCase state from the base
 * class, the definition of the datastore at the given location, and the branch mastership held by
 * the MastershipItem.
 */
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupCheckoutUnreserved : LookupCMState
	{
		private string m_sDatastore;
		private DatastoreDefinition m_datastoreDef;
		internal MastershipItem m_mastershipItem = null;
		internal string m_sRequestMastershipError = "";

		internal LookupCheckoutUnreserved(DiskObj file, string sDatastoreLocation, MastershipItem mastershipItem) : base(file)
		{
			m_mastershipItem = mastershipItem;
			m_sDatastore = sDatastoreLocation;
			// Stays null when no definition is found for the location; every datastore check tests
			// for that first.
			m_datastoreDef = DatastoreDefinition.Get(m_sDatastore);
		}

		/// <summary>
		/// Applies only to an existing, in-view file in a datastore that is under CM, at the latest
		/// version and with a matching major version. The file itself must also be under CM and not
		/// already checked out by this view.
		/// </summary>
		public override bool ShouldApply()
		{
			if (m_file.Exists() && m_state.IsInView() && m_datastoreDef != null && m_datastoreDef.IsUnderCM() && m_datastoreDef.IsLatestVersion() && m_datastoreDef.CompareMajorVersion() == 0)
			{
				if (m_state.IsCheckedOutSelf() || !m_state.IsUnderCM())
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Checks run from hardest to softest. View or datastore problems give NOT_ALLOWED, while a
		/// missing or unadded file, lost mastership, a reserved checkout elsewhere or a hijack give
		/// MAYBE_ALLOWED. m_mastershipItem is read without a null test here and in GetErrorString,
		/// so it must be set.
		/// </summary>
		public override CMItemStatus GetPermission()
		{
			CMItemStatus eStatus;

			if (!m_state.IsInView())
			{
				eStatus = CMItemStatus.NOT_ALLOWED;
			}
			else if (m_datastoreDef == null || !m_datastoreDef.IsUnderCM() || !m_datastoreDef.IsLatestVersion() || m_datastoreDef.CompareMajorVersion() != 0)
			{
				eStatus = CMItemStatus.NOT_ALLOWED;
			}
			else if (!m_file.Exists() || !m_state.IsUnderCM() || !m_mastershipItem.IsMaster())
			{
				eStatus = CMItemStatus.MAYBE_ALLOWED;
			}
			else if (m_state.IsCheckedOutOtherReserved() || m_state.IsHijacked())
			{
				eStatus = CMItemStatus.MAYBE_ALLOWED;
			}
			else
			{
				eStatus = CMItemStatus.ALLOWED;
			}

			return eStatus;
		}

		/// <summary>
		/// Returns the message for the first failing check in this order, starting with mastership,
		/// or an empty string when none fails. The minor-version check appears only here, not in
		/// GetPermission.
		/// </summary>
		public override string GetErrorString()
		{
			string s = "";

			if (!m_mastershipItem.IsMaster())
			{
				if (m_mastershipItem.WasRequestForMastershipMade())
				{
					s = m_mastershipItem.GetMastershipStatusString();
				}
				else
				{
					s = Message.Fmt("wsw.lookup_cou_master");
				}
			}
			else if (!m_file.Exists())
			{
				s = Message.Fmt("wsw.lookup_cou.noexist");
			}
			else if (!m_state.IsInView())
			{
				s = Message.Fmt("wsw.lookup_cou.notinview");
			}
			else if (m_datastoreDef == null)
			{
				s = Message.Fmt("wsw.lookup_cou.nodatastore");
			}
			else if (!m_datastoreDef.IsUnderCM())
			{
				s = Message.Fmt("wsw.lookup_cou.datastorenocm");
			}
			else if (m_datastoreDef.CompareMajorVersion() != 0)
			{
				s = Message.Fmt("wsw.lookup_cou.badmajorversion");
			}
			else if (!m_datastoreDef.IsLatestVersion())
			{
				s = Message.Fmt("wsw.lookup_cou.notlatestversion");
			}
			else if (m_datastoreDef.CompareMinorVersion() != 0)
			{
				s = Message.Fmt("wsw.lookup_cou.badminorversion");
			}
			else if (m_state.IsHijacked())
			{
				s = Message.Fmt("wsw.lookup_cou.hijack");
			}
			else if (!m_state.IsUnderCM())
			{
				s = Message.Fmt("wsw.lookup_cou.notadded");
			}
			else if (m_state.IsCheckedOutOtherReserved())
			{
				// Lists the views that hold the reserved checkout so the message can name them.
				string [] sViewTags = ClearCase.GetInstance().GetCheckedOutReservedViewTags(m_file.GetPath());
				string sViewList = BuildListForOutput(sViewTags);
				s = Message.Fmt("wsw.lookup_cou.checkedoutr", sViewList);
			}

			return s;
		}
	}
}
