// Stand-in for Visual Studio's text editor: the open documents, each a text buffer read from its
// file, with its selection, edit points and search. Lines and offsets are 1-based as in Visual
// Studio. Patterns searched as regular expressions are in the editor's old syntax, read here as:
// :q a quoted string, :n a number, < and > the start and end of a word.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using EnvDTE;

namespace StandIn.VisualStudio
{
	internal sealed class Documents
	{
		private readonly DevEnv ide;
		private readonly List<Document> list = new List<Document>();
		// The documents in the order they were activated, the active one last.
		private readonly List<Document> activated = new List<Document>();

		public Documents(DevEnv ide)
		{
			this.ide = ide;
		}

		internal Document Active
		{
			get { return activated.Count == 0 ? null : activated[activated.Count - 1]; }
		}

		internal Document Open(string fileName)
		{
			foreach (Document open in list)
			{
				if (DevEnv.Normalize(open.FullName) == DevEnv.Normalize(fileName))
					return open;
			}
			Document document = new Document(ide, fileName);
			list.Add(document);
			return document;
		}

		internal void Activate(Document document)
		{
			activated.Remove(document);
			activated.Add(document);
		}

		internal void Close(Document document)
		{
			list.Remove(document);
			activated.Remove(document);
			if (ide.activeWindow == document.Window)
				ide.activeWindow = Active == null ? null : Active.Window;
		}

		public int Count
		{
			get { return list.Count; }
		}

		public Document Item(object index)
		{
			if (index is int && (int)index >= 1 && (int)index <= list.Count)
				return list[(int)index - 1];
			foreach (Document document in list)
			{
				if (document.Name.Equals(index) || document.FullName.Equals(index))
					return document;
			}
			throw new ArgumentException("Invalid index: " + index);
		}

		public IEnumerator GetEnumerator()
		{
			List<EnvDTE.Document> documents = new List<EnvDTE.Document>();
			foreach (Document document in list)
				documents.Add(ComProxy.Wrap<EnvDTE.Document>(document));
			return documents.GetEnumerator();
		}
	}

	internal sealed class Document
	{
		private readonly DevEnv ide;
		private readonly string fullName;
		private readonly Encoding encoding;
		internal readonly TextSelection selection;
		internal readonly Window Window;
		internal string Text;
		private bool saved = true;

		public Document(DevEnv ide, string fullName)
		{
			this.ide = ide;
			this.fullName = fullName;
			using (StreamReader reader = new StreamReader(fullName, new UTF8Encoding(false), true))
			{
				Text = reader.ReadToEnd();
				encoding = reader.CurrentEncoding;
			}
			selection = new TextSelection(this);
			Window = new Window(ide, Name, null, this);
		}

		public string FullName
		{
			get { return fullName; }
		}

		public string Name
		{
			get { return DevEnv.FileName(fullName); }
		}

		public bool Saved
		{
			get { return saved; }
		}

		public DteObject DTE
		{
			get { return ide.dte; }
		}

		public ProjectItem ProjectItem
		{
			get
			{
				Project project = ide.solution.ProjectOf(fullName);
				return project == null ? null : new ProjectItem(project);
			}
		}

		public object Selection
		{
			get { return ComProxy.Wrap<EnvDTE.TextSelection>(selection); }
		}

		public object Object(string modelKind)
		{
			return modelKind == "TextDocument" ? ComProxy.Wrap<EnvDTE.TextDocument>(new TextDocument(this, selection)) : null;
		}

		public vsSaveStatus Save(string fileName)
		{
			File.WriteAllText(String.IsNullOrEmpty(fileName) ? fullName : fileName, Text, encoding);
			saved = true;
			return vsSaveStatus.vsSaveSucceeded;
		}

		public void Close(vsSaveChanges save)
		{
			// In this stub, closing with vsSaveChangesPrompt throws, where Visual Studio would ask
			// the user whether to save.
			if (save == vsSaveChanges.vsSaveChangesPrompt)
				throw new NotImplementedException("vsSaveChangesPrompt");
			if (save == vsSaveChanges.vsSaveChangesYes)
				Save(fullName);
			ide.documents.Close(this);
		}

		public void Activate()
		{
			Window.Activate();
		}

		// The buffer

		private List<int> LineStarts()
		{
			List<int> starts = new List<int>();
			starts.Add(0);
			for (int i = 0; i < Text.Length; i++)
			{
				if (Text[i] == '\r' && i + 1 < Text.Length && Text[i + 1] == '\n')
					i++;
				if (Text[i] == '\r' || Text[i] == '\n')
					starts.Add(i + 1);
			}
			return starts;
		}

