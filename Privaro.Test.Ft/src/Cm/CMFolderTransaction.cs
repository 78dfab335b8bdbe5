using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Services;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The source-control operations on a folder of a datastore: on the folder and everything
	/// below it but the IDE's build output.
	/// </summary>
	public class CMFolderTransaction : CMBaseTransaction
	{
		private readonly string folder;
		private readonly string datastore;

		public CMFolderTransaction(string folder, string datastore, IActionMonitor monitor) : base(monitor)
		{
			this.folder = folder;
			this.datastore = datastore;
		}

		protected override FileLinkedList MakeList()
		{
			FileLinkedList list = new FileLinkedList();
			list.Add(new DiskObj(folder));
			return list;
		}

		/// <summary>Each folder of the set, then what lies below it, a folder before its contents.</summary>
		protected override ArrayList GetFiles()
		{
			ArrayList files = new ArrayList();
			foreach (DiskObj file in base.GetFiles())
			{
				files.Add(file);
				if (!file.IsDirectory())
					continue;
				ArrayList below = new ArrayList(Directory.GetFileSystemEntries(file.GetPath(), "*", SearchOption.AllDirectories));
				below.Sort(StringComparer.OrdinalIgnoreCase);
				foreach (string path in below)
				{
					if (!IsBuildOutput(datastore, path))
						files.Add(new DiskObj(path));
				}
			}
			return files;
		}
	}
}
