/*
 * Refreshes the datastores behind the projects of the open Visual Studio solution: either every
 * project, or only the first one whose path starts with a given prefix. Run walks the solution's
 * projects under a progress task and hands each one to InvokeOperation. InvokeOperation removes
 * projects whose file is gone, warns when two projects share a script-source UID, refreshes the
 * TestManager registration when that option bit is set, and then fetches the datastore definition
 * again. The UID table is cleared at the start of each Run, so duplicates are reported only within
 * one pass.
 */
using EnvDTE;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System;
using System.Collections;
using System.IO;

namespace Privaro.Test.Ft.VisualStudio.Project {

    public class RefreshDatastoreAction {

        /// <summary>
        /// Check box value for refreshing nature
        /// </summary>
        public const int O_UPDATE_NATURE = 1;
        /// <summary>
        /// Check box value for refreshing TM association
        /// </summary>
        public const int O_UPDATE_TM_ASSOC = 1 << 1;

        /// <summary>
        /// Bit values kept in optionValue; the O_ constants carry the same values and are the
        /// option keys taken by SetRefreshOption.
        /// </summary>
        public const int V_UPDATE_NATURE = 1;
        public const int V_UPDATE_TM_ASSOC = 1 << 1;


        private DTE dte;
        private string projectToRefresh;
        /// <summary>
        /// Defaults to the TM-association bit; a constructor argument of 0 keeps this default
        /// instead of clearing every bit.
        /// </summary>
        private int optionValue = V_UPDATE_TM_ASSOC;
        // Keep track of all of the server side identifiers
        private Hashtable ssUIDs = new Hashtable();

        public RefreshDatastoreAction(EnvDTE.DTE dte, string project, int optionValue) {
            this.dte = dte;
            // Lowercased so that Run can compare it with lowercased project paths regardless of
            // case.
            this.projectToRefresh = project.ToLower();
            if (optionValue != 0) {
                this.optionValue = optionValue;
            }
        }

        /// <summary>
        /// Virtual so a subclass can replace the per-project work; a null project is ignored.
        /// </summary>
        virtual internal void InvokeOperation(EnvDTE.Project project, UIMessage uiMessage, IActionMonitor uiFeedback) {
            if (project == null) {
                return;
            }
            String path = project.FullName;
            FileInfo fileInfo = new FileInfo(path);
            bool pathExists = (fileInfo.Exists);
            if (!pathExists) {
                /**
                * The project file no longer exists, so instead of trying to
                * open a datastore in a directory that is actually a vcproj
                * file, just detach the project from the solution
                */
                this.DisconnectFromMissingProject(project, uiMessage);
                return;
            }
            // The datastore is the folder holding the project file, e.g. C:\work\Tests for
            // C:\work\Tests\Tests.vbproj.
            String projectHome = fileInfo.DirectoryName;
            String projectName = project.Name;
            DatastoreDefinition datastoreDefinition = DatastoreDefinition.Get(projectHome);

            // Only a non-null UID is tracked: the first project with a UID is remembered, and each
            // later project with the same UID triggers a warning naming both, yet is still
            // refreshed.
            string ssUID = datastoreDefinition.GetScriptSourceUID();
            if (ssUID != null) {
                if (ssUIDs.ContainsKey(ssUID)) {
                    //Duplicate server side identifers, give warning
                    string dupDS = (string)ssUIDs[ssUID];
                    uiMessage.ShowWarning(Message.Fmt("vs.refreshdatastoresaction.dup.ds.connections", dupDS, projectName));
                } else {
                    ssUIDs.Add(ssUID, projectName);
                }
            }
            RefreshDatastoreService refreshDatastore = new RefreshDatastoreService(projectHome, projectName, uiMessage, uiFeedback);
            // The TestManager registration is refreshed only when the V_UPDATE_TM_ASSOC bit is
            // set.
            if ((optionValue & V_UPDATE_TM_ASSOC) != 0) {
                refreshDatastore.RefreshTMRegistration();
            }
            DatastoreDefinition.Get(projectHome, true, true);
        }

        public virtual void Run() {
            UIFeedback progressMonitor = new UIFeedback();
            UIMessage uiMessage = new UIMessage();
            EnvDTE.Projects projects = dte.Solution.Projects;
            // Each project is given 1000 units of work, so a solution of three projects gives a
            // total of 3000.
            progressMonitor.BeginTask(Message.Fmt("vs.refreshdatastoresaction.desc"), projects.Count * 1000);

            try {
                ssUIDs.Clear();
                // EnvDTE collections are 1-based, hence the loop from 1 to Count inclusive.
                for (int i = 1; i <= projects.Count; i++) {
                    try {
                        EnvDTE.Project vsProject = projects.Item(i);
                        String path = vsProject.FullName;
                        // With a prefix, only the first project whose lowercased path starts with
                        // it is refreshed, and then the loop stops; prefix c:\work\tests also
                        // matches c:\work\tests2\x.vbproj.
                        if (projectToRefresh != null && !projectToRefresh.Equals("")) {
                            if (path.ToLower().StartsWith(projectToRefresh)) {
                                InvokeOperation(vsProject, uiMessage, progressMonitor);
                                break;
                            }
                        }
                        else {
                            // Count is read before the call because InvokeOperation may remove the
                            // project from the solution.
                            int count = projects.Count;
                            InvokeOperation(vsProject, uiMessage, progressMonitor);
                            // A project removed from the solution moves the next one into its place.
                            if (projects.Count < count)
                                i--;
                        }
                    } catch (Exception e) {
                        // An error on one project is shown, and the loop goes on to the next
                        // project.
                        uiMessage.ShowThrowableAsError(e);
                    }
                    // Cancelling closes the monitor and leaves the remaining projects as they are.
                    if (progressMonitor.IsCanceled()) {
                        progressMonitor.Done();
                        break;
                    }
                }
            } finally {
                progressMonitor.Done();
            }
        }

        /// <summary>
        /// Keys other than the two O_ constants are ignored; doit true sets the matching bit and
        /// false clears it, leaving the other bits alone.
        /// </summary>
        public virtual void SetRefreshOption(int option, Boolean doit) {
            switch (option) {
                case O_UPDATE_NATURE:
                    if (doit) {
                        this.optionValue |= V_UPDATE_NATURE;
                    } else {
                        this.optionValue &= ~V_UPDATE_NATURE;
                    }
                    break;
                case O_UPDATE_TM_ASSOC:
                    if (doit) {
                        this.optionValue |= V_UPDATE_TM_ASSOC;
                    } else {
                        this.optionValue &= ~V_UPDATE_TM_ASSOC;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Warns that the datastore cannot be found, then tries to remove the project from the
        /// solution; a failed removal is swallowed so the refresh loop keeps going.
        /// </summary>
        private void DisconnectFromMissingProject(EnvDTE.Project project, UIMessage uiMessage) {
            String projectName = project.Name;
            uiMessage.ShowWarning(Message.Fmt("vs.cantfind_datastore", projectName));
            try {
                dte.Solution.Remove(project);
            } catch (Exception) {
                // May be read-only projects or internal project, so ignore
            }
        }
    }
}
