namespace Privaro.Test.Ft.VisualStudio.Script
{
    using System;
    using System.IO;
    using System.Threading;

    using EnvDTE;

    using Privaro.Test.Ft.Util;
    using Privaro.Test.Ft.VisualStudio.Dialogs;
    using Privaro.Test.Ft.Services.Ide;
    using Privaro.Test.Ft.Script.Impl;

    /// <summary>
    /// Records new steps into the active script.
    /// </summary>
    internal class RecordIntoAction
    {
        private static FtDebug debug = new FtDebug("RecordIntoAction");

        private DTE dte;
        private int startLine;
        private FileInfo file;

        /// <summary>
        /// Constructor for RecordIntoAction
        /// </summary>
        /// <param name="dte">The integrated development interface.
        /// </param>
        public RecordIntoAction(DTE dte)
        {
            this.dte = dte;
        }

        /// <summary>
        /// Invokes the action.
        /// 
        /// Asset must be selected.
        /// </summary>
        public void Run()
        {
            UIMessage msg = new UIMessage();
            // Stops unless all three external tools are closed. The checks short-circuit, so the
            // tools are checked in order and the first failure ends the run.
            if (!AppToolService.EnsureAppToolClosed(msg, 0)
                || !EnablerService.EnsureEnablerClosed(msg, 0)
                || !ObjectToolService.EnsureObjectToolClosed(msg, 0))
            {
                return;
            }

            Document doc = dte.ActiveDocument;
            TextDocument textDoc = (TextDocument)doc.Object("TextDocument");
            if (textDoc != null)
            {
                // A result of -1 means the cursor is not at a valid place to insert; the action
                // then does nothing.
                this.startLine = CodeInsert.GetValidInsertionLine(textDoc);
                if (startLine == -1) return;

                this.file = new FileInfo(doc.FullName);

                // get datastore path
                string datastore = doc.ProjectItem.ContainingProject.FileName;
                // The datastore is the folder that holds the project file. The script path must
                // lie under it for the dotted name to be correct.
                datastore = new FileInfo(datastore).Directory.FullName;

                // generate file name
                string fileName = file.FullName.Substring(datastore.Length);
                fileName = fileName.Substring(0, fileName.Length - file.Extension.Length);
                // For example, "\pkg\Script1.vb" becomes "pkg.Script1".
                fileName = fileName.Replace(Path.DirectorySeparatorChar.ToString(), ".");
                fileName = fileName.Trim(new char[] { '.' });

                // Close file before starting Java part 
                doc.Close(vsSaveChanges.vsSaveChangesYes);

                IDEModes ideModes = IDEModes.GetInstance();
                rational_ide ide = rational_ide.GetIDE();

                // 267 Get the map size in case it's too big and takes long time to open
                ScriptDefinition definition = ScriptDefinition.Load(ScriptDefinition.GetFile(datastore, fileName));
                string map = definition.GetMapName();
                FileInfo mapFile = null;
                long mapFileSize = -1;
                int fileType = FileManager.GetFileType(FileManager.GetFileSuffix(map));
                // Unlike the wizard, the size here is measured whatever the map's file type. A map
                // file that is named but missing counts as empty.
                if (map != null && !map.Equals(""))
                {
                    mapFile = new FileInfo(datastore + "\\" + map);
                }
                mapFileSize = (mapFile != null && mapFile.Exists ? mapFile.Length : 0);

                UIMessage messages = new UIMessage();
                RecordIntoService srv = new RecordIntoService(
                    ideModes, messages, ide);
                srv.Run(datastore, fileName, startLine);


                // Reopens the script on a separate thread so this method can go on to the map
                // step. The stored file and startLine must already be set when the thread starts.
                System.Threading.Thread thread = new System.Threading.Thread(new ThreadStart(this.OpenDelegate));
                thread.Start();

                if (mapFileSize > 600)
                {
                    OpenMapAfterRecordingService openMapSrv = new OpenMapAfterRecordingService(messages);
                    openMapSrv.run(datastore, fileName, definition, mapFileSize);
                }
            }
        }

        private void OpenDelegate()
        {
            try
            {
                // A failure while opening is shown to the user, and the caret is left where it is.
                Window window = dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, this.file.FullName);
                window.Visible = true;
            }
            catch (Exception e)
            {
                new UIMessage().ShowError(e.Message);
                return;
            }
            Document doc = dte.ActiveDocument;
            TextDocument textDoc = (TextDocument)doc.Object("TextDocument");
            // Moves the caret back to the line where recording started.
            textDoc.Selection.GotoLine(this.startLine, false);

        }
    }
}
