using System;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script.Services;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using StandIn.VisualStudio;

namespace Privaro.Test.Ft.Tests.Assets
{
	/// <summary>
	/// A datastore of its own in a temporary folder, open as a project in the Visual Studio
	/// stand-in, with the add-in's IDE objects over it. Its scripts are made through the model;
	/// what the user picks or records in the application under test is given to the client's
	/// stand-in through user.txt in an install folder of its own.
	/// </summary>
	internal sealed class Workspace
	{
		internal readonly string Datastore = Path.Combine(Path.GetTempPath(), "ft-assets-" + Guid.NewGuid().ToString("N"));
		internal readonly DevEnv Ide;
		private readonly string install;

		internal Workspace()
		{
			new CreateDatastoreService(new UIMessage(), new NullActionMonitor()).register(Datastore, "Assets", false, true);
			Ide = new DevEnv(Datastore);
			new rational_ide(Ide.Dte);
			install = Datastore + "_install";
			Directory.CreateDirectory(install);
			FtClientManager.CreateFtClientManager(install, null, null, null);
		}

		/// <summary>A new script whose template's TODO line the user has made three empty lines for code (15 to 17 at the root).</summary>
		internal ScriptDefinition NewScript(string name)
		{
			ScriptDefinition script = new NewScriptService(null, new NullActionMonitor(), null, null)
				.Create(Datastore, name, "", "", "", "vb", true, false, false, "", false);
			string file = script.GetScriptFile().FullName;
			File.WriteAllText(file, File.ReadAllText(file).Replace("' TODO Insert code here", "\n\t\t\n\t\t"));
			return script;
		}

		/// <summary>
		/// Script1 (or the script named), with the test objects PlaceOrder (a push button) and Name
		/// (a text field) and a properties VP on each (PlaceOrder_standard, Name_standard), as the
		/// VP wizard makes them.
		/// </summary>
		internal ScriptDefinition ScriptWithAssets(string name = "Script1")
		{
			ScriptDefinition script = NewScript(name);
			foreach (string act in new string[] { "PlaceOrder\tGuiTestObject\tPushButton\ttext=Place Order", "Name\tTextGuiTestObject\tText\tname=name" })
			{
				UserDoes(act);
				FtClientManager.GetClient(Datastore, false).InsertVP(script);
			}
			return Load(name);
		}

		/// <summary>The script as the datastore now holds it.</summary>
		internal ScriptDefinition Load(string script)
		{
			return ScriptDefinition.Load(Datastore, script);
		}

		/// <summary>Opens the script's source in the editor, the caret put at the start of the line by Edit.GoTo.</summary>
		internal EnvDTE.Document Open(ScriptDefinition script, int line)
		{
			Ide.Dte.OpenFile(EnvDTE.Constants.vsViewKindPrimary, script.GetScriptFile().FullName).Visible = true;
			Ide.Dte.ExecuteCommand("Edit.GoTo", line.ToString());
			return Ide.Dte.ActiveDocument;
		}

		/// <summary>The text of the active document, as the editor holds it.</summary>
		internal string EditorText()
		{
			EnvDTE.TextDocument text = (EnvDTE.TextDocument) Ide.Dte.ActiveDocument.Object("TextDocument");
			return text.StartPoint.CreateEditPoint().GetText(text.EndPoint);
		}

		/// <summary>What the user does in the application under test next: name, class, role, properties and action of each act.</summary>
		internal void UserDoes(params string[] acts)
		{
			File.WriteAllLines(Path.Combine(install, "user.txt"), acts);
		}

		internal string Helper(string script)
		{
			return File.ReadAllText(Path.Combine(Datastore, "resources", script + "Helper.vb"));
		}

		/// <summary>
		/// What the client's stand-in said it would show while the action ran; a message box the
		/// action opens fails the test instead of waiting for a user.
		/// </summary>
		internal static string Shown(Action action)
		{
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				using (new Ui.ModalDriver())
					action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return output.ToString();
		}
	}
}
