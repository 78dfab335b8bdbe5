using System;
using System.IO;
using System.Xml;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// The applications a datastore's scripts may start by name: FILE in the datastore, an
	/// Application element a program with its name and its path, either full or relative to the
	/// install folder (where the sample application ClassicsJavaA is installed).
	/// </summary>
	internal sealed class ApplicationConfiguration
	{
		internal const string FILE = "applications.xml";
		private const string ROOT = "Applications";

		private ApplicationConfiguration()
		{
		}

		/// <summary>The program of the application; null when the datastore defines none of that name.</summary>
		internal static string GetProgram(string datastore, string name)
		{
			FileInfo file = new FileInfo(Path.Combine(datastore, FILE));
			if (!file.Exists)
				return null;
			foreach (XmlElement application in DefinitionFile.Read(file, ROOT).SelectNodes("Application"))
				if (application.GetAttribute("name") == name)
					return Path.Combine(Sys.OperatingSystem.GetIvoryInstall(), application.GetAttribute("path"));
			return null;
		}
	}
}
