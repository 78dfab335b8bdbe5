// Stand-in for Visual Studio, which hosts the add-in and cannot run here. DevEnv is the IDE over a
// solution folder: its projects are the datastores' projects (.rftvs files) in that folder, it
// keeps windows, open text documents, the text editor's font settings, and records every command
// it is asked to run (but file.openproject, which adds the project to the solution, File.OpenFile,
// which opens the file in the editor, and Edit.GoTo <line>, which puts the active document's caret
// at the start of the line); once Package is set, Debug.Start and Debug.StartWithoutDebugging also
// run the active script as the IDE's package does. Each other command it says on standard output:
// what it would run and Solution Explorer's selection, or for Help.F1Help the topic it would show.
// A test makes
// one with new DevEnv(folder) and hands its Dte to the add-in's code. Only the members the add-in
// calls are here; ComProxy puts them behind the EnvDTE and VSLangProj interfaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Privaro.Test.Ft.VisualStudio;

namespace StandIn.VisualStudio
{
	public class DevEnv
	{
		private static int nextHandle = 0x10000;

		internal readonly Solution solution;
		internal readonly Window mainWindow;
		internal readonly Find find;
		internal readonly Properties textEditorFonts = new Properties();
		internal readonly Windows windows = new Windows();
		internal readonly UIHierarchy tree;
		internal readonly Documents documents;
		internal Window activeWindow;
		internal readonly DteObject dte;

		/// <summary>The IDE as the add-in sees it.</summary>
		public readonly EnvDTE.DTE Dte;
		/// <summary>The commands run, in order: the name, then a space and the arguments if any.</summary>
		public readonly List<string> Commands = new List<string>();
		/// <summary>The add-in as the IDE's package holds it, once the package has made it.</summary>
		public IRftNet Package;

		public DevEnv(string solutionFolder)
		{
			string[] solutionFiles = Directory.GetFiles(solutionFolder, "*.sln");
			solution = new Solution(solutionFiles.Length > 0 ? solutionFiles[0]
				: Path.Combine(solutionFolder, Path.GetFileName(solutionFolder.TrimEnd('/', '\\')) + ".sln"));
			string[] projectFiles = Directory.GetFiles(solutionFolder, "*.rftvs", SearchOption.AllDirectories);
			Array.Sort(projectFiles, StringComparer.OrdinalIgnoreCase);
			foreach (string projectFile in projectFiles)
				solution.Open(projectFile);
			documents = new Documents(this);
			find = new Find(this);
			mainWindow = new Window(this, "Microsoft Visual Studio", null, null);
			mainWindow.Activate();
			tree = new UIHierarchy(solution);
			windows.Add(EnvDTE.Constants.vsWindowKindSolutionExplorer,
				new Window(this, "Solution Explorer", ComProxy.Wrap<EnvDTE.UIHierarchy>(tree), null));
			windows.Add("{53544C4D-5C18-11D3-AB71-0050040AE094}", new Window(this, "Pending Checkins", null, null));
			windows.Add(EnvDTE.Constants.vsWindowKindObjectBrowser, new Window(this, "Object Browser", null, null));
			textEditorFonts.Add("FontFamily", "Courier New");
			textEditorFonts.Add("FontSize", (short)10);
			LocaleID = 1033;
			Version = "8.0";
			dte = new DteObject(this);
			Dte = ComProxy.Wrap<EnvDTE.DTE>(dte);
		}

		public int LocaleID { get; set; }

		public string Version { get; set; }

		/// <summary>The caption of the window last activated.</summary>
		public string ActiveWindow
		{
			get { return activeWindow == null ? null : activeWindow.Caption; }
		}

		internal static IntPtr NewHandle()
		{
			return new IntPtr(Interlocked.Increment(ref nextHandle));
		}

		internal void Activate(Window window)
		{
			activeWindow = window;
		}

