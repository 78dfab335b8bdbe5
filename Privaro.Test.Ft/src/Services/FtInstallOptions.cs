using System;
using System.IO;

namespace Privaro.Test.Ft.Services
{
	/// <summary>
	/// Where the installed tool keeps what a datastore's project needs.
	/// </summary>
	public sealed class FtInstallOptions
	{
		private FtInstallOptions()
		{
		}

		/// <summary>The full path of the tool's runtime assembly, which every script references.</summary>
		public static string GetFtNetReference()
		{
			return Path.Combine(Sys.OperatingSystem.GetIvoryInstall(), "Privaro.Test.Ft.dll");
		}
	}
}
