/*
 * Finds literal values in the active Visual Studio script and swaps them for datapool lookup
 * calls. Find runs the IDE's regular-expression search for quoted strings, numbers or True/False.
 * It moves off lines whose first non-blank character is an apostrophe, skips literals already
 * passed to a lookup call, and trims or widens each hit. GetFindLine then reports the caret line
 * and whether the search left its starting line. Replace rewrites a chosen literal as a call built
 * by GetDpCall and can also store the value in the datapool. One shared instance keeps the search
 * start and the loaded datapool between calls.
 */
using System;using System.Windows.Forms;
using System.IO;
using System.Resources;

using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Sys;
using Privaro.Test.Ft.VisualStudio.Launcher;
using Privaro.Test.Ft.VisualStudio.Dialogs;

using Eclipse.Hyades.Edit.Datapool;
using Eclipse.Hyades.Execution.Runtime;
using Eclipse.Hyades.Edit;
using EnvDTE;

namespace Privaro.Test.Ft.VisualStudio.Dp
{
	class SubstitutionTool
	{
		
		private EnvDTE.DTE dte;
		/// <summary>
		/// Shared instance handed out by Get; it is only assigned while still null, so once created
		/// it is never replaced.
		/// </summary>
		private static SubstitutionTool st = null;
		/// <summary>
		/// Path of the datapool held in ftData; Replace sets it back to null after saving, so the
		/// next call loads the file again.
		/// </summary>
		private String loadedDatapoolFile = null;
		private IDatapool ftData = null;
		private FileInfo dpFile = null;
		/// <summary>
		/// Line of the latest hit Find looked at, whether it was accepted or skipped.
		/// </summary>
		private int nCurrentLine = 0;
		/// <summary>
		/// Lookup call names recognised around a hit by DpFunc and IsFindInDpFunc; GetDpCall emits
		/// only DpChar, DpString, DpBoolean, DpDouble and DpLong.
		/// </summary>
		private String[] DpFuncList = new String[] {"DpString", "DpChar", "DpBoolean", "DpDouble", 
			"DpLong", "DpInt", "DpFloat", "DpValue"};
		/// <summary>
		/// Text of the first hit found from an empty selection; while it is non-empty, a later Find
		/// from a selection takes its start line from the caret.
		/// </summary>
		private String fText = "";
		/// <summary>
		/// Line where the current Find pass started, or -1 until a hit sets it; reaching that line
		/// again ends the search.
		/// </summary>
		private int nStartLine = -1;
		/// <summary>
		/// Set when Find moved off its starting line or across comment lines; read back through
		/// GetFindLine.
		/// </summary>
		private bool bLineChange = false;

		private SubstitutionTool()
		{
		}

		private SubstitutionTool (DTE dte)
		{
			this.dte = dte;	
		}

		/// <summary>
		/// Only the first call's dte is kept; later arguments are ignored and the same instance is
		/// returned.
		/// </summary>
		public static SubstitutionTool Get(DTE dte)
		{
			if (st == null)
			{
				st = new SubstitutionTool(dte);
			}
			return st;
		}