		/// <summary>
		/// Saves the changed documents, builds the active document's project, then runs its script
		/// as the IDE's package does, under the debugger or not: the add-in gives the script
		/// runner's arguments (null when the user cancelled), and sets the IDE's window for the run
		/// and back after it. Nothing runs without a package, when the active document is no file
		/// of a datastore's project, or when its build fails.
		/// </summary>
		internal void RunActiveScript(bool debug)
		{
			Document document = documents.Active;
			Project project = document == null ? null : solution.ProjectOf(document.FullName);
			if (Package == null || project == null)
				return;
			foreach (EnvDTE.Document open in documents)
			{
				if (!open.Saved)
					open.Save("");
			}
			if (!Build(project))
				return;
			string source = document.FullName.Substring(project.Folder.Length + 1);
			string script = Path.ChangeExtension(source, null).Replace('\\', '.').Replace('/', '.');
			Package.SetDebug(debug);
			string arguments = Package.GetRationalFtArguments(project.Folder, script);
			if (arguments == null)
				return;
			Package.SetToPlaybackMode();
			try
			{
				ProcessStartInfo runner = new ProcessStartInfo(Path.Combine(
					Path.GetDirectoryName(typeof(DevEnv).Assembly.Location), "Privaro.Test.Ft.Runner.exe"), arguments);
				runner.UseShellExecute = false;
				// the closed run wizard leaves the screen before the run's snapshot can take it
				System.Windows.Forms.Application.DoEvents();
				using (Process process = Process.Start(runner))
					process.WaitForExit();
			}
			finally
			{
				Package.SetToAfterPlaybackMode();
			}
		}

		/// <summary>
		/// Builds the project with the dotnet SDK against Mono's .NET Framework 4.8 reference
		/// assemblies, printing the build's errors; false when it fails.
		/// </summary>
		private static bool Build(Project project)
		{
			ProcessStartInfo build = new ProcessStartInfo("dotnet", "build \"" + project.FullName
				+ "\" -nologo -v:q -nr:false -p:UseSharedCompilation=false -p:FrameworkPathOverride=/usr/lib/mono/4.8-api");
			build.UseShellExecute = false;
			using (Process process = Process.Start(build))
			{
				process.WaitForExit();
				return process.ExitCode == 0;
			}
		}

		internal static string Normalize(string path)
		{
			return path.Replace('\\', '/').TrimEnd('/').ToLowerInvariant();
		}

		internal static string FileName(string path)
		{
			return path.Substring(path.LastIndexOfAny(new char[] {'/', '\\'}) + 1);
		}

		internal static string Folder(string path)
		{
			int separator = path.LastIndexOfAny(new char[] {'/', '\\'});
			return separator < 0 ? "" : path.Substring(0, separator);
		}
	}

	/// <summary>The IDE's automation object.</summary>
	internal sealed class DteObject
	{
		private readonly DevEnv ide;

		public DteObject(DevEnv ide)
		{
			this.ide = ide;
		}

		public int LocaleID
		{
			get { return ide.LocaleID; }
		}

		public string Version
		{
			get { return ide.Version; }
		}

		public DteObject Application
		{
			get { return this; }
		}

		public Solution Solution
		{
			get { return ide.solution; }
		}

		public Window MainWindow
		{
			get { return ide.mainWindow; }
		}

		public Windows Windows
		{
			get { return ide.windows; }
		}

		public Documents Documents
		{
			get { return ide.documents; }
		}

		public Document ActiveDocument
		{
			get { return ide.documents.Active; }
		}

		public Find Find
		{
			get { return ide.find; }
		}

		public ItemOperations ItemOperations
		{
			get { return new ItemOperations(ide.documents); }
		}

		public object GetObject(string name)
		{
			if (name != "VBProjects")
				throw new ArgumentException(name);
			return ComProxy.Wrap<EnvDTE.Projects>(ide.solution.Projects);
		}

		public Properties get_Properties(string category, string page)
		{
			if (category != "FontsAndColors" || page != "TextEditor")
				throw new ArgumentException(category + " " + page);
			return ide.textEditorFonts;
		}

		/// <summary>Opens the file into a hidden window; making the window visible activates it.</summary>
		public Window OpenFile(string viewKind, string fileName)
		{
			return ide.documents.Open(fileName).Window;
		}