		internal int LineCount
		{
			get { return LineStarts().Count; }
		}

		internal int LineOf(int offset)
		{
			List<int> starts = LineStarts();
			int line = 1;
			while (line < starts.Count && starts[line] <= offset)
				line++;
			return line;
		}

		internal int LineStart(int line)
		{
			return LineStarts()[line - 1];
		}

		/// <summary>The offset of the line's end, before its line break.</summary>
		internal int LineEnd(int line)
		{
			int end = LineStart(line);
			while (end < Text.Length && Text[end] != '\r' && Text[end] != '\n')
				end++;
			return end;
		}

		internal int Offset(int line, int lineCharOffset)
		{
			if (line < 1 || line > LineCount || lineCharOffset < 1 || lineCharOffset - 1 > LineEnd(line) - LineStart(line))
				throw new ArgumentException("Line " + line + ", offset " + lineCharOffset + " is not in the document");
			return LineStart(line) + lineCharOffset - 1;
		}

		internal void Edit(int start, int end, string text)
		{
			Text = Text.Substring(0, start) + text + Text.Substring(end);
			saved = false;
			selection.Shift(start, end, text.Length);
		}

		/// <summary>
		/// The match of the pattern nearest after from (or before it, backwards), or, wrapping, the
		/// first (last) in the document; null if none.
		/// </summary>
		internal Match Search(string pattern, int options, int from, bool wrap)
		{
			bool backwards = (options & (int)vsFindOptions.vsFindOptionsBackwards) != 0;
			List<Match> matches = Matches(pattern, options, 0, Text.Length);
			Match found = null;
			foreach (Match match in matches)
			{
				if (backwards ? match.Index < from : match.Index >= from && found == null)
					found = match;
			}
			if (found == null && wrap && matches.Count > 0)
				found = backwards ? matches[matches.Count - 1] : matches[0];
			return found;
		}

		internal List<Match> Matches(string pattern, int options, int start, int end)
		{
			bool regularExpression = (options & (int)vsFindOptions.vsFindOptionsRegularExpression) != 0;
			bool matchCase = (options & (int)vsFindOptions.vsFindOptionsMatchCase) != 0;
			bool wholeWord = (options & (int)vsFindOptions.vsFindOptionsMatchWholeWord) != 0;
			Regex regex = new Regex(regularExpression ? Translate(pattern) : Regex.Escape(pattern),
				matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
			List<Match> matches = new List<Match>();
			foreach (Match match in regex.Matches(Text))
			{
				if (match.Length > 0 && match.Index >= start && match.Index + match.Length <= end
					&& (!wholeWord || IsWholeWord(match.Index, match.Index + match.Length)))
					matches.Add(match);
			}
			return matches;
		}

		/// <summary>Replaces the matches between start and end; gives how many there were.</summary>
		internal int Replace(string pattern, string replacement, int options, int start, int end)
		{
			List<Match> matches = Matches(pattern, options, start, end);
			for (int i = matches.Count - 1; i >= 0; i--)
				Edit(matches[i].Index, matches[i].Index + matches[i].Length, replacement);
			return matches.Count;
		}

		// A match is a whole word when it neither starts nor ends inside a word.
		private bool IsWholeWord(int start, int end)
		{
			return (start == 0 || !(IsWordChar(Text[start - 1]) && IsWordChar(Text[start])))
				&& (end == Text.Length || !(IsWordChar(Text[end - 1]) && IsWordChar(Text[end])));
		}

		private static bool IsWordChar(char c)
		{
			return Char.IsLetterOrDigit(c) || c == '_';
		}

		/// <summary>Turns a pattern in the editor's old syntax into a .NET regular expression.</summary>
		internal static string Translate(string pattern)
		{
			// Only backslash escapes, :q, :n, < and > are translated. Every other character goes
			// into the .NET pattern unchanged, including other constructs of the editor's old
			// syntax such as braces for tagged expressions.
			StringBuilder regex = new StringBuilder();
			for (int i = 0; i < pattern.Length; i++)
			{
				char c = pattern[i];
				char next = i + 1 < pattern.Length ? pattern[i + 1] : '\0';
				if (c == '\\' && next != '\0')
				{
					regex.Append(c).Append(next);
					i++;
				}
				else if (c == ':' && next == 'q')
				{
					regex.Append("(?:\"[^\"\\r\\n]*\"|'[^'\\r\\n]*')");
					i++;
				}
				else if (c == ':' && next == 'n')
				{
					regex.Append(@"(?:[0-9]+\.[0-9]*|[0-9]*\.[0-9]+|[0-9]+)");
					i++;
				}
				else if (c == '<')
					regex.Append(@"\b(?=\w)");
				else if (c == '>')
					regex.Append(@"\b(?<=\w)");
				else
					regex.Append(c);
			}
			return regex.ToString();
		}
	}

