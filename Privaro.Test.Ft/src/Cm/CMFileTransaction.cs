using System;
using System.IO;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>The source-control operations on one file or folder.</summary>
	public class CMFileTransaction : CMBaseTransaction
	{
		private readonly string path;

		public CMFileTransaction(string path) : this(path, null)
		{
		}

		public CMFileTransaction(string path, IActionMonitor monitor) : base(monitor)
		{
			this.path = path;
		}

		protected override FileLinkedList MakeList()
		{
			FileLinkedList list = new FileLinkedList();
			list.Add(new DiskObj(path));
			return list;
		}

		/// <summary>Copies the file; a class it holds takes the new file's name.</summary>
		public void CopyTo(string newPath)
		{
			Copy(path, newPath);
			FixContent(newPath, Path.GetFileNameWithoutExtension(path), Path.GetFileNameWithoutExtension(newPath));
		}

		/// <summary>Renames the file within its folder; the name is given without the suffix, which stays.</summary>
		public void RenameTo(string newName)
		{
			string suffix = FileManager.GetFileSuffix(path);
			Rename(path, Path.Combine(Path.GetDirectoryName(path), suffix.Length == 0 ? newName : newName + "." + suffix));
		}

		/// <summary>Moves the file or folder to the path.</summary>
		public void RenameToAbsolute(string newPath)
		{
			Rename(path, newPath);
		}
	}
}
