/*
 * Decides whether a file may be checked in. It weighs the file's source-control state, the
 * datastore definition, mastership and, for VB and C# sources, whether the file is at its latest
 * version. GetPermission grades the item as refused, questionable or allowed, and ShouldApply
 * gives the yes-or-no used to select it. GetErrorString names the first problem it finds, in a
 * fixed priority order.
 */
using System;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Script.Impl;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
    /// <summary>
    /// Looks up whether an element may be checked in.
    /// </summary>

    internal class LookupCheckin : LookupCMState {
        protected MastershipItem m_mastershipItem ;
        protected string m_sDatastore ;
        private DatastoreDefinition m_datastoreDef ;

        public LookupCheckin(DiskObj file, string sDatastoreLocation, MastershipItem mastershipItem) : base(file) {
            m_mastershipItem = mastershipItem ;
            m_sDatastore = sDatastoreLocation ;
            // DatastoreDefinition.Get may return null, and each method below checks for that
            // before calling the definition.
            m_datastoreDef = DatastoreDefinition.Get(m_sDatastore);
        }

        public override bool ShouldApply() {
            if (!m_file.Exists() || !m_state.IsInView())
                return false ;
            // Files not yet under CM pass this test; only a controlled file that this view has not
            // checked out is excluded.
            if (m_state.IsUnderCM() && !m_state.IsCheckedOutSelf())
                return false ;
            if (m_state.IsCheckedOutOtherReserved())
                return false ;
            if (!m_mastershipItem.IsMaster())
                return false ;
            // ShouldApply ignores the version and latest-source checks, so an item graded
            // MAYBE_ALLOWED for those reasons is still applied.
            return m_datastoreDef != null ;
        }

        /// <summary>
        /// Source files must be the latest version, helper files in the helper location excepted.
        /// </summary>

        private bool IsLatestSource() {
            // Any file whose type is neither VB_SOURCE nor CS_SOURCE passes without asking source
            // control.
            string sPath = m_file.GetPath();
            int iType = FileManager.GetFileType(FileManager.GetFileSuffix(sPath));
            if (iType != FileManager.VB_SOURCE && iType != FileManager.CS_SOURCE) {
                return true ;
            }
            string sHelperLocation = FileManager.GetFileDataStoreLocation(FileManager.HELPER_LOCATION);
            // A file counts as a helper only when its path contains both the helper location and
            // the helper class name suffix. These are case-sensitive substring tests that may
            // match anywhere in the path.
            bool bIsHelper = sPath.IndexOf(sHelperLocation) != -1
                && sPath.IndexOf(FileManager.GetHelperClassNameSuffix()) != -1 ;
            if (bIsHelper) {
                return true ;
            }
            return ClearCase.GetInstance().IsLatest(sPath);
        }

        public virtual bool IsWrongType() {
            return false ;
        }

        public override CMItemStatus GetPermission() {
            int iType = FileManager.GetFileType(FileManager.GetFileSuffix(m_file.GetPath()));

            // The checks run in order and the first match decides. Missing mastership refuses only
            // a file that this view has checked out.
            if (!m_mastershipItem.IsMaster() && m_state.IsCheckedOutSelf())
                return CMItemStatus.NOT_ALLOWED ;
            if (!m_state.IsInView() || !m_file.Exists())
                return CMItemStatus.NOT_ALLOWED ;
            if (m_state.IsCheckedOutOtherReserved())
                return CMItemStatus.NOT_ALLOWED ;
            if (m_datastoreDef == null)
                return CMItemStatus.NOT_ALLOWED ;
            // For example, with the datastore one major version off, a file that this view has
            // checked out reserved gives ALLOWED, while the same file checked out unreserved gives
            // MAYBE_ALLOWED.
            if (m_datastoreDef.CompareMajorVersion() != 0 || !m_datastoreDef.IsLatestVersion())
                return m_state.IsCheckedOutSelfReserved() ? CMItemStatus.ALLOWED : CMItemStatus.MAYBE_ALLOWED ;
            if (!IsLatestSource())
                return CMItemStatus.MAYBE_ALLOWED ;
            // An empty file of type VP is graded MAYBE_ALLOWED rather than refused.
            if (m_file.Length() == 0L && iType == FileManager.VP)
                return CMItemStatus.MAYBE_ALLOWED ;
            return CMItemStatus.ALLOWED ;
        }

        public override string GetErrorString() {
            string sPath = m_file.GetPath();
            int iType = FileManager.GetFileType(FileManager.GetFileSuffix(sPath));

            if (!m_file.Exists())
                return Message.Fmt("wsw.lookup_checkin.noexist");
            if (m_datastoreDef == null)
                return Message.Fmt("wsw.lookup_checkin.nodatastore");

            // Version problems are reported before all others. The variants that take sPath are
            // used when the source is also not latest, so one message covers both problems.
            bool bBadMajorVersion = m_datastoreDef.CompareMajorVersion() != 0 ;
            if (bBadMajorVersion && !IsLatestSource())
                return Message.Fmt("wsw.lookup_checkin.badmajorversionm", sPath);
            if (bBadMajorVersion)
                return Message.Fmt("wsw.lookup_checkin.badmajorversion");
            if (!m_datastoreDef.IsLatestVersion() && !IsLatestSource())
                return Message.Fmt("wsw.lookup_checkin.bothnotlatest", sPath);
            if (!m_datastoreDef.IsLatestVersion())
                return Message.Fmt("wsw.lookup_checkin.notlatestversion");
            // The message lists the tags of the views holding the reservation, separated by
            // commas.
            if (m_state.IsCheckedOutOtherReserved()) {
                string[] sViews = ClearCase.GetInstance().GetCheckedOutReservedViewTags(sPath);
                return Message.Fmt("wsw.lookup_checkin.checkedoutreserved", BuildListForOutput(sViews));
            }
            if (!m_mastershipItem.IsMaster() && m_state.IsCheckedOutSelf()) {
                if (m_mastershipItem.WasRequestForMastershipMade())
                    return m_mastershipItem.GetMastershipStatusString();
                return Message.Fmt("wsw.lookup_checkin.master");
            }
            if (!m_state.IsInView())
                return Message.Fmt("wsw.lookup_checkin.notinview");
            if (!m_state.IsUnderCM())
                return Message.Fmt("wsw.lookup_checkin.notadd");
            if (m_file.Length() == 0L && iType == FileManager.VP)
                return Message.Fmt("wsw.lookup_checkin.zerolength");
            if (!IsLatestSource())
                return Message.Fmt("wsw.lookup_checkin.notlatest");
            return "" ;
        }
    }
}