	internal sealed class ProjectItem
	{
		private readonly Project project;

		public ProjectItem(Project project)
		{
			this.project = project;
		}

		public Project ContainingProject
		{
			get { return project; }
		}
	}

	internal sealed class TextDocument
	{
		private readonly Document document;
		private readonly TextSelection selection;

		public TextDocument(Document document, TextSelection selection)
		{
			this.document = document;
			this.selection = selection;
		}

		public TextSelection Selection
		{
			get { return selection; }
		}

		public Point StartPoint
		{
			get { return new Point(document, 0); }
		}

		public Point EndPoint
		{
			get { return new Point(document, document.Text.Length); }
		}

		/// <summary>
		/// This stub ignores tags and always searches the whole document. Visual Studio's
		/// ReplacePattern can return the tagged subexpressions' ranges through tags.
		/// </summary>
		public bool ReplacePattern(string pattern, string replacement, int options, ref object tags)
		{
			return document.Replace(pattern, replacement, options, 0, document.Text.Length) > 0;
		}
	}

	/// <summary>A place in a document: stands behind EditPoint, VirtualPoint and TextPoint.</summary>
	internal sealed class Point
	{
		private readonly Document document;
		internal int offset;

		public Point(Document document, int offset)
		{
			this.document = document;
			this.offset = offset;
		}

		public int Line
		{
			get { return document.LineOf(offset); }
		}

		public int LineCharOffset
		{
			get { return offset - document.LineStart(Line) + 1; }
		}

		public int LineLength
		{
			get { return document.LineEnd(Line) - document.LineStart(Line); }
		}

		public bool AtEndOfDocument
		{
			get { return offset == document.Text.Length; }
		}

		public Point CreateEditPoint()
		{
			return new Point(document, offset);
		}

		public void StartOfDocument()
		{
			offset = 0;
		}

		public void StartOfLine()
		{
			offset = document.LineStart(Line);
		}

		public void EndOfLine()
		{
			offset = document.LineEnd(Line);
		}

		public void LineUp(int count)
		{
			MoveLines(-count);
		}

		public void LineDown(int count)
		{
			MoveLines(count);
		}

		// Keeps the offset in the line where the line is long enough; past the first or the last
		// line it goes to the start or the end of the document.
		private void MoveLines(int count)
		{
			int line = Line + count;
			int column = LineCharOffset;
			if (line < 1)
				offset = 0;
			else if (line > document.LineCount)
				offset = document.Text.Length;
			else
				offset = Math.Min(document.LineStart(line) + column - 1, document.LineEnd(line));
		}

		public void MoveToLineAndOffset(int line, int lineCharOffset)
		{
			offset = document.Offset(line, lineCharOffset);
		}

		private int End(object pointOrCount)
		{
			Point point = pointOrCount as Point;
			if (point != null)
				return point.offset;
			return Math.Max(0, Math.Min(document.Text.Length, offset + (int)pointOrCount));
		}

		public string GetText(object pointOrCount)
		{
			int end = End(pointOrCount);
			return document.Text.Substring(Math.Min(offset, end), Math.Abs(end - offset));
		}

		public void Insert(string text)
		{
			document.Edit(offset, offset, text);
			offset += text.Length;
		}

		/// <summary>
		/// flags is ignored here. In Visual Studio these vsEPReplaceTextOptions flags can keep
		/// markers, normalize line breaks or format the new text.
		/// </summary>
		public void ReplaceText(object pointOrCount, string text, int flags)
		{
			int end = End(pointOrCount);
			int start = Math.Min(offset, end);
			document.Edit(start, Math.Max(offset, end), text);
			offset = start + text.Length;
		}

		/// <summary>Moves to the start of the next match, if any; endPoint gets its end.</summary>
		public bool FindPattern(string pattern, int options, ref Point endPoint, ref object tags)
		{
			// In this stub tags is never filled, unlike Visual Studio, which returns the tagged
			// subexpressions' ranges through it.
			Match match = document.Search(pattern, options, offset, false);
			if (match == null)
				return false;
			offset = match.Index;
			endPoint = new Point(document, match.Index + match.Length);
			return true;
		}
	}

	internal sealed class TextSelection
	{
		private readonly Document document;
		private int anchor;
		private int active;

		public TextSelection(Document document)
		{
			this.document = document;
		}

