using System;
using System.IO;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>
	/// A solution folder under the temp directory for the Visual Studio stand-in: AddDatastore
	/// writes the datastore's project file (name\name.rftvs), AddFile writes a file under it, and
	/// new DevEnv(folder.Path).Dte is the IDE over it. Removed on Dispose.
	/// </summary>
	internal sealed class SolutionFolder : IDisposable
	{
		public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Solution" + Guid.NewGuid().ToString("N"));

		public SolutionFolder()
		{
			Directory.CreateDirectory(Path);
		}

		/// <summary>The solution's name in Solution Explorer.</summary>
		public string Name
		{
			get { return System.IO.Path.GetFileName(Path); }
		}

		public string AddDatastore(string name)
		{
			return AddFile(name + "/" + name + ".rftvs", "");
		}

		public string AddFile(string relativePath, string text)
		{
			string file = System.IO.Path.Combine(Path, relativePath);
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
			File.WriteAllText(file, text);
			return file;
		}

		public void Dispose()
		{
			Directory.Delete(Path, true);
		}
	}
}
