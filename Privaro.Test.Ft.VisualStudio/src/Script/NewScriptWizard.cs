/*
 * Runs a one-page wizard that creates a new script in a project (the datastore). The constructor
 * claims a static open flag that other code can query through IsNewScriptWizardOpen, and
 * PerformFinish or PerformCancel releases it. AddPages must run before PerformFinish, which reads
 * the map, helper, datapool and iterator choices from the page. PerformFinish then turns the
 * target path into a dotted script name and checks the file out of ClearCase if it is under source
 * control. It creates the script through NewScriptService and, for a large shared map, hands off
 * to OpenMapAfterRecordingService.
 */
namespace Privaro.Test.Ft.VisualStudio.Script
{
    using System;
    using System.IO;

    using EnvDTE;

    using Privaro.Test.Ft.Cm;
    using Privaro.Test.Ft.Datapool;
    using Privaro.Test.Ft.Util;
    using Privaro.Test.Ft.VisualStudio.Dialogs;
    using Privaro.Test.Ft.VisualStudio.Project;
    using Privaro.Test.Ft.Services;
    using Privaro.Test.Ft.Services.Ide;
    using Privaro.Test.Ft.VisualStudio.Cm;
    using Privaro.Test.Ft.Script.Impl;
    using Privaro.Test.Ft.Script.Services;
    using Privaro.Test.Ft.Ui.WizardDialog;

    /// <summary>
    /// Wizard that creates a new script.
    /// </summary>
    internal class NewScriptWizard : Wizard
    {
        private static FtDebug debug = new FtDebug("Net");

        // make sure only one new-script wizard is available at a time.
        // SetWizardOpenFlag() is called in the constructor.
        // UnsetWizardOpenFlag() is called at PerformFinish and PerformCancel
        private static bool bWizardOpen = false;


        /// <summary>
        /// Tests and sets under one lock, so only the caller that turns the flag from false to true
        /// gets true; a second wizard constructed while one is open gets false.
        /// </summary>
        private static bool SetWizardOpenFlag()
        {
            lock (typeof(NewScriptWizard))
            {
                if (bWizardOpen)
                {
                    return false;
                }

                return bWizardOpen = true;
            }
        }

        private static void UnsetWizardOpenFlag()
        {
            lock (typeof(NewScriptWizard))
            {
                bWizardOpen = false;
            }
        }

        public static bool IsNewScriptWizardOpen()
        {
            lock (typeof(NewScriptWizard))
            {
                return bWizardOpen;
            }
        }


        /// <summary>
        /// Created in AddPages, so it is null until the wizard has added its pages.
        /// </summary>
        private SelectNewScriptAssetsPage selectNewScriptAssetsPage;

        private string datastore;
        private string target;
        private string language;
        private bool createEmpty;
        private bool fileOverWritten;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="datastore">datastore is the project for the new script</param>
        /// <param name="target">target is the path of the new script</param>
        /// <param name="language">language is the language for the new script</param>
        /// <param name="createEmpty">createEmpty - true if asserts are not created</param>
        public NewScriptWizard(string datastore,
                                string target,
                                string language,
                                bool createEmpty,
                                bool fileOverWritten)
        {
            this.datastore = datastore;
            this.target = target;
            this.language = language;
            this.createEmpty = createEmpty;
            this.fileOverWritten = fileOverWritten;

            // A false result is only logged; construction still goes ahead and the flag stays set.
            if (!SetWizardOpenFlag())
            {
                debug.Verbose("BUGBUG!!! How can the flag not be released by last new script wizard?");
            }
        }

        public override void AddPages()
        {
            selectNewScriptAssetsPage = new SelectNewScriptAssetsPage();

            AddPage(selectNewScriptAssetsPage);
        }

