/*
 * Builds a checkbox tree of the datastore's scripts whose stored datapool name matches a given
 * datapool file, then rewrites the datapool name passed as a string to Dp calls in the scripts the
 * user keeps checked. SetVisible rebuilds the tree each time the page is shown; AddNodes and
 * AreThereScripts walk the folders and load each script's definition to compare datapool names.
 * GetSelectedScriptsToUpdate must run before UpdateScript, since it fills the relative script list
 * that UpdateScript reads. UpdateScript edits each checked-out script either in its open editor
 * document through EditorFindReplace or on disk through FileFindReplace.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

using Privaro.Test.Ft;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Message = Privaro.Test.Ft.Util.Message;
using Privaro.Test.Ft.Value;

using Microsoft.Win32;

using VSLangProj;
using EnvDTE;

using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Cm;
using Privaro.Test.Ft.VisualStudio.Dp;
using Privaro.Test.Ft.VisualStudio.Dialogs;

using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Ui.WizardDialog;


namespace Privaro.Test.Ft.VisualStudio.Dp
{
				/// <summary>
				/// A wizard page that lets the user select the scripts whose datapool references are updated.
				/// </summary>
				internal class DpUpdateAssociateScriptPage : WizardPage
				{
								/// <summary>
								/// Kept as a full path under the datastore; AddNodes and
								/// AreThereScripts cut off the datastore and one separator from it
								/// before comparing it with each script's stored datapool name.
								/// </summary>
								private string datapoolFile;
								/// <summary>
								/// Used to tell script files from other files when walking folders
								/// and when updating.
								/// </summary>
								private DatastoreDefinition dd;
								/// <summary>
								/// declare symbolic constants for the needed image indexes
								/// </summary>
								private const int FOLDER = 0;
								/// <summary>
								/// GetSelectedScriptsToUpdate tells script nodes from folder nodes
								/// by this image index, so the two values must differ.
								/// </summary>
								private const int SCRIPT = 1;

								private DpUpdateAssociateScriptPageControl pageControl = null;
								private const string DESTINATION_NAME_ID = "Rational.Test.Ft.VisualStudio.Dp.AssociateScriptPage.destination";
								private string datastore = null;
								private bool isVisible = false;

								/// <summary>
								/// Parallel to fileNameList: Add appends to both together, so entry
								/// i of each belongs to the same script.
								/// </summary>
								private ArrayList datastoreList = new ArrayList();
								private ArrayList fileNameList = new ArrayList();

								/// <summary>
								/// Call names whose quoted argument is rewritten; a match counts
								/// only when one of these names ends right before the opening
								/// parenthesis.
								/// </summary>
								private String[] DpFuncList = new String[] {"DpString", "DpChar", "DpBoolean", "DpDouble", "DpLong", "DpInt", "DpFloat", "DpValue"};

								/// <summary>
								/// Construct the page given the name of the datastore.
								/// </summary>
								/// <param name="datastore">A string containing the name of the datastore.</param>
								/// <param name="datapoolFile">A string containing the file name of the datapool file.</param>
								public DpUpdateAssociateScriptPage(string datastore, string datapoolFile)
								{
												pageControl = new DpUpdateAssociateScriptPageControl(this);
												this.SetControl(pageControl);
												// A trailing backslash is removed so that
												// datastore.Length plus one separator marks where
												// relative paths begin; for datastore ds\ and file
												// ds\a\s1, Substring(3) gives a\s1.
												this.datastore = datastore.TrimEnd('\\');

												this.datapoolFile = datapoolFile;
												dd = DatastoreDefinition.Get(datastore);
								}

								public override void SetVisible(bool visible)
								{
												this.isVisible = visible;
												// The tree is rebuilt from disk on every showing, so
												// all nodes start unchecked again.
												if (visible == true) {
																// Suspend layout to avoid onslaught of layout as the
																// page is fully constructed.
																pageControl.SuspendLayout();

																SetImage(4);
																SetTitle(Message.Fmt("vs.dpupdateassociatescriptpage.title"));
																SetDescription(Message.Fmt("vs.dpupdateassociatescriptpage.desc"));
																pageControl.labelScripts.Text = Message.Fmt("vs.dpselectscripts.label");


																//add first level child nodes to root
																pageControl.treeViewScripts.Nodes.Clear();
																// No root node is made here; folders and scripts go
																// straight into the top level, which GetNodeCount
																// depends on.
																AddNodes(datastore, pageControl.treeViewScripts.Nodes);

																pageControl.AddToList();

																pageControl.ResumeLayout();
												}
								}

								/// <summary>
								/// Counts only top-level nodes; because folders appear only when
								/// they hold a matching script, zero after SetVisible(true) means
								/// no script in the datastore refers to the datapool.
								/// </summary>
								public int GetNodeCount()
								{
												return pageControl.treeViewScripts.Nodes.Count;
								}

								/// <summary>
								/// adds all the child nodes in the tree view
								/// </summary>
								/// <param name="folder">name of the root folder (ie. datastore name)</param>
								/// <param name="nodes">node collection to add the child nodes to</param>
								private void AddNodes(string folder, TreeNodeCollection nodes)
								{
												DirectoryInfo rootDirectory = new DirectoryInfo(folder);
												DirectoryInfo[] directories = rootDirectory.GetDirectories();
												string folderName;
												// A folder is listed only when
												// CheckForSpecialFolders returns an empty string for
												// its path relative to the datastore and
												// AreThereScripts finds a matching script somewhere
												// below it, so branches without matches are left
												// out.
												foreach (DirectoryInfo child in directories) {
																folderName = child.FullName.Substring(datastore.Length).Trim('\\');
																folderName = FileManager.CheckForSpecialFolders(folderName);
																if (folderName.Equals("")) {
																				if (AreThereScripts(child.FullName)) {
																								TreeNode tn = new TreeNode(child.Name, FOLDER, FOLDER);
																								tn.Checked = false;
																								nodes.Add(tn);
																								AddNodes(child.FullName, tn.Nodes);
																				}
																}
												}

												// For datapool file ds/a/d1 and datastore ds this
												// gives a\d1, the form compared with each script's
												// stored name.
												string datapoolName = datapoolFile.Substring(datastore.Length + 1).Replace('/', '\\');

												FileInfo[] files = rootDirectory.GetFiles();
												foreach (FileInfo child in files) {
																if (dd.IsScript(child)) {
																				string currentFileName = child.FullName;
																				string plainFileName = currentFileName.Substring(datastore.Length + 1);
																				plainFileName = FileManager.StripFileSuffix(plainFileName);
																				ScriptDefinition sd = ScriptDefinition.Load(datastore, plainFileName);
																				string dpFile = sd.GetDatapoolName();
																				// The comparison ignores case, and a script with a
																				// null datapool name is never shown.
																				if (dpFile != null && string.Compare(dpFile, datapoolName, true) == 0) {
																								AddNode(child, nodes, SCRIPT);
																				}
																}
												}
								}

								private void AddNode(FileInfo fileInfo, TreeNodeCollection nodes, int index)
								{
												// The node shows the file name without its
												// extension, while Tag keeps the full path that
												// GetSelectedScriptsToUpdate turns back into a
												// relative name.
												string dispName = fileInfo.Name.Substring(0, fileInfo.Name.Length - fileInfo.Extension.Length);
												TreeNode treeNode = new TreeNode(dispName, index, index);
												treeNode.Checked = false;
												treeNode.Tag = fileInfo.FullName;
												nodes.Add(treeNode);
								}

								/// <summary>
								/// Searches depth first, with the same folder filter and datapool
								/// match as AddNodes, and returns true at the first matching
								/// script; subfolders are searched before the folder's own files.
								/// </summary>
								private bool AreThereScripts(string folder)
								{
												bool scriptsFound = false;
												DirectoryInfo rootDirectory = new DirectoryInfo(folder);
												DirectoryInfo[] directories = rootDirectory.GetDirectories();
												string folderName;

												foreach (DirectoryInfo child in directories) {
																folderName = child.FullName.Substring(datastore.Length).Trim('\\');
																folderName = FileManager.CheckForSpecialFolders(folderName);
																if (folderName.Equals("")) {
																				// The search stops at the first subfolder that holds
																				// a match; otherwise the result is false from the
																				// folder loop and the files below decide.
																				scriptsFound = AreThereScripts(child.FullName);
																				if (scriptsFound) {
																								break;
																				}
																}
												}



												string datapoolName = datapoolFile.Substring(datastore.Length + 1).Replace('/', '\\');

												FileInfo[] files = rootDirectory.GetFiles();
												foreach (FileInfo child in files) {
																if (dd.IsScript(child)) {
																				string currentFileName = child.FullName;
																				string plainFileName = currentFileName.Substring(datastore.Length + 1);
																				plainFileName = FileManager.StripFileSuffix(plainFileName);
																				ScriptDefinition sd = ScriptDefinition.Load(datastore, plainFileName);
																				string dpFile = sd.GetDatapoolName();
																				if (dpFile != null && string.Compare(dpFile, datapoolName, true) == 0) {
																								scriptsFound = true;
																								break;
																				}
																}
												}

												return scriptsFound;
								}

								public override void PerformHelp()
								{
												rational_ide.GetIDE().OpenHelp("dpassociatescriptpage.htm");
								}


								public void GetSelectedScriptsToUpdate()
								{
												// Folder nodes are skipped by image index, and each
												// script's full path is made relative before Add,
												// which stores each name once, so repeated calls add
												// no duplicates.
												object[] nodes = pageControl.GetCheckedNodes().ToArray();
												foreach (object o in nodes) {
																TreeNode node = (TreeNode)o;
																if (node.ImageIndex == SCRIPT) {
																				string fullscriptFilename = (string)node.Tag;
																				fullscriptFilename = fullscriptFilename.Substring(datastore.Length).Trim('\\');
																				Add(datastore, fullscriptFilename); // This will add the item to the list.
																}
												}
								}

								public string[] GetDatastores()
								{
												// Copies the list into a typed array; it stays empty
												// until GetSelectedScriptsToUpdate has run.
												object[] objs = datastoreList.ToArray();
												string[] datastores = new string[objs.Length];
												for (int i = 0; i < objs.Length; i++) {
																datastores[i] = (string)objs[i];
												}
												return datastores;
								}

								public string[] GetScripts()
								{
												object[] objs = fileNameList.ToArray();
												string[] scripts = new string[objs.Length];
												for (int i = 0; i < objs.Length; i++) {
																scripts[i] = (string)objs[i];
												}
												return scripts;
								}

								/// <summary>
								/// Add a pair of the datastore and filename to the lists of each.
								/// </summary>
								/// <param name="datastore">A string containing the datastore.</param>
								/// <param name="filename">A string containing the filename without the datastore.</param>
								private void Add(string datastore, string filename)
								{
												// Leading separators are removed before the
												// duplicate check so that the same script is stored
												// only once.
												filename = filename.TrimStart('\\');
												if (!fileNameList.Contains(filename)) {
																fileNameList.Add(filename);
																datastoreList.Add(datastore);
												}
								}

								/// <summary>
								/// Validate that we have proper values.
								/// </summary>
								public void ValidatePage()
								{
												// Any checked node, folder or script, makes the page
												// complete; a null or empty list leaves it
												// incomplete.
												SetErrorMessage(null);
												ArrayList cnodes = pageControl.GetCheckedNodes();
												if (cnodes == null) {
																SetPageComplete(false);
																return;
												}
												if (cnodes.Count == 0) {
																SetPageComplete(false);
																return;
												}
												SetPageComplete(true);

												// Leave focus on the script tree.
												pageControl.treeViewScripts.Focus();
								}

				public void UpdateScript(DTE dte, string oldName, string newName)
				{
								// When found is true, doc holds the open document for the script
								// after the search loop below.
								Document doc = null;
								FileInfo scriptFile;
								object[] scriptList = GetScripts();
								ArrayList sList = new ArrayList(scriptList.Length);
								// First pass: each selected script is checked out on demand, and
								// only if checkout succeeded and the file is still a script is its
								// definition loaded; other scripts are skipped without a message.
								for (int i = 0; i < scriptList.Length; i++) {
												string fileName = datastore + Path.DirectorySeparatorChar + scriptList[i];
												CheckoutOnDemandAction coda = new CheckoutOnDemandAction(fileName);
												coda.run();
												if (coda.IsCheckedOut()) {
																scriptFile = new FileInfo(fileName);
																if (dd.IsScript(scriptFile)) {
																				string scriptName = fileName.Substring(datastore.Length + 1);
																				scriptName = FileManager.StripFileSuffix(scriptName);
																				ScriptDefinition sd = ScriptDefinition.Load(datastore, scriptName);
																				sList.Add(sd);
																}
												}
								}

								for (int i = 0; i < sList.Count; i++) {
												ScriptDefinition sd = (ScriptDefinition)sList[i];
												string scriptName = sd.GetScriptName();
												try {
																// Script names use dots between folders, so a.b
																// becomes datastore\a\b followed by a dot and the
																// script source suffix.
																scriptName = scriptName.Replace('.', System.IO.Path.DirectorySeparatorChar);
																string scriptFullName = datastore + Path.DirectorySeparatorChar + scriptName + "." + FileManager.GetFileSuffix(FileManager.SCRIPT_SOURCE);
																string currentName;
																bool found = false;
																Documents docs = dte.Documents;
																// The DTE Documents collection is indexed from 1,
																// and full names are compared without regard to
																// case.
																for (int j = 1; j <= docs.Count; j++) {
																				doc = docs.Item(j);
																				currentName = doc.FullName;
																				if (string.Compare(currentName, scriptFullName, true) == 0) {
																								found = true;
																								break;
																				}
																}

																// An open script is changed in its editor buffer, so
																// the text the user has open is edited rather than
																// the file beneath it.
																if (found) {
																				EditorFindReplace(doc, oldName, newName);
																}
																else {
																				FileFindReplace(scriptFullName, oldName, newName);
																}
												}
												catch (RationalTestException e) {
																// The error is shown and the loop goes on with the
																// next script.
																UIMessage dsMessage = new UIMessage();
																dsMessage.ShowThrowableAsError(e);
												}
								}
				}

				/// <summary>
				/// Rewrites the file line by line through a temp file; for oldName old, the line x
				/// = DpString("old") + Foo("old") becomes x = DpString("new") + Foo("old"), because
				/// only the first match is preceded by a listed call name.
				/// </summary>
				public void FileFindReplace(string fileName, string oldName, string newName)
				{
								int index, offset;
								bool isDpFunc;
								int nameStartPos;
								string currentLine, modifiedLine;
								// The same file name is used on every call, in the folder named by
								// the temp environment variable.
								string tempFileName = System.Environment.GetEnvironmentVariable("temp") + Path.DirectorySeparatorChar + "findandreplace.tmp";

								StreamReader inputFile = File.OpenText(fileName);
								StreamWriter tempFile = File.CreateText(tempFileName);

								string TargetString = "(\"" + oldName + "\")";

								while ((currentLine = inputFile.ReadLine()) != null)
								{
												// Comment lines are copied unchanged, even when they
												// contain a match.
												if (IsOnNonCommentLine(currentLine)) {
																index = -1;
																offset = 0;
																modifiedLine = "";
																// Matches are replaced left to right; a match not
																// directly preceded by a listed call name is kept
																// as it is and the search goes on after it.
																do {
																				index = currentLine.IndexOf(TargetString, offset);
																				if (index == -1)
																								break;
																				isDpFunc = false;

																				foreach (string s in DpFuncList)
																				{
																								nameStartPos = index - s.Length;
																								// Only the characters just before the match are
																								// compared, with case, so any name ending in a
																								// listed call name also qualifies.
																								if (nameStartPos >= 0 && (String.Compare(currentLine, index - s.Length, s, 0, s.Length) == 0)) {
																												modifiedLine = modifiedLine + currentLine.Substring(offset, index - offset) + "(\"" + newName + "\")";

																												offset = index + TargetString.Length;

																												isDpFunc = true;
																												break;
																								}
																				}
																				if (!isDpFunc) {
																								// An unmatched occurrence is copied through its
																								// closing parenthesis so that the next search starts
																								// after it.
																								modifiedLine = modifiedLine + currentLine.Substring(offset, index + TargetString.Length - offset);
																								offset = index + TargetString.Length;
																				}
																} while (true);
																// The rest of the line after the last match
																// is appended unchanged.
																modifiedLine = modifiedLine + currentLine.Substring(offset);
												}
												else {
																modifiedLine = currentLine;
												}
												tempFile.WriteLine(modifiedLine);
								}
								// Both streams are closed before the original is deleted and
								// replaced, since open handles would block the delete and the
								// copy.
								tempFile.Close();
								inputFile.Close();

								File.Delete(fileName);
								File.Copy(tempFileName, fileName);
								File.Delete(tempFileName);
				}

				public void EditorFindReplace(Document doc, string oldName, string newName)
				{
								int lineStartPos;
								int tempOffset, tempLine;

								string currentLineFragment;
								// A document with no TextDocument object is left unchanged.
								TextDocument txtdoc = (TextDocument) doc.Object("TextDocument");

								string TargetString = "(\"" + oldName + "\")";

								if (txtdoc != null)
								{
												EditPoint epStart = null;
												TextRanges tRanges = null;
												EditPoint editPoint = txtdoc.StartPoint.CreateEditPoint();

												editPoint.StartOfDocument();

												// Whole-word matching is used; each pass continues
												// the search from wherever the edit point was left.
												while (editPoint.FindPattern(TargetString, (int) vsFindOptions.vsFindOptionsMatchWholeWord, ref epStart, ref tRanges))
												{
																// The position is saved because StartOfLine moves
																// the edit point to read the whole line, and each
																// branch below moves it back.
																tempOffset = editPoint.LineCharOffset;
																tempLine = editPoint.Line;
																editPoint.StartOfLine();
																currentLineFragment = editPoint.GetText(editPoint.LineLength);
																if (IsOnNonCommentLine(currentLineFragment)) {
																				bool replaced = false;
																				foreach (string s in DpFuncList) {
																								// LineCharOffset counts from 1 while the line text
																								// is indexed from 0, hence the extra -1: with
																								// DpString at the line start and the match at offset
																								// 9, 9 - 8 - 1 = 0.
																								lineStartPos = tempOffset - s.Length - 1;
																								if (lineStartPos >= 0 && (String.Compare(currentLineFragment, lineStartPos, s, 0, s.Length) == 0)) {
																												editPoint.MoveToLineAndOffset(tempLine, tempOffset);
																												editPoint.ReplaceText(TargetString.Length, "(\"" + newName + "\")", (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
																												replaced = true;
																												break;
																								}
																				}
																				if (!replaced) {
																								// Stepping past a match that is not replaced keeps
																								// FindPattern from finding the same text again on
																								// every pass.
																								editPoint.MoveToLineAndOffset(tempLine, tempOffset + TargetString.Length);
																				}
																}
																else {
																				editPoint.MoveToLineAndOffset(tempLine, tempOffset + TargetString.Length);
																}
												}
								}
				}

				private bool IsOnNonCommentLine(string lineText)
				{
								// Only the first non-blank character is checked: an apostrophe
								// marks a comment, and a blank line counts as non-comment.
								lineText = lineText.Trim();
								if (lineText.Length > 0) {
												if (lineText[0] == '\'') {
																return false;
												}
												else {
																return true;
												}

								}
								else {
												return true;
								}
				}

				}
}
