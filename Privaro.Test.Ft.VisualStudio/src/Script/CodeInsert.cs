/*
 * Inserts generated VB code, such as a verification point call or a test object reference, into
 * the script open in a Visual Studio document. Every insertion goes through AddToCurrentScript,
 * which saves the document and accepts only a caret line inside an open Sub or Function, as found
 * by GetValidInsertionLine's scan from the top of the document. VP code is built from the VP's
 * baseline data: the type of the loaded object and its metadata choose which InsertIntoService
 * suffix is used. A test object call is put in front unless the baseline is
 * FtVerificationPointData. Adding a test object also opens the member list after a successful
 * insertion.
 */
using EnvDTE;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Vp.Impl;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System;
using System.Text;

namespace Privaro.Test.Ft.VisualStudio.Script {
    using Object = System.Object;

    class CodeInsert {

        #region CONSTANTS
        /// <summary>
        /// Start markers count anywhere in a logical line; end markers count only at the start of
        /// the trimmed line.
        /// </summary>
        private const string START_FUNCTION_SYNTAX = "Function ";
        private const string END_FUNCTION_SYNTAX = "End Function";
        private const string START_SUB_SYNTAX = "Sub ";
        private const string END_SUB_SYNTAX = "End Sub";

        public const string VPNAME = "VP";
        public const string TESTOBJECTNAME = "TestObjectName";
        #endregion

        private Document doc;

        public CodeInsert(Document doc) {
            this.doc = doc;
        }

        public bool AddToCurrentScript(string code) {
            // The document is saved before anything is inserted, even when no line is accepted.
            doc.Save(doc.FullName);
            TextDocument textDoc = (TextDocument)doc.Object("TextDocument");
            if (textDoc == null) {
                return false;
            }
            TextSelection textSel = (TextSelection)doc.Selection;

            // The caret line is validated. A value of -1 means a warning was already shown and
            // nothing is inserted.
            int insertionLine = GetValidInsertionLine(textDoc);
            if (insertionLine != -1) {
                textDoc.Selection.GotoLine(insertionLine, true);
                // The code is appended to the current selection. AddToCurrentScript returns false
                // when nothing was inserted.
                textSel.Text += code;
                doc.Activate();
            }
            return insertionLine != -1;
        }

        private string GetVpCodeToAddToCurrentScript(string vpName, string testObjectName) {
            // The datastore is the document's project folder, and the script's dotted name is
            // its path there without suffix, as the other actions take them.
            PathUtil util = new PathUtil();
            string docFullName = doc.FullName;
            string datastorePath = FileManager.GetDirectory(doc.ProjectItem.ContainingProject.FileName);
            string scriptName = util.ConvertSlashToDot(util.StripExtension(util.GetDatastoreRelativeFileName(datastorePath, docFullName)));
            String suffix = null;
            Boolean returnObject = true; //returned is either a TestData or an FtVerificationPointData
            try {
                // Nothing is loaded unless the datastore, the script name and the VP name are all
                // non-empty; otherwise suffix stays null and null is returned.
                if (datastorePath != null && scriptName != null && !scriptName.Equals("") && vpName != null && !vpName.Equals("")) {
                    Object obj = FtVerificationPointData.Load(FtVerificationPoint.GetVPBaselineFileName(datastorePath, scriptName, vpName));
                    Object specFile = null;
                    // FtVerificationPointData clears returnObject, so no test object call is put
                    // in front; TestData keeps it true; any other loaded value takes the manual VP
                    // suffix.
                    if (obj is FtVerificationPointData) {
                        specFile = ((FtVerificationPointData)obj).GetVPMetaData("FTVerificationPointType");
                        returnObject = false;
                    }  else if (obj is TestData) {
                        specFile = ((TestData)obj).GetVPMetaData("FTVerificationPointType");
                    }
                    else {
                        suffix = InsertIntoService.GetManualVpSuffix(vpName);
                    }
                    if (specFile != null && specFile is string) {
                        string vpType = (string)specFile;
                        // A type equal, ignoring case, to entry 2 of VerificationPointType selects
                        // the dynamic suffix; otherwise the general suffix, chosen by
                        // returnObject, is used.
                        string dynamicType = FtVerificationPoint.VerificationPointType[2].ToLower();
                        if (vpType.ToLower().Equals(dynamicType)) {
                            suffix = InsertIntoService.GetDynamicVpSuffix(vpName);
                        }
                    }
                    if (suffix == null) {
                        suffix = InsertIntoService.GetVpSuffix(vpName, returnObject);
                    }
                }
            }
            catch (Exception e) {
                // Load failures are shown to the user, and the suffix stays null, so nothing is
                // inserted.
                Console.WriteLine(e.ToString());
                new UIMessage().ShowError(e.Message);
            }
            // Example: test object Button1 and suffix S give Button1()S; an empty name or an
            // FtVerificationPointData baseline leaves the suffix unchanged.
            if (testObjectName != null && suffix != null) {
                if (returnObject && !(testObjectName.Equals(""))) {
                    suffix = testObjectName + "()" + suffix;
                }
            }
            return suffix;
        }
        public void AddTestObjectToCurrentScript(string testObjectName) {
            // The member list is opened only if the text was actually inserted.
            string value = testObjectName + InsertIntoService.GetTestObjectSuffix();
            if (AddToCurrentScript(value)) {
                DisplayPopup();
            }
        }

