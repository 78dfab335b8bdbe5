// Stand-in for the IDE's package, which creates the add-in inside Visual Studio: it makes the
// stand-in IDE over a solution folder, creates RftNet and calls Init, then runs commands one a
// line, each an RftNet member and its arguments (split at blanks; "quoted" for blanks inside, ""
// inside quotes for a quote, null for none), prints what each returns (its value, then its out
// values), and calls Terminate at the end. A line whose first word has a dot is an IDE command, as its command window takes it
// (File.OpenFile <file> opens the script that Run and Debug run); a line client <member> makes an
// IRational_ide call as the tool's client does. A datastore CreateDatastore makes or opens joins
// the solution, as Visual Studio adds the project its New Project or Open Project dialog had the
// package make or open. After each line the pending window messages run.
// Usage: VisualStudio.Stub.exe <solution folder> [<command file>]; without a file the commands
// come from standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Sys;
using Privaro.Test.Ft.VisualStudio;

namespace StandIn.VisualStudio
{
	public static class Host
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1 || args.Length > 2)
			{
				Console.Error.WriteLine("usage: VisualStudio.Stub.exe <solution folder> [<command file>]");
				return 2;
			}
			using (TextReader commands = args.Length > 1 ? File.OpenText(args[1]) : Console.In)
				Run(args[0], commands, Console.Out);
			return 0;
		}

		public static void Run(string solutionFolder, TextReader commands, TextWriter output)
		{
			DevEnv ide = new DevEnv(solutionFolder);
			RftNet package = new RftNet();
			ide.Package = package;
			package.Init(ide.Dte);
			try
			{
				string line;
				while ((line = commands.ReadLine()) != null)
				{
					if (line.Trim().Length == 0)
						continue;
					string name = line.Trim().Split(' ')[0];
					try
					{
						// An IDE command (File.OpenFile <file>, Debug.Start) as its command window takes it
						if (name.IndexOf('.') > 0)
						{
							ide.Dte.ExecuteCommand(name, line.Trim().Substring(name.Length).Trim());
							continue;
						}
						List<string> words = Words(line);
						string returned = name == "client" ? Call(Client(), typeof(IRational_ide), words.GetRange(1, words.Count - 1))
							: Call(package, typeof(RftNet), words);
						if (name == "CreateDatastore" && returned == "True")
						{
							foreach (string project in Directory.GetFiles(words[1], "*.rftvs"))
								ide.Dte.ExecuteCommand("file.openproject", project);
						}
						if (returned != null)
							output.WriteLine(returned);
					}
					catch (TargetInvocationException e)
					{
						output.WriteLine("error: " + e.InnerException.Message);
					}
					catch (Exception e)
					{
						output.WriteLine("error: " + e.Message);
					}
					finally
					{
						System.Windows.Forms.Application.DoEvents();
					}
				}
			}
			finally
			{
				package.Terminate();
			}
		}

		private static List<string> Words(string line)
		{
			List<string> words = new List<string>();
			foreach (Match word in Regex.Matches(line, "\"((?:[^\"]|\"\")*)\"|(\\S+)"))
				words.Add(word.Groups[1].Success ? word.Groups[1].Value.Replace("\"\"", "\"") : (word.Value == "null" ? null : word.Value));
			return words;
		}

		/// <summary>The IDE as the tool's client finds it: the object registered in the test context.</summary>
		private static IRational_ide Client()
		{
			foreach (object registered in TestContext.GetRunningTestContext().GetRegisteredObjects().GetObjects())
			{
				if (registered is IRational_ide)
					return (IRational_ide)registered;
			}
			return null;
		}

		/// <summary>
		/// What the member of the contract returned, blank-separated; null when it returns nothing. An
		/// array takes its items separated by commas.
		/// </summary>
		private static string Call(object target, Type contract, List<string> words)
		{
			foreach (MethodInfo method in contract.GetMethods())
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != words[0] || Array.FindAll(parameters, p => !p.IsOut).Length != words.Count - 1)
					continue;
				object[] arguments = new object[parameters.Length];
				int next = 1;
				foreach (ParameterInfo parameter in parameters)
				{
					string word = parameter.IsOut ? null : words[next++];
					Type type = parameter.ParameterType;
					if (word != null)
						arguments[parameter.Position] = type.IsEnum ? Enum.Parse(type, word)
							: type == typeof(string[]) ? word.Split(',')
							: type == typeof(object) ? word : Convert.ChangeType(word, type);
				}
				object result = method.Invoke(target, arguments);
				List<string> returned = new List<string>();
				if (method.ReturnType != typeof(void))
					returned.Add(result == null ? "null" : result.ToString());
				foreach (ParameterInfo parameter in parameters)
				{
					if (parameter.IsOut)
						returned.Add(arguments[parameter.Position] == null ? "null" : arguments[parameter.Position].ToString());
				}
				return returned.Count == 0 ? null : String.Join(" ", returned.ToArray());
			}
			throw new ArgumentException("no " + contract.Name + " member " + words[0] + " takes " + (words.Count - 1) + " arguments");
		}
	}
}