		private int Start
		{
			get { return Math.Min(anchor, active); }
		}

		private int End
		{
			get { return Math.Max(anchor, active); }
		}

		internal void Shift(int start, int end, int length)
		{
			anchor = Shifted(anchor, start, end, length);
			active = Shifted(active, start, end, length);
		}

		private static int Shifted(int offset, int start, int end, int length)
		{
			if (offset <= start)
				return offset;
			if (offset >= end)
				return offset + length - (end - start);
			return start + length;
		}

		public Point TopPoint
		{
			get { return new Point(document, Start); }
		}

		public Point ActivePoint
		{
			get { return new Point(document, active); }
		}

		public int AnchorColumn
		{
			get { return new Point(document, anchor).LineCharOffset; }
		}

		public bool IsEmpty
		{
			get { return anchor == active; }
		}

		public string Text
		{
			get { return document.Text.Substring(Start, End - Start); }
			set
			{
				int start = Start;
				document.Edit(start, End, value);
				anchor = active = start + value.Length;
			}
		}

		/// <summary>Goes to the start of the line; selecting takes in the line up to its break.</summary>
		public void GotoLine(int line, bool select)
		{
			anchor = document.Offset(line, 1);
			active = select ? document.LineEnd(line) : anchor;
		}

		public void MoveToLineAndOffset(int line, int lineCharOffset, bool extend)
		{
			active = document.Offset(line, lineCharOffset);
			if (!extend)
				anchor = active;
		}

		public void MoveToPoint(Point point, bool extend)
		{
			active = point.offset;
			if (!extend)
				anchor = active;
		}

		public void Collapse()
		{
			anchor = active;
		}

		public void CharLeft(bool extend, int count)
		{
			for (int i = 0; i < count && active > 0; i++)
				active -= active > 1 && document.Text[active - 2] == '\r' && document.Text[active - 1] == '\n' ? 2 : 1;
			if (!extend)
				anchor = active;
		}

		/// <summary>Selects the next match after the selection (or before it, backwards), wrapping.</summary>
		public bool FindText(string pattern, int options)
		{
			bool backwards = (options & (int)vsFindOptions.vsFindOptionsBackwards) != 0;
			Match match = document.Search(pattern, options, backwards ? Start : End, true);
			if (match == null)
				return false;
			anchor = match.Index;
			active = match.Index + match.Length;
			return true;
		}

		/// <summary>Replaces the matches inside the selection, which then holds the new text.</summary>
		public bool ReplaceText(string pattern, string replacement, int options)
		{
			int start = Start;
			int length = document.Text.Length;
			int end = End;
			int count = document.Replace(pattern, replacement, options, start, end);
			anchor = start;
			active = end + document.Text.Length - length;
			return count > 0;
		}
	}

	/// <summary>The Find dialog's settings, searching the active document.</summary>
	internal sealed class Find
	{
		private readonly DevEnv ide;

		public Find(DevEnv ide)
		{
			this.ide = ide;
		}

		public string FindWhat { get; set; }
		public vsFindTarget Target { get; set; }
		public bool MatchCase { get; set; }
		public bool MatchWholeWord { get; set; }
		public bool Backwards { get; set; }
		public bool MatchInHiddenText { get; set; }
		public vsFindPatternSyntax PatternSyntax { get; set; }
		public vsFindAction Action { get; set; }

		/// <summary>Selects the match in the active document.</summary>
		public vsFindResult Execute()
		{
			// This stub throws for other targets, other actions and wildcard patterns, all of
			// which Visual Studio's Find carries out. MatchInHiddenText is ignored here.
			if (Target != vsFindTarget.vsFindTargetCurrentDocument || Action != vsFindAction.vsFindActionFind
				|| PatternSyntax == vsFindPatternSyntax.vsFindPatternSyntaxWildcards)
				throw new NotImplementedException("Find of this kind is not in the Visual Studio stand-in");
			Document document = ide.documents.Active;
			int options = (MatchCase ? (int)vsFindOptions.vsFindOptionsMatchCase : 0)
				| (MatchWholeWord ? (int)vsFindOptions.vsFindOptionsMatchWholeWord : 0)
				| (Backwards ? (int)vsFindOptions.vsFindOptionsBackwards : 0)
				| (PatternSyntax == vsFindPatternSyntax.vsFindPatternSyntaxRegExpr ? (int)vsFindOptions.vsFindOptionsRegularExpression : 0);
			if (document == null || !document.selection.FindText(FindWhat, options))
				return vsFindResult.vsFindResultNotFound;
			return vsFindResult.vsFindResultFound;
		}
	}
}
