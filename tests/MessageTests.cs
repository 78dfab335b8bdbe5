/*
 * Checks the message catalogue against every call that formats a message in the product's sources,
 * and checks what formatting produces. The scan reads each C# file under the listed folders,
 * blanks its comments, finds each Message.Fmt call, splits its arguments, and compares the key and
 * the argument count with the catalogue text. MaskComments and SplitArguments both rely on
 * SkipLiteral, so a comment marker, comma or bracket inside a string or char literal is neither
 * masked nor counted. Every problem found is collected, so one failure lists them all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Privaro.Test.Ft.Util;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	public class MessageTests
	{
		/// <summary>
		/// Folder names relative to the repository root that FindRepositoryRoot locates; every *.cs
		/// file below them is scanned.
		/// </summary>
		private static readonly string[] SourceFolders = { "part", "Superscript", "Privaro.Test.Ft.VisualStudio" };

		[Fact]
		public void CatalogueHoldsEveryKeyTheSourcesPassWithNoMoreArgumentsThanTheyPass()
		{
			string root = FindRepositoryRoot();
			List<string> faults = new List<string>();
			int calls = 0;
			foreach (string folder in SourceFolders)
			{
				foreach (string file in Directory.GetFiles(Path.Combine(root, folder), "*.cs", SearchOption.AllDirectories))
				{
					string relative = file.Substring(root.Length + 1);
					// Build output under bin or obj is skipped, so generated copies of the sources
					// are not scanned.
					if (relative.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar)
						|| relative.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar))
						continue;
					// Masking keeps the text's length and its newlines, so match indexes and the
					// location computed below still point into the real file.
					string code = MaskComments(File.ReadAllText(file));
					foreach (Match call in Regex.Matches(code, @"\bMessage\s*\.\s*Fmt\s*\("))
					{
						calls++;
						List<string> args = SplitArguments(code, call.Index + call.Length);
						// The location is the path plus the number of '\n'-separated pieces before
						// the call, so a call that comes after two newlines is reported as path:3.
						string where = relative + ":" + (code.Substring(0, call.Index).Split('\n').Length);
						// Only a plain quoted literal with no quote or backslash inside counts as
						// a key; @"k", a concatenation or a constant is reported rather than
						// looked up.
						if (args.Count == 0 || !Regex.IsMatch(args[0], "^\"[^\"\\\\]*\"$"))
						{
							faults.Add(where + ": key is not a literal");
							continue;
						}
						string key = args[0].Trim('"');
						string text = Message.Fmt(key);
						// A key the catalogue lacks comes back from Fmt unchanged, which is how a
						// missing key is recognised here.
						if (text == key)
						{
							faults.Add(where + ": " + key + " is missing");
							continue;
						}
						foreach (Match placeholder in Regex.Matches(text, @"\{(\d+)"))
						{
							// Each {n} needs n below the count of arguments after the key: for
							// text with {0} and {1} and a call Fmt("k", x), args.Count is 2, so
							// {1} gives 1 >= 1 and is reported.
							if (int.Parse(placeholder.Groups[1].Value) >= args.Count - 1)
								faults.Add(where + ": " + key + " uses " + placeholder.Value + "} but gets " + (args.Count - 1) + " argument(s)");
						}
					}
				}
			}
			// Guards against a scan that found nothing, so a wrong root or pattern cannot pass
			// with zero faults.
			Assert.NotEqual(0, calls);
			Assert.True(faults.Count == 0, String.Join("\n", faults.ToArray()));
		}

		[Fact]
		public void FmtFillsTheArgumentsAndBreaksLines()
		{
			// No '{' left means every placeholder was filled; the second key's text is expected to
			// hold a line break.
			string text = Message.Fmt("vs.refreshdatastoresaction.dup.ds.connections", "First", "Second");
			Assert.Contains("First", text);
			Assert.Contains("Second", text);
			Assert.DoesNotContain("{", text);
			Assert.Contains("\n", Message.Fmt("rftvsnet.deleteaction.confirmccsnapshot", "Script1.vb"));
		}

		private static string FindRepositoryRoot()
		{
			// CodeBase, not Location: the runner may shadow-copy the assembly elsewhere.
			DirectoryInfo dir = new FileInfo(new Uri(typeof(MessageTests).Assembly.CodeBase).LocalPath).Directory;
			// Climbs from the assembly's folder until the solution file is found.
			while (!File.Exists(Path.Combine(dir.FullName, "Privaro.Test.Ft.sln")))
				dir = dir.Parent;
			return dir.FullName;
		}

		/// <summary>
		/// The source with its comments blanked out and its string and char literals kept, so that
		/// a commented-out call is not counted and a literal's commas and parentheses stay inside it.
		/// </summary>
		private static string MaskComments(string source)
		{
			StringBuilder code = new StringBuilder(source);
			int i = 0;
			while (i < source.Length)
			{
				if (source[i] == '/' && i + 1 < source.Length && (source[i + 1] == '/' || source[i + 1] == '*'))
				{
					int end = source[i + 1] == '/' ? source.IndexOf('\n', i) : source.IndexOf("*/", i + 2) + 2;
					if (end < i + 2)
						end = source.Length;
					for (int j = i; j < end; j++)
						if (code[j] != '\n')
							code[j] = ' ';
					i = end;
				}
				else if (source[i] == '"' || source[i] == '\'')
					i = SkipLiteral(source, i);
				else
					i++;
			}
			return code.ToString();
		}

		/// <summary>The index just past the string or char literal that starts at i.</summary>
		private static int SkipLiteral(string source, int i)
		{
			char quote = source[i];
			// A string is verbatim when an '@' comes right before its opening quote; then a
			// backslash is ordinary and a doubled quote stands for one quote.
			bool verbatim = quote == '"' && i > 0 && source[i - 1] == '@';
			for (int j = i + 1; j < source.Length; j++)
			{
				if (!verbatim && source[j] == '\\')
					j++;
				else if (source[j] == quote)
				{
					if (verbatim && j + 1 < source.Length && source[j + 1] == '"')
						j++;
					else
						return j + 1;
				}
			}
			// An unterminated literal runs to the end of the source.
			return source.Length;
		}

		/// <summary>The top-level arguments of the call whose '(' ends just before start.</summary>
		private static List<string> SplitArguments(string code, int start)
		{
			List<string> args = new List<string>();
			int depth = 0;
			int from = start;
			int i = start;
			while (i < code.Length)
			{
				char c = code[i];
				if (c == '"' || c == '\'')
				{
					i = SkipLiteral(code, i);
					continue;
				}
				// Brackets of any kind nest, so a comma inside a nested call, an indexer or an
				// initializer does not split the argument.
				if (c == '(' || c == '[' || c == '{')
					depth++;
				else if (c == ')' || c == ']' || c == '}')
				{
					// A closing bracket at depth 0 closes the Fmt call itself and ends the scan.
					if (depth == 0)
						break;
					depth--;
				}
				else if (c == ',' && depth == 0)
				{
					args.Add(code.Substring(from, i - from).Trim());
					from = i + 1;
				}
				i++;
			}
			string last = code.Substring(from, i - from).Trim();
			// An empty call gives an empty list, while "a," gives "a" and an empty last argument.
			// For "\"k\", n)" the result is "\"k\"" and "n".
			if (last.Length > 0 || args.Count > 0)
				args.Add(last);
			return args;
		}
	}
}
