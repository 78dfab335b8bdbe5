/*
 * Decides whether a file may be checked out reserved. The file must exist, be in the view, be
 * mastered here and not be reserved by another view. Its datastore must be known, under CM, at its
 * latest version and at the same major version. ShouldApply also requires that the file is under
 * CM and not already checked out by this view; GetPermission grades those cases MAYBE_ALLOWED
 * instead of refusing them.
 */
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Script.Impl;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    /// <summary>
    /// Looks up whether an element may be checked out reserved.
    /// </summary>

    internal class LookupCheckoutReserved : LookupCMState {
        private string m_sDatastore ;
        private DatastoreDefinition m_datastoreDef ;
        protected MastershipItem m_mastershipItem = null ;

        public LookupCheckoutReserved(DiskObj file, string sDatastoreLocation, MastershipItem mastershipItem) : base(file) {
            m_mastershipItem = mastershipItem ;
            m_sDatastore = sDatastoreLocation ;
            m_datastoreDef = DatastoreDefinition.Get(m_sDatastore);
        }

        /// <summary>
        /// True if the datastore is known, under source control and of the current version.
        /// </summary>

        private bool IsDatastoreUsable() {
            // Evaluates left to right and stops at the first failure, so a null definition never
            // reaches the later calls.
            return m_datastoreDef != null
                && m_datastoreDef.IsUnderCM()
                && m_datastoreDef.IsLatestVersion()
                && m_datastoreDef.CompareMajorVersion() == 0 ;
        }

        public override bool ShouldApply() {
            if (!m_mastershipItem.IsMaster() || !m_file.Exists() || !m_state.IsInView())
                return false ;
            // A hijacked file is not excluded here, so it can be applied while GetPermission shows
            // it as MAYBE_ALLOWED.
            if (m_state.IsCheckedOutOtherReserved() || m_state.IsCheckedOutSelf() || !m_state.IsUnderCM())
                return false ;
            return IsDatastoreUsable();
        }

        /// <summary>
        /// Not under CM, hijacked or already checked out by this view gives MAYBE_ALLOWED rather
        /// than a refusal.
        /// </summary>
        public override CMItemStatus GetPermission() {
            if (!m_file.Exists() || !m_state.IsInView() || m_state.IsCheckedOutOtherReserved() || !m_mastershipItem.IsMaster())
                return CMItemStatus.NOT_ALLOWED ;
            if (!IsDatastoreUsable())
                return CMItemStatus.NOT_ALLOWED ;
            // For example, a file this view already has checked out gets MAYBE_ALLOWED here but
            // false from ShouldApply, so it is shown but not selected.
            if (!m_state.IsUnderCM() || m_state.IsHijacked() || m_state.IsCheckedOutSelf())
                return CMItemStatus.MAYBE_ALLOWED ;
            return CMItemStatus.ALLOWED ;
        }

        public override string GetErrorString() {
            // Mastership is reported first here, while GetPermission tests existence and view
            // before mastership.
            if (!m_mastershipItem.IsMaster()) {
                if (m_mastershipItem.WasRequestForMastershipMade())
                    return m_mastershipItem.GetMastershipStatusString();
                return Message.Fmt("wsw.lookup_cou_master");
            }
            if (!m_file.Exists())
                return Message.Fmt("wsw.lookup_cor.noexist");
            if (!m_state.IsInView())
                return Message.Fmt("wsw.lookup_cor.notinview");
            if (m_datastoreDef == null)
                return Message.Fmt("wsw.lookup_cou.nodatastore");
            if (!m_datastoreDef.IsUnderCM())
                return Message.Fmt("wsw.lookup_cou.datastorenocm");
            if (m_datastoreDef.CompareMajorVersion() != 0)
                return Message.Fmt("wsw.lookup_cou.badmajorversion");
            if (!m_datastoreDef.IsLatestVersion())
                return Message.Fmt("wsw.lookup_cou.notlatestversion");
            if (m_state.IsCheckedOutOtherReserved()) {
                string[] sViews = ClearCase.GetInstance().GetCheckedOutReservedViewTags(m_file.GetPath());
                return Message.Fmt("wsw.lookup_cor.checkedoutr", BuildListForOutput(sViews));
            }
            // A differing minor version produces a message but affects neither GetPermission nor
            // ShouldApply.
            if (m_datastoreDef.CompareMinorVersion() != 0)
                return Message.Fmt("wsw.lookup_cou.badminorversion");
            // The three MAYBE_ALLOWED causes are reported in this order: hijacked, not under CM,
            // then already checked out by this view.
            if (m_state.IsHijacked())
                return Message.Fmt("wsw.lookup_cor.hijack");
            if (!m_state.IsUnderCM())
                return Message.Fmt("wsw.lookup_cor.notadded");
            if (m_state.IsCheckedOutSelf())
                return Message.Fmt("wsw.lookup_cor.checkedouts");
            return "" ;
        }
    }
}