        public override bool PerformFinish()
        {
            // Released first, before any work that can throw, so a failed or unsuccessful finish
            // still frees the flag.
            UnsetWizardOpenFlag();

            UIMessage msg = new UIMessage();
            UIFeedback feedback = new UIFeedback();

            try
            {
                string map = selectNewScriptAssetsPage.GetMap();
                string helper = selectNewScriptAssetsPage.GetHelperName();
                string datapool = selectNewScriptAssetsPage.GetDatapool();

                FileInfo targetFile = new FileInfo(target);

                // Assumes target lies under datastore. For example, datastore "C:\ds" and target
                // "C:\ds\pkg\Script1.vb" give "\pkg\Script1.vb" here, which the steps below turn
                // into "pkg.Script1".
                string fileName = targetFile.FullName.Substring(datastore.Length);
                string iteratorClassName = "";
                string description = "";
                string selectedDescription = selectNewScriptAssetsPage.GetScriptIterator();
                DatapoolFactory.IteratorClassName[] names = DatapoolFactory.Get().GetIteratorClassNames();
                int count = (names != null ? names.Length : 0);
                // Matches the page's chosen description exactly, using culture-sensitive
                // comparison and case. If nothing matches, iteratorClassName stays "", and a null
                // list from the factory skips the loop.
                for (int loop = 0; loop < count; loop++)
                {
                    description = names[loop].GetDescription();
                    if (description.CompareTo(selectedDescription) == 0)
                    {
                        iteratorClassName = names[loop].GetName();
                        break;
                    }
                }
                // Strips the extension, turns backslashes into dots and trims leading or trailing
                // dots, giving the dotted name the script services expect.
                fileName = fileName.Substring(0, fileName.Length - targetFile.Extension.Length);
                fileName = fileName.Replace("\\", ".");
                fileName = fileName.Trim(new char[] { '.' });

                PreferenceStore preferences = PreferenceStore.GetPreferenceStore();
                bool reserve = preferences.GetBoolean("Use.Clearcase.Reserve");

                // 267 Not sure the check of map file size is still neccessary
                // but we keep unchange now in order to not change the code too much.
                IDEModes ideModes = IDEModes.GetInstance();
                rational_ide ide = rational_ide.GetIDE();

                FileInfo mapFile = null;
                // The size stays -1 unless the map is a shared map, so only shared maps can reach
                // the large-map branch below. A shared map with an empty name counts as 0.
                long mapFileSize = -1;
                int fileType = FileManager.GetFileType(FileManager.GetFileSuffix(map));

                if (fileType == FileManager.SHARED_MAP)
                {
                    if (map != null && !map.Equals(""))
                    {
                        mapFile = new FileInfo(datastore + Path.DirectorySeparatorChar + map);
                    }
                    mapFileSize = (mapFile != null ? mapFile.Length : 0);
                }

                // If the target file is under ClearCase control, it is checked out before the
                // service writes to it, and the IDE's source-control status is refreshed
                // afterwards.
                if (ClearCase.GetInstance().IsClearCaseInstalled())
                {
                    ClearCaseState ccState = ClearCase.GetInstance().GetState(targetFile.FullName);
                    if (ccState.IsUnderCM())
                    {
                        CMScriptTransaction cmScriptTxn = new CMScriptTransaction(datastore, fileName);
                        cmScriptTxn.CheckoutIfNecessary("", false, false, true);

                        new Automation().SourceCodeControlRefreshStatus();
                    }
                }

                // Record mode is switched on only when the script is not created empty, and it is
                // set before the service is built with the same IDEModes instance.
                if (!createEmpty) ideModes.SetToRecord();
                NewScriptService srv = new NewScriptService(
                    msg, feedback, ideModes, ide);

                ScriptDefinition definition = srv.Create(
                    datastore, fileName, map,
                    datapool, iteratorClassName, language,
                    createEmpty, false, reserve,
                    helper, fileOverWritten);

                // A null definition means the service did not create the script, and the wizard
                // reports failure with false.
                if (definition != null)
                {
                    feedback.Done();
                    // Shared maps larger than 600 bytes are handed to OpenMapAfterRecordingService
                    // together with the new definition.
                    if (mapFileSize > 600)
                    {
                        OpenMapAfterRecordingService openMapSrv = new OpenMapAfterRecordingService(msg);
                        openMapSrv.run(datastore, fileName, definition, mapFileSize);
                    }
                    return true;
                }
                return false;
            }
            catch (System.Exception e)
            {
                feedback.Done();
                msg.ShowThrowableAsError(e);
                return false;
            }
        }

        public string GetDatastore()
        {
            return datastore;
        }

        public string GetLanguage()
        {
            return language;
        }

        public bool GetCreateEmpty()
        {
            return createEmpty;
        }

        public string GetTarget()
        {
            return target;
        }

        /// <summary>
        /// Releases the open flag before the base cancel runs.
        /// </summary>
        public override bool PerformCancel()
        {
            UnsetWizardOpenFlag();
            return base.PerformCancel();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
