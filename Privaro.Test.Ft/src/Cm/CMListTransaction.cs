using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Services;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The source-control operations on a list of files: the list SetFilteredList gives, or the
	/// one made from paths, each full or relative to the transaction's folder.
	/// </summary>
	public class CMListTransaction : CMBaseTransaction
	{
		private readonly string folder;
		private FileLinkedList list = new FileLinkedList();

		public CMListTransaction(IActionMonitor monitor) : this(null, monitor)
		{
		}

		public CMListTransaction(string folder, IActionMonitor monitor) : base(monitor)
		{
			this.folder = folder;
		}

		protected override FileLinkedList MakeList()
		{
			return list;
		}

		public void MakeListFromPaths(IEnumerator paths)
		{
			list = new FileLinkedList();
			while (paths.MoveNext())
				list.Add(new DiskObj(Resolve((string) paths.Current)));
		}

		/// <summary>Renames the first file of the list to the path.</summary>
		public void RenameTo(string newPath)
		{
			Rename(((DiskObj) list[0]).GetPath(), Resolve(newPath));
		}

		/// <summary>Renames each file of the list to the name in the same place of newNames.</summary>
		public void RenameTo(IEnumerator newNames)
		{
			for (int i = 0; i < list.Count && newNames.MoveNext(); i++)
				Rename(((DiskObj) list[i]).GetPath(), Resolve((string) newNames.Current));
		}

		private string Resolve(string path)
		{
			return folder == null ? path : Path.Combine(folder, path);
		}
	}
}
