/*
 * Judges whether a file may be added to source control. The constructor records the state of the
 * containing directory and whether that directory is at its latest version. ShouldApply,
 * GetPermission and GetErrorString combine this with the file's own state and with the mastership
 * item, which Init built on the nearest controlled directory. A stale directory only lowers the
 * permission to MAYBE_ALLOWED, while a missing file, a file outside the view or missing mastership
 * refuses the add.
 */
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    /// <summary>
    /// Looks up whether an element may be added to source control.
    /// </summary>

    internal class LookupAddToCM : LookupCMState {
        protected MastershipItem m_mastershipItem ;
        protected ClearCaseState m_dirState ;
        protected bool m_bIsLatestDirectory = false ;

        public LookupAddToCM(DiskObj file, MastershipItem mastershipItem) : base(file) {
            m_mastershipItem = mastershipItem ;
            m_dirState = ClearCase.GetInstance().GetState(m_file.GetDirectory());
            m_bIsLatestDirectory = IsLatestDirectory();
        }

        public override bool ShouldApply() {
            // Unlike GetPermission, this also requires that the file is not yet under CM. It
            // ignores whether the directory is latest, so a MAYBE_ALLOWED item in a stale
            // directory is still applied.
            return m_file.Exists() && !m_state.IsUnderCM() && m_state.IsInView() && m_mastershipItem.IsMaster() ;
        }

        /// <summary>
        /// The containing directory must be the latest version if it is under source control.
        /// </summary>

        private bool IsLatestDirectory() {
            // An uncontrolled directory has no versions to compare, so it counts as latest.
            if (!m_dirState.IsUnderCM()) {
                return true ;
            }
            string sDir = m_file.GetDirectory();
            return ClearCase.GetInstance().IsLatest(sDir);
        }

        /// <summary>
        /// A directory that is not the latest version turns ALLOWED into MAYBE_ALLOWED; a refusal
        /// stays NOT_ALLOWED.
        /// </summary>
        public override CMItemStatus GetPermission() {
            CMItemStatus ePermission = CMItemStatus.ALLOWED ;
            if (!m_file.Exists() || !m_state.IsInView() || !m_mastershipItem.IsMaster()) {
                ePermission = CMItemStatus.NOT_ALLOWED ;
            }
            else if (!m_bIsLatestDirectory) {
                ePermission = CMItemStatus.MAYBE_ALLOWED ;
            }
            return ePermission ;
        }

        public override string GetErrorString() {
            // The checks follow the same priority as GetPermission: existence, view, mastership,
            // then the directory version.
            string sError = "" ;
            if (!m_file.Exists()) {
                sError = Message.Fmt("wsw.lookup_addnoexist");
            } else if (!m_state.IsInView()) {
                sError = Message.Fmt("wsw.lookup_addtocm_not_in_view");
            } else if (!m_mastershipItem.IsMaster()) {
                // Once mastership has been requested, the request's status text replaces the
                // generic mastership message.
                sError = m_mastershipItem.WasRequestForMastershipMade()
                    ? m_mastershipItem.GetMastershipStatusString()
                    : Message.Fmt("wsw.lookup_addtocm.master");
            } else if (!m_bIsLatestDirectory) {
                sError = Message.Fmt("wsw.lookup_addtocm.latest_version");
            }
            return sError ;
        }
    }
}