		public void ExecuteCommand(string commandName, string commandArgs)
		{
			if (String.Equals(commandName, "file.openproject", StringComparison.OrdinalIgnoreCase))
			{
				ide.solution.Open(commandArgs.Trim().Trim('"'));
				return;
			}
			if (String.Equals(commandName, "File.OpenFile", StringComparison.OrdinalIgnoreCase))
			{
				new ItemOperations(ide.documents).OpenFile(commandArgs.Trim().Trim('"'), null);
				return;
			}
			if (String.Equals(commandName, "Edit.GoTo", StringComparison.OrdinalIgnoreCase))
			{
				ide.documents.Active.selection.GotoLine(Int32.Parse(commandArgs.Trim()), false);
				return;
			}
			if (commandName == "Help.F1Help")
				Console.WriteLine("[visual studio] would show the help topic " + commandArgs);
			else if (!commandName.StartsWith("Debug.Start"))
				Console.WriteLine("[visual studio] would run " + (commandName + " " + commandArgs).Trim()
					+ (ide.tree.selected == null ? "" : ", with " + ide.tree.selected + " selected in Solution Explorer"));
			ide.Commands.Add(String.IsNullOrEmpty(commandArgs) ? commandName : commandName + " " + commandArgs);
			if (commandName == "Debug.Start" || commandName == "Debug.StartWithoutDebugging")
				ide.RunActiveScript(commandName == "Debug.Start");
		}
	}

	internal sealed class Solution
	{
		private readonly string fileName;
		private readonly Projects projects = new Projects();

		public Solution(string fileName)
		{
			this.fileName = fileName;
		}

		internal string Name
		{
			get { return Path.GetFileNameWithoutExtension(DevEnv.FileName(fileName)); }
		}

		internal void Open(string projectFile)
		{
			if (!File.Exists(projectFile))
				throw new FileNotFoundException(projectFile);
			foreach (Project project in projects.list)
			{
				if (DevEnv.Normalize(project.FullName) == DevEnv.Normalize(projectFile))
					return;
			}
			projects.list.Add(new Project(projectFile));
		}

		/// <summary>The project whose folder holds the file, or null.</summary>
		internal Project ProjectOf(string file)
		{
			string path = DevEnv.Normalize(file);
			foreach (Project project in projects.list)
			{
				if (path.StartsWith(DevEnv.Normalize(project.Folder) + "/"))
					return project;
			}
			return null;
		}

		public string FullName
		{
			get { return fileName; }
		}

		public string FileName
		{
			get { return fileName; }
		}

		public Projects Projects
		{
			get { return projects; }
		}

		public void Remove(Project project)
		{
			projects.list.Remove(project);
		}
	}

	internal sealed class Projects
	{
		internal readonly List<Project> list = new List<Project>();

		public int Count
		{
			get { return list.Count; }
		}

		public Project Item(object index)
		{
			if (index is int && (int)index >= 1 && (int)index <= list.Count)
				return list[(int)index - 1];
			foreach (Project project in list)
			{
				if (project.Name.Equals(index))
					return project;
			}
			throw new ArgumentException("Invalid index: " + index);
		}

		public IEnumerator GetEnumerator()
		{
			List<EnvDTE.Project> projects = new List<EnvDTE.Project>();
			foreach (Project project in list)
				projects.Add(ComProxy.Wrap<EnvDTE.Project>(project));
			return projects.GetEnumerator();
		}
	}

	internal sealed class Project
	{
		private readonly string fileName;
		private readonly Properties properties = new Properties();
		private readonly VSProject vsProject = new VSProject();

		public Project(string fileName)
		{
			this.fileName = fileName;
			properties.Add("RootNamespace", Name);
		}

		internal string Folder
		{
			get { return DevEnv.Folder(fileName); }
		}

		public string Kind
		{
			get { return "{A28023F0-4D3B-4fbf-9E03-5E9DEA7EDDC0}"; }
		}

		public string Name
		{
			get { return Path.GetFileNameWithoutExtension(DevEnv.FileName(fileName)); }
		}

		public string FullName
		{
			get { return fileName; }
		}

		public string FileName
		{
			get { return fileName; }
		}

