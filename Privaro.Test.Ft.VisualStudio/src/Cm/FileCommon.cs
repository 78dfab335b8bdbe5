using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using EnvDTE;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// Summary description for Common.
	/// </summary>
	public class FileCommon
	{
		// Instance of the main control natve API, which
		// tells use everything.
		protected EnvDTE.DTE m_dte = null;
		protected String m_sLocation = null;

		public FileCommon(EnvDTE.DTE dte)
		{
			m_dte = dte;
		}
		public FileCommon(String sLocation)
		{
			m_sLocation = sLocation;
		}

		/// <summary>
		/// Package is one name that comes from the java argument
		/// Namespace is the other.  This function simply converts
		/// the name with respect to Clearcase, which uses the word
		/// namespace in the C++/C# CM plugins
		/// </summary>
		/// <param name="sOldName"></param>
		/// <returns></returns>
		protected String PackageName2Namespace(string sOldName)
		{
			// For example, "a.b.C" gives "a.b", and a name with no dot gives "".
			int nLastPos = sOldName.LastIndexOf('.');
			if(nLastPos != -1)
			{
				return sOldName.Substring(0, nLastPos);
			}
			else
			{
				return "";
			}
		}


		/// <summary>
		/// Package is one name that comes from the java argument
		/// Namespace is the other.  This function simply converts
		/// the name with respect to Clearcase, which uses the word
		/// Class in the C++/C# CM plugins
		/// </summary>
		/// <param name="sOldName"></param>
		/// <returns></returns>
		protected String PackageName2ClassName(string sOldName)
		{
			int nLastPos = sOldName.LastIndexOf('.');
			if(nLastPos != -1)
			{
				// For example, "a.b.C" gives "C", and a name with no dot is returned unchanged.
				return sOldName.Substring(nLastPos + 1, sOldName.Length - (nLastPos + 1));
			}
			else
			{
				return sOldName;
			}
		}


		protected void Save()
		{
			if(m_dte != null)
			{
				// Does nothing when the instance was built from a location, because m_dte is then
				// null.
				Document ActiveDoc = m_dte.ActiveDocument;
				if(ActiveDoc != null)
				{
					// Saves the active document under its own full path.
					ActiveDoc.Save(ActiveDoc.FullName);
				}
			}
		}


		private String ScriptName2ClassName(string sOldScriptName)
		{
			int nLastPos = sOldScriptName.LastIndexOf('.');
			if(nLastPos != -1)
			{
				return sOldScriptName.Substring(nLastPos + 1);
			}
			return sOldScriptName;
		}

		protected void Replace(String searchString, String newString)
		{
			Document ActiveDoc = m_dte.ActiveDocument;
			if(ActiveDoc != null)
			{
				EnvDTE.TextDocument tDoc = (TextDocument)ActiveDoc.Object("TextDocument");
				if(tDoc != null)
				{
					EnvDTE.TextRanges tRanges = null;
					// Matches only whole words, so an old name that is part of a longer identifier
					// is left unchanged.
					tDoc.ReplacePattern(searchString, newString, ((int)EnvDTE.vsFindOptions.vsFindOptionsMatchWholeWord), ref tRanges);
				}
			}
		}

		protected void Append(String sAppend)
		{
			Document ActiveDoc = m_dte.ActiveDocument;
			if(ActiveDoc != null)
			{
				EnvDTE.TextDocument tDoc = (TextDocument)ActiveDoc.Object("TextDocument");
				if(tDoc != null)
				{
					// The text is inserted at the very end of the document.
					EditPoint endEditPoint = tDoc.EndPoint.CreateEditPoint();
					endEditPoint.Insert(sAppend);
				}
			}
		}

		/// <summary>
		/// Appends string to the end of the file without use of the editor
		/// This function has charset issues.	Do not call it unless its
		/// neccessary.
		/// </summary>
		/// <param name="sAppend"></param>
		protected void AppendNoEditor(String sAppend)
		{
			//  UTF-8 encoding without the BOM.
			UTF8Encoding enc = new UTF8Encoding();
			// create stream for magic constant scripts
			StreamReader sr = new StreamReader(m_sLocation, enc);
			sr.BaseStream.Seek(0, SeekOrigin.Begin);
			String sContent = sr.ReadToEnd();
			sr.Close();

			sContent+=sAppend;

			// The file is overwritten with the old content plus the appended text.
			StreamWriter sw = File.CreateText(m_sLocation);
			sw.Write(sContent);
			sw.Close();
		}

		/// <summary>
		/// Replace string without the use of the editor.
		/// This function has charset issues.	Do not call it unless its
		/// neccessary.
		/// </summary>
		/// <param name="searchString"></param>
		/// <param name="newString"></param>
		protected void ReplaceNoEditor(String searchString, String newString)
		{
			//  UTF-8 encoding without the BOM.
			UTF8Encoding enc = new UTF8Encoding();
			// create stream for magic constant scripts
			StreamReader sr = new StreamReader(m_sLocation, enc);
			sr.BaseStream.Seek(0, SeekOrigin.Begin);
			String sContent = sr.ReadToEnd();
			sr.Close();

			// This replace is just looking for spaces nothing else
			String sSrch = " " + searchString + " ";
			String sChng = " " + newString + " ";
			// Three passes replace the name only when a space precedes it and a space, CR or LF
			// follows it. A name at the start of the file is not matched.
			sContent = sContent.Replace(sSrch, sChng);
			
			// This replace is looking for a return after the correct result
			sSrch = " " + searchString + "\r";
			sChng = " " + newString + "\r";
			sContent = sContent.Replace(sSrch, sChng);
			
			// This replace is looking for a return after the correct result
			sSrch = " " + searchString + "\n";
			sChng = " " + newString + "\n";
			sContent = sContent.Replace(sSrch, sChng);
			// CreateText truncates the file and writes it back as UTF-8.
			StreamWriter sw = File.CreateText(m_sLocation);

			sw.Write(sContent);
			sw.Close();
		}
	}
}