		/// <summary>
		/// Moves ep to the start of its line as a side effect. Returns false only when the trimmed
		/// line starts with an apostrophe, so blank lines count as code.
		/// </summary>
		private bool IsOnNonCommentLine (EnvDTE.EditPoint ep)
		{
			ep.StartOfLine ();
			String text = ep.GetText (ep.LineLength).Trim ();
			if (text.Length > 0) {
				if (text[0] == '\'') {
					return false;
				}
				else
				{
					return true;
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the first name in DpFuncList that appears in lineText starting at nIndex, or
		/// null when none does.
		/// </summary>
		private String DpFunc(String lineText, int nIndex)
		{
			foreach (String funcName in DpFuncList)
			{
				if (String.Compare (lineText, nIndex, funcName, 0, funcName.Length) == 0) {  
					return funcName;
				}
			}
			return null;		
		}

		/// <summary>
		/// Decides whether the selection is the argument of a lookup call and, if so, puts the
		/// call's start index in nLineInx. It scans left over letters and digits, starting two
		/// characters before the anchor, which skips the one just before it. Example: on
		/// DpString("col") with "col" selected from column 10, the scan stops at index 0, DpFunc
		/// matches DpString, and the text from index 0+8+1 = 9 is compared with the selection.
		/// </summary>
		private bool IsFindInDpFunc (EnvDTE.TextSelection ts, out int nLineInx)
		{
			bool retval = false;
			nLineInx = 0;
			EnvDTE.EditPoint ep = ts.ActivePoint.CreateEditPoint ();
			int nCol = ts.AnchorColumn;
			String sText,dpFunc;
			ep.StartOfLine ();
			sText = ep.GetText (ep.LineLength);
			if (sText.Length > 0) {
				int nIndex, lFound;
				int nQuoteInx = 1;
				while (nCol-2- nQuoteInx >= 0 && Char.IsLetterOrDigit(sText[nCol-2- nQuoteInx])) nQuoteInx++;
				nIndex = nCol -1 - nQuoteInx;
				// nIndex is -1 only when the selection begins in column 1, where no name can come
				// before it.
				if (nIndex != -1) {
					dpFunc = DpFunc(sText, nIndex);
					if (dpFunc != null) {
						lFound = nIndex;
						nIndex = nIndex + dpFunc.Length + 1; // + 1 because the func name is followed by a "                       
						if (String.Compare (sText, nIndex, ts.Text, 0, ts.Text.Length) == 0) {
							nLineInx = lFound;
							retval = true;
						}
					}
					else // check if .Value is found as part of other text
					{
						// Here a hit also counts when a lookup name occurs after its first
						// character, and nLineInx gets the anchor column.
						String sFind = ts.Text;
						foreach (String funcName in DpFuncList)
						{
							if (sFind.IndexOf(funcName) > 0) {
								nLineInx = nCol;
								retval = true;
								break;
							}
						}	 
					}
				}
			}
			return retval;
		}

		/// <summary>
		/// Reports the active point's line, or 0 when the document has no text view, along with
		/// whether the last Find changed lines.
		/// </summary>
		public void GetFindLine(out int nLine, out bool bChangeLine)
		{
			nLine = 0;
			EnvDTE.TextSelection ts = null;
			EnvDTE.Document doc = dte.ActiveDocument;
			EnvDTE.TextDocument activeScript = (TextDocument)doc.Object ("TextDocument");
			if(activeScript != null) {
				ts = activeScript.Selection;
				nLine = ts.ActivePoint.Line;
			}
			bChangeLine = bLineChange;
		}

		/// <summary>
		/// Selects the next literal of the chosen kinds and returns its text, or an empty string
		/// when none is left or no text document is active. A non-empty selection is treated as the
		/// previous hit, and the search resumes from before it (searchup) or after it.
		/// </summary>
		public String Find (bool strings, bool numbers, bool booleans, bool searchup)
		{
			int nCurLine;
			int nPrevLine = -1;
			int nPrevInx = -1;
			bool firstTime = false;
			String sFindAll;
			TextSelection ts = null;
			bool bFound = false;
			bool bPreventDup = false;
			int lastFind = -1;
			EnvDTE.Document doc = dte.ActiveDocument;
			EnvDTE.TextDocument scriptText = (TextDocument)doc.Object ("TextDocument");
			string retval = "";
			if(scriptText != null) {
				ts = scriptText.Selection;
				this.bLineChange = false;
				this.nStartLine = -1;
				if (!ts.IsEmpty) {
					firstTime  = false;
					if (fText.Length > 0) {
						nStartLine =  ts.ActivePoint.Line;
					}
					// Upward, the caret goes just left of the old hit's start; downward, Collapse
					// leaves it at the active point, past the old hit.
					if(searchup){
						ts.MoveToLineAndOffset(ts.ActivePoint.Line,ts.AnchorColumn-1, false);
					}else{
						ts.Collapse();
					}
				} else {
					firstTime = true;  
				}
				while (true) {
					EnvDTE.EditPoint e = ts.ActivePoint.CreateEditPoint ();
					nCurLine = e.Line;
					// Moves the caret off comment lines before searching and records that the line
					// changed. On the first or last line it goes to the line's start or end, past
					// which the search wraps.
					while (nCurLine >= 1) {
						if (IsOnNonCommentLine(e))
						{
							break;
						}					
						this.bLineChange = true;
						int nLine = nCurLine;
						if (searchup)
						{
							e.LineUp();
							e.EndOfLine();
							nCurLine = e.Line;
							ts.MoveToPoint(e, false);
						}
						else
						{
							e.LineDown();
							nCurLine = e.Line;
							e.StartOfLine();
							ts.MoveToPoint(e, false);
						}
						if (nCurLine == nLine) {
							if (searchup) e.StartOfLine(); else e.EndOfLine();
							ts.MoveToPoint(e, false);
							break;
						}

					}
					// Visual Studio find syntax: :q matches a quoted string, <:n> a whole-word
					// number and <True|False> either boolean; the chosen kinds are joined with |,
					// so strings plus booleans give (:q)|(<True|False>).
					String sString = "(:q)";
					String sNumber = "(<:n>)";
					String sBool = "(<True|False>)";
					sFindAll = "";
					if (strings) {
						sFindAll = sString;
					}
					if (numbers) {
						if (sFindAll != "") sFindAll += "|";
						sFindAll += sNumber;
					}
					if (booleans) {
						if (sFindAll != "") sFindAll += "|";
						sFindAll += sBool;
					}

					dte.Find.FindWhat = sFindAll;
					dte.Find.Target = vsFindTarget.vsFindTargetCurrentDocument;
					dte.Find.MatchCase = false;                   
					dte.Find.MatchWholeWord = false;
					dte.Find.Backwards = searchup;
					dte.Find.MatchInHiddenText = false;
					dte.Find.PatternSyntax = vsFindPatternSyntax.vsFindPatternSyntaxRegExpr;
					dte.Find.Action = vsFindAction.vsFindActionFind;

					// A miss at any point ends the search with nothing found.
					if (dte.Find.Execute() != vsFindResult.vsFindResultFound) {
						bFound = false;
						break;
					}
					bFound = true;

					e = ts.ActivePoint.CreateEditPoint ();
					if (IsOnNonCommentLine(e))
					{
						nCurrentLine = ts.ActivePoint.Line;
						int nLineInx;
						// Literals already inside a lookup call are skipped. A second hit on the
						// same line after a line change sets bPreventDup, and a third hit there,
						// or the first such literal hit again, ends the loop.
						if (IsFindInDpFunc(ts, out nLineInx)) {
							if(searchup){
								ts.MoveToLineAndOffset(ts.ActivePoint.Line, Math.Max(nLineInx, 1), false);
							}else{
								ts.Collapse();
							}
							if (nPrevLine ==-1) {
								nPrevLine = nCurrentLine;
								nPrevInx = nLineInx;
							}
							else if (nCurrentLine == nPrevLine)
							{
								if (bPreventDup || nLineInx == nPrevInx) {
									break;
								}
								if (bLineChange) {
									bPreventDup = true;
								}
							}
							else
							{
								this.bLineChange = true;
							}
							continue;
						}
						// lastFind only guards repeated hits on comment lines, so it is cleared on
						// every code-line hit.
						lastFind = -1;
						// Starting from an empty selection, the first hit fixes the start line and
						// fText; later hits are compared against that line.
						if (firstTime) {
							if (nStartLine == -1) {
								nStartLine = nCurrentLine;
								fText = ts.Text;
							}
							if (nStartLine != nCurrentLine) {
								this.bLineChange = true;
							}
							else
							{
								this.bLineChange = false;
							}

							firstTime = false;                    
						}
						else
						{
							if (nStartLine == -1)
							{
								nStartLine = nCurrentLine;
							}
							else {
								// Coming back to the start line ends the loop with this hit still
								// selected and returned.
								if (nCurrentLine == nStartLine) {
									break;
								}
								else if (nStartLine != nCurrentLine) {
									this.bLineChange = true;
								}
							}
						}
						String currentLine;                   
						String sFindText =  ts.Text;
						nCurrentLine = ts.ActivePoint.Line;
						e.StartOfLine ();
						currentLine = e.GetText (e.LineLength);
						
						if (currentLine.Length > 0) {
							// A quoted hit is returned as is unless it holds exactly one character
							// between its quotes; then a 'c' right after the closing quote is
							// added to the selection, so "x"c is taken whole.
							if(sFindText.StartsWith("\"")&& sFindText.EndsWith("\"")){
								// Maybe it is supposed to be a char
								if(sFindText.Length != 3){
									break;
								}


								// LineCharOffset is 1-based and the active point sits after the
								// hit, so index LineCharOffset-1 is the first character past it;
								// the length check keeps that index on the line.
								if(ts.ActivePoint.LineCharOffset > currentLine.Length || currentLine[ts.ActivePoint.LineCharOffset-1] != 'c'){
									break;
								}									
								ts.MoveToLineAndOffset(ts.ActivePoint.Line,ts.ActivePoint.LineCharOffset+1, true);//Select 'c'
								break;
							}
							// Looks for a quote pair that encloses both ends of the hit; a number
							// or boolean inside a string is passed over. Example: in x = "a 12"
							// the quotes are at indexes 4 and 9, and a hit on 12 spans columns 8
							// to 10, inside 5 to 10.
							int nPos = -1;
							int nPos2;
							bool bInsideQuotes = false;
							nPos = currentLine.IndexOf ('\"');
							while (nPos > -1) {
								nPos2 = currentLine.IndexOf ('\"', nPos + 1);
								if (nPos2 > -1) {
									if (ts.AnchorColumn > nPos + 1 && ts.AnchorColumn <= nPos2 + 1 && ts.ActivePoint.LineCharOffset > nPos + 1 && ts.ActivePoint.LineCharOffset <= nPos2+1) {
										bInsideQuotes = true;
										break;
									}
									else {
										nPos = currentLine.IndexOf ('\"', nPos2 + 1);
									}
								}
								else {
									break;
								}
							}
							if (bInsideQuotes) {
								continue;
							}

							// Accepts digits with at most one '.', so 123.456 goes on, while 1.2.3
							// or True stops the loop and is returned unchanged.
							bool bIsNumber = true;
							bool bPoint = false;
							for (int i = 0; i < sFindText.Length; ++i) {
								if (!Char.IsDigit(sFindText[i])) {
									if (sFindText[i] == '.'){ 
										if (!bPoint){ //is there another '.' in this set string?
											bPoint = true;
											continue;  //no, so continue as this can be a valid number like 123.456
										}
										else{ // yes there was one, bIsNumber = false; break could be a set string
											bIsNumber = false;
											break;
										}  
									}
									else {
										bIsNumber = false;
										break;
									}
								}
							}
							if (!bIsNumber){
								break;
							}
							// Searching upward can land on the fraction part of 23.123 or -.234; a
							// '.' just before the hit sends the search on.
							if (searchup){
								if(ts.AnchorColumn > 1 && currentLine[ts.AnchorColumn -2] == '.'){
									// This indicates a number like -.234 which is a legal number, but what we found is 23.123 which is not a legal number
									continue;
								}

							}
							// A '-' just before the number is pulled into the selection: the
							// anchor moves one column left and the selection is extended back to
							// the old end, so 5 in x = -5 becomes -5.
							if (ts.AnchorColumn > 1 && currentLine[ts.AnchorColumn -2] == '-') {
								int new_offset = ts.ActivePoint.LineCharOffset;
								ts.MoveToLineAndOffset(ts.ActivePoint.Line, ts.AnchorColumn - 1, false);
								ts.MoveToLineAndOffset(ts.ActivePoint.Line, new_offset, true);
							}
							break;
						}
						break;
					}
					// Reached only for hits on comment lines, since every code-line path above
					// breaks or continues; two such hits in a row on one line end the search with
					// nothing selected.
					if (lastFind == -1) {
						lastFind = ts.ActivePoint.Line;						
					}
					else if (lastFind == ts.ActivePoint.Line) {
						ts.Collapse();
						bFound = false;
						break;
					}
				}
				if (bFound) {
					retval = ts.Text;
				}
			}
			return retval;
		}

		/// <summary>
		/// Replaces text in the active script with a lookup on columnName. When addToDatapool is
		/// set, the value is also written to that column and the datapool is saved and unloaded. The
		/// datapool file is loaded again when its path differs from the last one used or after that
		/// unload.
		/// </summary>
		public void Replace (String datapoolFile, String text, String columnName, bool addToDatapool)
		{
			DatapoolFactory dpFactory = DatapoolFactory.Get();
			int nVarCheck;
			IDatapoolEquivalenceClass ec = null;
			IDatapoolRecord record = null;
			if ((loadedDatapoolFile == null && datapoolFile != null) || !loadedDatapoolFile.Equals(datapoolFile)) {
				loadedDatapoolFile = datapoolFile;
				dpFile = new FileInfo (datapoolFile);
				if(dpFactory != null)
				{
					ftData = dpFactory.Load (dpFile, true);
				}
			}
			EnvDTE.Document doc = dte.ActiveDocument;
			EnvDTE.TextDocument scriptText = (TextDocument)doc.Object ("TextDocument");
			EnvDTE.TextSelection selection = scriptText.Selection;
			String replaceWhat = selection.Text;
			// When the selection is not already text, the first match of text is selected before
			// the replacement.
			if (replaceWhat == "" || replaceWhat != text) {
				selection.FindText (text, 0);
			}
			selection.ReplaceText (text, GetDpCall(text, columnName), 0);
			// Strips the literal down to the stored value: "x"c becomes "x" and then x, and "abc"
			// becomes abc.
			if (text.StartsWith("\"") && text.EndsWith("\"c")) {
				text = text.TrimEnd(new char[] {'c'});
			}
			if (text.StartsWith("\"") && text.EndsWith("\"")) {
				text = text.Trim (new char[] {'"'});
			}
			if (addToDatapool) {
				if (ftData != null) {       
					nVarCheck = ftData.GetVariableIndex (columnName);
					int nVarCount = ftData.GetVariableCount ();   
					// A datapool with no equivalence class gets one appended before the default
					// class is looked up.
					if (ftData.GetEquivalenceClassCount () == 0) {
						ftData.AppendEquivalenceClass (ftData.ConstructEquivalenceClass ());
					}
					int nEC = ftData.GetDefaultEquivalenceClassIndex ();
					if (nEC > -1) {
						ec = ftData.GetEquivalenceClass (nEC);
					}
					if (ec != null) {
						int nRecordCount = ec.GetRecordCount ();
						// A new column gets the value in every existing record, or in one new
						// record when there are none.
						if (nVarCheck == -1) {
							IDatapoolVariable dpV = null;                        
							dpV = ftData.ConstructVariable ();                        
							dpV.SetName (columnName);
							ftData.AppendVariable (dpV);
							nVarCount++;
							nVarCheck = ftData.GetVariableIndex (columnName);
							if (nRecordCount == 0) {									
								record = ec.ConstructRecord (null);
								ec.AppendRecord (record);
								record.GetCell (nVarCheck).SetCellValue (text);
							} else {
								for (int i = 0; i < nRecordCount; ++i) {
									record = ec.GetRecord (i);
									record.GetCell (nVarCheck).SetCellValue (text);
								}
							}
						}
						else
						{
							// For an existing column, a copy of the last record is appended with
							// this column set to text; with no records, nothing is written.
							if(nRecordCount > 0){
								IDatapoolRecord currentRecord = ec.GetRecord (nRecordCount-1);
								int cellcount = currentRecord.GetCellCount();
								object[] clonedcells = new object[cellcount];
								for(int i =0;i<cellcount;i++){
									clonedcells[i] = RegisteredConverters.Copy(currentRecord.GetCell(i).GetCellValue());
								} 
								record = ec.ConstructRecord (clonedcells);
								ec.AppendRecord (record);
								record.GetCell (nVarCheck).SetCellValue (text);
							}
						}
					}
				}
				// Save and unload follow every addToDatapool call, and clearing loadedDatapoolFile
				// forces the next Replace to load the file again.
				if (dpFactory != null)
				{
					dpFactory.Save (ftData);
					dpFactory.Unload (ftData);
					loadedDatapoolFile = null;
				}
			}	
		}

		/// <summary>
		/// Picks the lookup call from the literal's form, checked in this order: "x"c gives DpChar,
		/// a quoted string DpString, true or false in any case DpBoolean, text with a '.' after its
		/// first character DpDouble, and anything else DpLong. Example: 3.5 with column Qty gives
		/// DpDouble("Qty").
		/// </summary>
		private string GetDpCall (String text, String dpColumnName) 
		{
			String theFunc = ""; 
			if (text.StartsWith("\"")&& text.EndsWith("\"c")) {
				theFunc = "DpChar(\""+ dpColumnName+"\")";
			}
			else if (text.StartsWith("\"")&& text.EndsWith("\"")) {  
				theFunc = "DpString(\""+ dpColumnName+"\")";

			}
			else if (text.ToLower() == "true" || text.ToLower() == "false") {
				theFunc = "DpBoolean(\""+ dpColumnName+"\")";
			}
			else if (text.IndexOf(".") > 0) {
				theFunc = "DpDouble(\""+ dpColumnName+"\")";
			}
			else 
			{
  				theFunc = "DpLong(\""+ dpColumnName+"\")";            	
			}
            return theFunc;
		}
	}

}
