using System;
using System.IO;
using Privaro.Test.Ft.Services;

namespace Privaro.Test.Ft.Application
{
	/// <summary>
	/// The assemblies a datastore's project compiles its scripts against, by full path: the
	/// user's customization assemblies and the tool's own.
	/// </summary>
	public sealed class ScriptCompile
	{
		private ScriptCompile()
		{
		}

		/// <summary>The assemblies in the customization folder of the install folder.</summary>
		public static string[] GetCustomizationAssemblies()
		{
			string folder = Path.Combine(Sys.OperatingSystem.GetIvoryInstall(), "customization");
			return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.dll") : new string[0];
		}

		/// <summary>The tool's assemblies in the install folder that scripts use.</summary>
		public static string[] GetInstallDirAssemblies()
		{
			return new string[] { FtInstallOptions.GetFtNetReference() };
		}
	}
}