        private void DisplayPopup() {
            if (doc != null) {
                doc.DTE.ExecuteCommand("Edit.ListMembers", "");
            }
        }

        public static int GetValidInsertionLine(TextDocument textDoc) {
            int blockStartLine = -1;
            int blockEndLine = -1;
            int curLine = textDoc.Selection.TopPoint.Line;
            TextSelection textSel = textDoc.Selection;
            EditPoint ep = textSel.ActivePoint.CreateEditPoint();
            ep.MoveToLineAndOffset(1, 1);

            //count the most recent start sub or function lines
            //count the most recent end sub or function lines
            int subStartLine = -1;
            int subEndLine = -1;
            int funcStartLine = -1;
            int funcEndLine = -1;
            while (ep.Line <= curLine && !ep.AtEndOfDocument) {
                string lineText = GetLineText(ref ep);
                if (!lineText.StartsWith(END_FUNCTION_SYNTAX) && lineText.IndexOf(START_FUNCTION_SYNTAX) != -1) {
                    funcStartLine = ep.Line;
                }
                else if (lineText.StartsWith(END_FUNCTION_SYNTAX)) {
                    string txt = ep.GetText(ep.LineLength).Trim();
                    while (txt.EndsWith(" _")) // search for line continuation
                    {
                        ep.LineUp(1); 
                        txt = ep.GetText(ep.LineLength).Trim();
                    }
                    funcEndLine = ep.Line;
                    // An end closes the open Function by resetting both markers to -1; an end with
                    // no open start leaves funcEndLine set, which stops this block from counting
                    // as open below.
                    if (funcStartLine != -1) {
                        funcStartLine = -1;
                        funcEndLine = -1;
                    }
                }
                else if (!lineText.StartsWith(END_SUB_SYNTAX) && lineText.IndexOf(START_SUB_SYNTAX) != -1) {
                    subStartLine = ep.Line;
                }
                else if (lineText.StartsWith(END_SUB_SYNTAX)) {
                    string txt = ep.GetText(ep.LineLength).Trim();
                    while (txt.EndsWith(" _")) // search for line continuation
                    {
                        ep.LineUp(1); 
                        txt = ep.GetText(ep.LineLength).Trim();
                    }
                    subEndLine = ep.Line;
                    if (subStartLine != -1) {
                        subStartLine = -1;
                        subEndLine = -1;
                    }
                }

                // Moves to the line after the logical line just read; GetLineText may already have
                // advanced ep over continuation lines.
                ep.LineDown(1);
            }

            if (funcStartLine != -1 && funcEndLine == -1) {
                blockStartLine = funcStartLine;
                blockEndLine = funcEndLine;
            }

            // Checked after the Function case, so an open Sub overrides an open Function.
            if (subStartLine != -1 && subEndLine == -1) {
                blockStartLine = subStartLine;
                blockEndLine = subEndLine;
            }

            // The caret on the declaration line itself is rejected. blockEndLine is always -1 by
            // this point.
            if (curLine == blockStartLine || curLine == blockEndLine || (blockStartLine == -1 && blockEndLine == -1)) {
                UIMessage msg = new UIMessage();
     
                msg.ShowWarning(Message.Fmt("vs.insertintoscript.nolinelocation"));
                return -1;
            }


            return curLine; 
        }

        public void AddVpToCurrentScript(string vpName, string testObjectName)
        {
            // A null or empty result, as after a load failure, inserts nothing.
            string value = GetVpCodeToAddToCurrentScript(vpName, testObjectName);
            if (value != null && !value.Equals(""))
                AddToCurrentScript(value);
        }
     
        /// <summary>
        /// Joins one VB logical line: each trailing " _" loses its final underscore and the next
        /// trimmed line is appended, leaving ep on the last line joined. Example: "Call Foo( _"
        /// followed by "x)" gives "Call Foo( x)".
        /// </summary>
        private static string GetLineText(ref EditPoint ep) {
            string text = ep.GetText(ep.LineLength).Trim();
            while (text.EndsWith(" _")) // search for line continuation
            {
                ep.LineDown(1);
                text = text.Substring(0, text.Length - 1);
                text = text + ep.GetText(ep.LineLength).Trim();
            }
            return text;
        }
    }
}
