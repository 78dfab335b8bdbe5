using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Services
{
	/// <summary>
	/// Creates a script in a datastore: its definition, its own map when it shares none, its
	/// helper and its source, written from the datastore's script template.
	/// </summary>
	public class NewScriptService
	{
		private readonly IMessageDialog messageDialog;
		private readonly IActionMonitor monitor;

		public NewScriptService(IMessageDialog messageDialog, IActionMonitor monitor)
		{
			this.messageDialog = messageDialog;
			this.monitor = monitor;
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
			definition.SetHelperSuperClass(helperSuperclass == ScriptDefinition.BUILT_IN_SUPERCLASS ? "" : helperSuperclass);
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
			return definition;
		}
	}
}
