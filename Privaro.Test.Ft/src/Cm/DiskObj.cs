using System;
using System.IO;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// One file or folder that a source-control operation works on, by its path as given. The path
	/// may be null (above the root of a walk up the folders) or name nothing on disk.
	/// </summary>
	public class DiskObj
	{
		private readonly string path;

		public DiskObj(string path)
		{
			this.path = path;
		}

		public DiskObj(DiskObj other)
		{
			this.path = other.path;
		}

		public bool IsFile()
		{
			return path != null && File.Exists(path);
		}

		public bool IsDirectory()
		{
			return path != null && Directory.Exists(path);
		}

		public bool Exists()
		{
			return IsFile() || IsDirectory();
		}

		/// <summary>The path exactly as given.</summary>
		public string GetPath()
		{
			return path;
		}

		/// <summary>The folder that holds it; null at the root.</summary>
		public string GetDirectory()
		{
			return path == null ? null : Path.GetDirectoryName(path.TrimEnd('\\', '/'));
		}

		public string GetName()
		{
			return path == null ? null : Path.GetFileName(path.TrimEnd('\\', '/'));
		}

		/// <summary>The size of the file in bytes; 0 for a folder or nothing.</summary>
		public long Length()
		{
			return IsFile() ? new FileInfo(path).Length : 0;
		}
	}
}
