using System;
using System.Collections;
using System.IO;
using System.Text;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// Writes a script's helper class from its definition: the class the script derives from,
	/// itself derived from the helper superclass, with one pair of accessors for each test object
	/// the script uses that its map still holds (the second pair member takes an anchor and flags)
	/// and one pair for each verification point. Every change to a script's test objects, VPs or
	/// superclass rewrites the helper through here.
	/// </summary>
	internal sealed class HelperWriter
	{
		internal const string BUILT_IN_SUPERCLASS = "Privaro.Test.Ft.Script.RationalTestScript";

		private const string IMPORTS = "System|Privaro.Test.Ft|Privaro.Test.Ft.Script|Privaro.Test.Ft.Script.Impl|Privaro.Test.Ft.Vp|Privaro.Test.Ft.Object.Interfaces";

		// per language: import, comment, namespace begin and end, class begin, region begin and end,
		// test-object accessors, VP accessors, constructor and class end
		private static readonly string[] VB = {
			"Imports {0}\n",
			"''' <summary>\n''' Summary description for {0}.\n''' </summary>\n",
			"Namespace {0}\n", "End Namespace\n",
			"Public MustInherit Class {0}\n\tInherits {1}\n",
			"\n#Region \"{0}\"\n", "#End Region\n",
			"\tProtected Function {0}() As {1}\n\t\tReturn New {1}(GetMappedTestObject(\"{0}\"))\n\tEnd Function\n\n"
				+ "\tProtected Function {0}(ByVal anchor As TestObject, ByVal flags As Long) As {1}\n"
				+ "\t\tReturn New {1}(GetMappedTestObject(\"{0}\"), anchor, flags)\n\tEnd Function\n",
			"\tProtected Function {0}VP() As IFtVerificationPoint\n\t\tReturn Vp(\"{0}\")\n\tEnd Function\n\n"
				+ "\tProtected Function {0}VP(ByVal anchor As TestObject) As IFtVerificationPoint\n"
				+ "\t\tReturn Vp(\"{0}\", anchor)\n\tEnd Function\n",
			"\n\tProtected Sub New()\n\t\tCType(Me, IScriptInternal).SetScriptName(\"{0}\")\n\tEnd Sub\nEnd Class\n",
		};

		private static readonly string[] CS = {
			"using {0};\n",
			"/// <summary>\n/// Summary description for {0}.\n/// </summary>\n",
			"namespace {0}\n{{\n", "}}\n",
			"public abstract class {0} : {1}\n{{\n",
			"\t#region {0}\n", "\t#endregion\n",
			"\tprotected {1} {0}()\n\t{{\n\t\treturn new {1}(GetMappedTestObject(\"{0}\"));\n\t}}\n\n"
				+ "\tprotected {1} {0}(TestObject anchor, long flags)\n\t{{\n"
				+ "\t\treturn new {1}(GetMappedTestObject(\"{0}\"), anchor, flags);\n\t}}\n",
			"\tprotected IFtVerificationPoint {0}VP()\n\t{{\n\t\treturn Vp(\"{0}\");\n\t}}\n\n"
				+ "\tprotected IFtVerificationPoint {0}VP(TestObject anchor)\n\t{{\n\t\treturn Vp(\"{0}\", anchor);\n\t}}\n",
			"\n\tprotected {1}() \n\t{{\n\t\t((IScriptInternal) this).SetScriptName(\"{0}\");\n\t}}\n}}\n",
		};

		private HelperWriter()
		{
		}

		internal static void Write(ScriptDefinition definition)
		{
			string[] form = definition.GetLanguage() == "cs" ? CS : VB;
			string scriptName = definition.GetScriptName();
			string className = FileManager.GetBaseName(scriptName);
			string helperName = className + FileManager.GetHelperClassNameSuffix();
			int dot = scriptName.LastIndexOf('.');
			string ns = dot < 0 ? "" : scriptName.Substring(0, dot);
			string superclass = definition.GetHelperSuperClass().Length == 0 ? BUILT_IN_SUPERCLASS : definition.GetHelperSuperClass();

			StringBuilder text = new StringBuilder();
			foreach (string import in IMPORTS.Split('|'))
				text.AppendFormat(form[0], import);
			text.Append("\n").AppendFormat(form[1], helperName);
			if (ns.Length > 0)
				text.AppendFormat(form[2], ns);
			text.AppendFormat(form[4], helperName, superclass);

			ArrayList testObjects = Sorted(definition.GetTestObjectNames());
			text.AppendFormat(form[5], "Object repository mapping code for " + className);
			string separator = "";
			foreach (string name in testObjects)
			{
				MappedTestObject mapped = definition.GetMappedTestObject(name);
				if (mapped != null)
				{
					text.Append(separator).AppendFormat(form[7], name, mapped.GetTestObjectClass());
					separator = "\n";
				}
			}
			text.Append(form[6]);

			ArrayList vps = Sorted(definition.GetVpNames());
			if (vps.Count > 0)
			{
				text.Append("\n").AppendFormat(form[5], "Object repository mapping code for " + className + " verification points");
				for (int i = 0; i < vps.Count; i++)
					text.Append(i == 0 ? "" : "\n").AppendFormat(form[8], vps[i]);
				text.Append(form[6]);
			}
			text.AppendFormat(form[9], scriptName, helperName);
			if (ns.Length > 0)
				text.AppendFormat(form[3]);

			FileInfo file = definition.GetHelperFile();
			try
			{
				Directory.CreateDirectory(file.DirectoryName);
				File.WriteAllText(file.FullName, text.ToString());
			}
			catch (Exception e)
			{
				throw new RationalTestException(Message.Fmt("definitionfile.unwritable", file.FullName), e);
			}
		}

		private static ArrayList Sorted(IEnumerator names)
		{
			ArrayList list = new ArrayList();
			while (names.MoveNext())
				list.Add(names.Current);
			list.Sort(StringComparer.OrdinalIgnoreCase);
			return list;
		}
	}
}
