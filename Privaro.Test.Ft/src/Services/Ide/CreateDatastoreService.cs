using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Makes a folder a datastore the IDE can open: a new one gets its definition and its project
	/// (name.rftvs, a Visual Basic project of the datastore kind that compiles every script, with
	/// its Visual Basic companion beside it), and is
	/// registered with the test-management server as a script source when asked; an existing one
	/// is checked to be a datastore.
	/// </summary>
	public class CreateDatastoreService
	{
		private const string PROJECT =
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
			+ "<Project DefaultTargets=\"Build\" ToolsVersion=\"4.0\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n"
			+ "\t<PropertyGroup>\n"
			+ "\t\t<ProjectTypeGuids>{{A28023F0-4D3B-4fbf-9E03-5E9DEA7EDDC0}};{{F184B08F-C81C-45F6-A57F-5ABD9991F28F}}</ProjectTypeGuids>\n"
			+ "\t\t<ProjectGuid>{{{0}}}</ProjectGuid>\n"
			+ "\t\t<OutputType>Library</OutputType>\n"
			+ "\t\t<RootNamespace>{1}</RootNamespace>\n"
			+ "\t\t<AssemblyName>{1}</AssemblyName>\n"
			+ "\t\t<TargetFrameworkVersion>v4.8</TargetFrameworkVersion>\n"
			+ "\t</PropertyGroup>\n"
			+ "\t<ItemGroup>\n"
			+ "\t\t<Reference Include=\"Privaro.Test.Ft\">\n\t\t\t<HintPath>{2}</HintPath>\n\t\t\t<Private>False</Private>\n\t\t</Reference>\n"
			+ "\t</ItemGroup>\n"
			+ "\t<ItemGroup>\n\t\t<Compile Include=\"**\\*.vb\" Exclude=\"bin\\**;obj\\**\" />\n\t</ItemGroup>\n"
			+ "\t<Import Project=\"$(MSBuildToolsPath)\\Microsoft.VisualBasic.targets\" />\n"
			+ "</Project>\n";

		public CreateDatastoreService(IMessageDialog messageDialog, IActionMonitor monitor)
		{
		}

		/// <summary>
		/// Creates the datastore (isNew) in the folder, or checks that the folder holds one; throws
		/// RationalTestException when it cannot.
		/// </summary>
		public bool register(string location, string name, bool associateWithTM, bool isNew)
		{
			if (isNew)
			{
				if (DatastoreDefinition.IsValidDatastore(location))
					throw new RationalTestException(Message.Fmt("createdatastoreservice.exists", location));
				Directory.CreateDirectory(location);
				DatastoreDefinition.Create(location);
				string text = String.Format(PROJECT, Guid.NewGuid().ToString().ToUpper(),
					name.Replace(" ", "_"), FtInstallOptions.GetFtNetReference());
				// The project, and the Visual Basic project kept beside it under its name and the
				// tool's title, which a rename of the project takes along.
				string project = Path.Combine(location, name + "." + FileManager.GetProjectSuffix());
				string companion = Path.Combine(location, name + " - " + Message.Fmt("ide.tool_title") + ".vbproj");
				if (!File.Exists(project))
					File.WriteAllText(project, text);
				if (!File.Exists(companion))
					File.WriteAllText(companion, text);
				if (associateWithTM)
					TestManager.GetInstance().RegisterDatastore(location, name);
			}
			else if (DatastoreDefinition.Get(location, true, true) == null)
			{
				throw new RationalTestException(Message.Fmt("createdatastoreservice.not_datastore", location));
			}
			return true;
		}
	}
}