		public Properties Properties
		{
			get { return properties; }
		}

		public object Object
		{
			get { return ComProxy.Wrap<VSLangProj.VSProject>(vsProject); }
		}
	}

	internal sealed class Properties
	{
		private readonly Dictionary<string, Property> items = new Dictionary<string, Property>();

		internal void Add(string name, object value)
		{
			items[name] = new Property(value);
		}

		public Property Item(object index)
		{
			Property property;
			if (index is string && items.TryGetValue((string)index, out property))
				return property;
			throw new ArgumentException("Invalid index: " + index);
		}
	}

	internal sealed class Property
	{
		public Property(object value)
		{
			Value = value;
		}

		public object Value { get; set; }
	}

	internal sealed class VSProject
	{
		private readonly References references = new References();

		public References References
		{
			get { return references; }
		}
	}

	/// <summary>
	/// A project's references. A reference's identity is its assembly name (the file name without
	/// its extension); Find looks up an identity, and adding an assembly already referenced gives the
	/// reference there is.
	/// </summary>
	internal sealed class References
	{
		internal readonly List<Reference> list = new List<Reference>();

		public int Count
		{
			get { return list.Count; }
		}

		public Reference Item(object index)
		{
			if (index is int && (int)index >= 1 && (int)index <= list.Count)
				return list[(int)index - 1];
			Reference reference = index is string ? Find((string)index) : null;
			if (reference == null)
				throw new ArgumentException("Invalid index: " + index);
			return reference;
		}

		public Reference Find(string identity)
		{
			foreach (Reference reference in list)
			{
				if (String.Equals(reference.Identity, identity, StringComparison.OrdinalIgnoreCase))
					return reference;
			}
			return null;
		}

		public Reference Add(string path)
		{
			Reference reference = Find(Path.GetFileNameWithoutExtension(DevEnv.FileName(path)));
			if (reference == null)
			{
				reference = new Reference(this, path);
				list.Add(reference);
			}
			return reference;
		}
	}

	internal sealed class Reference
	{
		private readonly References references;
		private readonly string path;

		public Reference(References references, string path)
		{
			this.references = references;
			this.path = path;
			CopyLocal = true;
		}

		internal string Identity
		{
			get { return System.IO.Path.GetFileNameWithoutExtension(DevEnv.FileName(path)); }
		}

		public string Path
		{
			get { return path; }
		}

		public bool CopyLocal { get; set; }

		public void Remove()
		{
			references.list.Remove(this);
		}
	}

	internal sealed class Windows
	{
		private readonly Dictionary<string, Window> byKind = new Dictionary<string, Window>(StringComparer.OrdinalIgnoreCase);

		internal void Add(string kind, Window window)
		{
			byKind.Add(kind, window);
		}

		public Window Item(object index)
		{
			Window window;
			if (index is string && byKind.TryGetValue((string)index, out window))
				return window;
			throw new ArgumentException("Invalid index: " + index);
		}
	}

	/// <summary>A window: the main window, a tool window, or the window of an open document.</summary>
	internal sealed class Window
	{
		private readonly DevEnv ide;
		private readonly object content;
		private readonly IntPtr handle = DevEnv.NewHandle();
		internal readonly string Caption;
		internal readonly Document Document;
		private bool visible;

		public Window(DevEnv ide, string caption, object content, Document document)
		{
			this.ide = ide;
			this.content = content;
			Caption = caption;
			Document = document;
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				if (value && Document != null)
					Activate();
			}
		}

		public IntPtr HWnd
		{
			get { return handle; }
		}

		public object Object
		{
			get { return content; }
		}

		public void Activate()
		{
			visible = true;
			ide.Activate(this);
			if (Document != null)
				ide.documents.Activate(Document);
		}
	}

	internal sealed class ItemOperations
	{
		private readonly Documents documents;

		public ItemOperations(Documents documents)
		{
			this.documents = documents;
		}

		/// <summary>Opens the file as File Open does: shown and active.</summary>
		public Window OpenFile(string fileName, string viewKind)
		{
			Window window = documents.Open(fileName).Window;
			window.Activate();
			return window;
		}
	}
}
