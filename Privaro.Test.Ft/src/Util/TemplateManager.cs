using System;
using System.IO;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The templates a datastore's new scripts are written from, one per type and language: the
	/// datastore's own copy (resources\templates\vb\Script.tpl) where the user has stored one, the
	/// built-in default otherwise. In a template, %script:name% stands for the script's class,
	/// %helper:name% for its helper class, and %script:namespace_begin% and
	/// %script:namespace_end% for the lines that open and close its namespace.
	/// </summary>
	public class TemplateManager
	{
		internal const string SCRIPT = "Script";

		private static readonly string[] types = { SCRIPT };

		private const string VB_SCRIPT =
			"Imports System\nImports Privaro.Test.Ft\nImports Privaro.Test.Ft.Script\nImports Privaro.Test.Ft.Vp\n"
			+ "Imports Privaro.Test.Ft.Object.Interfaces\n\n%script:namespace_begin%\n"
			+ "''' <summary>\n''' Description   : Functional Test Script\n''' </summary>\n"
			+ "Public Class %script:name%\n\tInherits %helper:name%\n\n"
			+ "\tPublic Function TestMain(ByVal args() As Object) As Object\n\t\t' TODO Insert code here\n"
			+ "\t\tReturn Nothing\n\tEnd Function\nEnd Class\n%script:namespace_end%\n";

		private const string CS_SCRIPT =
			"using System;\nusing Privaro.Test.Ft;\nusing Privaro.Test.Ft.Script;\nusing Privaro.Test.Ft.Vp;\n"
			+ "using Privaro.Test.Ft.Object.Interfaces;\n\n%script:namespace_begin%\n"
			+ "/// <summary>\n/// Description   : Functional Test Script\n/// </summary>\n"
			+ "public class %script:name% : %helper:name%\n{\n"
			+ "\tpublic object TestMain(object[] args)\n\t{\n\t\t// TODO Insert code here\n"
			+ "\t\treturn null;\n\t}\n}\n%script:namespace_end%\n";

		private readonly string datastore;
		private readonly string language;
		private int next;

		public TemplateManager(string datastore, string language)
		{
			this.datastore = datastore;
			this.language = FileManager.GetScriptLanguageSuffix(language);
		}

		public string GetFirstTemplateType()
		{
			next = 0;
			return GetNextTemplateType();
		}

		/// <summary>The next type; null after the last.</summary>
		public string GetNextTemplateType()
		{
			return next < types.Length ? types[next++] : null;
		}

		/// <summary>The datastore's template of the type, or the built-in one when it has none.</summary>
		public string GetTemplateText(string type)
		{
			FileInfo file = GetDatastoreFile(type);
			return file.Exists ? File.ReadAllText(file.FullName) : GetDefaultTemplateText(type);
		}

		/// <summary>The built-in template of the type; "" for a type there is none of.</summary>
		public string GetDefaultTemplateText(string type)
		{
			if (type != SCRIPT)
				return "";
			return language == "cs" ? CS_SCRIPT : VB_SCRIPT;
		}

		/// <summary>
		/// The datastore's file for the template of the type, written from the built-in template
		/// first if the datastore has none yet, so that it can be opened.
		/// </summary>
		public FileInfo GetTemplateFile(string type)
		{
			FileInfo file = GetDatastoreFile(type);
			if (!file.Exists)
				StoreTemplate(file, GetDefaultTemplateText(type));
			file.Refresh();
			return file;
		}

		public void StoreTemplate(FileInfo file, string content)
		{
			try
			{
				Directory.CreateDirectory(file.DirectoryName);
				File.WriteAllText(file.FullName, content);
			}
			catch (Exception e)
			{
				throw new RationalTestException(Message.Fmt("definitionfile.unwritable", file.FullName), e);
			}
		}

		private FileInfo GetDatastoreFile(string type)
		{
			return new FileInfo(FileManager.ToPath(datastore, FileManager.RESOURCES + "\\templates\\" + language + "\\" + type + ".tpl"));
		}
	}
}
