using System;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Services
{
	/// <summary>
	/// Creates a script in a datastore: its definition, its own map when it shares none, its
	/// helper and its source, written from the datastore's script template; then, unless it is to
	/// stay empty, the recording of its body.
	/// </summary>
	public class NewScriptService
	{
		private readonly IMessageDialog messageDialog;
		private readonly IIDEModes ideModes;
		private readonly IRational_ide ide;

		public NewScriptService(IMessageDialog messageDialog, IActionMonitor monitor, IIDEModes ideModes, IRational_ide ide)
		{
			this.messageDialog = messageDialog;
			this.ideModes = ideModes;
			this.ide = ide;
		}

		/// <summary>
		/// Creates the script (a dotted name) and returns its definition. An empty map gives the
		/// script its own; an empty datapool or helper superclass names none (the built-in one).
		/// </summary>
		public ScriptDefinition Create(string datastore, string scriptName, string map, string datapool,
			string iteratorClass, string language, bool createEmpty, bool unused, bool reserveCheckout,
			string helperSuperclass, bool fileOverWritten)
		{
			ScriptDefinition definition = new ScriptDefinition(datastore, scriptName, FileManager.GetScriptLanguageSuffix(language));
			scriptName = definition.GetScriptName();
			if (map == null || FileManager.ToRelativeName(map).Length == 0)
			{
				map = definition.GetPrivateMapName();
				TestObjectMap.Store(new TestObjectMap(), new FileInfo(FileManager.ToPath(datastore, map)));
			}
			definition.SetMapName(map);
			definition.SetDatapoolName(datapool);
			definition.SetIteratorClass(iteratorClass);
			definition.SetHelperSuperClass(helperSuperclass == ScriptDefinition.BUILT_IN_SUPERCLASS_CAPTION ? "" : helperSuperclass);
			ScriptDefinition.Store(definition, definition.GetScriptDefinitionFile());
			HelperWriter.Write(definition);

			int dot = scriptName.LastIndexOf('.');
			string className = FileManager.GetBaseName(scriptName);
			string[] namespaceLines = definition.GetLanguage() == "cs"
				? new string[] { "namespace {0}\n{{", "}}" } : new string[] { "Namespace {0}", "End Namespace" };
			string text = new TemplateManager(datastore, definition.GetLanguage()).GetTemplateText(TemplateManager.SCRIPT)
				.Replace("%script:name%", className)
				.Replace("%helper:name%", className + FileManager.GetHelperClassNameSuffix())
				.Replace("%script:namespace_begin%", dot < 0 ? "" : String.Format(namespaceLines[0], scriptName.Substring(0, dot)))
				.Replace("%script:namespace_end%", dot < 0 ? "" : namespaceLines[1]);
			FileInfo source = definition.GetScriptFile();
			Directory.CreateDirectory(source.DirectoryName);
			File.WriteAllText(source.FullName, text);
			if (!createEmpty)
				new RecordIntoService(ideModes, messageDialog, ide).Run(datastore, scriptName, GetBodyLine(text));
			return ScriptDefinition.Load(datastore, scriptName);
		}

		/// <summary>The line (from 1) where TestMain's body starts: the one after its header, or after its opening brace.</summary>
		private static int GetBodyLine(string text)
		{
			string[] lines = text.Split('\n');
			int line = 0;
			while (line < lines.Length && lines[line].IndexOf("TestMain") < 0)
				line++;
			if (line < lines.Length && lines[line].IndexOf('{') < 0)
			{
				int brace = line + 1;
				while (brace < lines.Length && lines[brace].Trim().Length == 0)
					brace++;
				if (brace < lines.Length && lines[brace].Trim() == "{")
					line = brace;
			}
			return Math.Min(line + 2, lines.Length);
		}
	}
}
