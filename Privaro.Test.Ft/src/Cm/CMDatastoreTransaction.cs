using System;
using System.Collections;
using System.IO;
using Privaro.Test.Ft.Services;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The source-control operations on a datastore: on its project file and every file in its
	/// folder but the IDE's build output.
	/// </summary>
	public class CMDatastoreTransaction : CMBaseTransaction
	{
		// the element types of the files of scripts, made in the VOB before a datastore is added
		private static readonly string[] ELEMENT_TYPES = { "rftmap", "rftvp", "rftdef" };

		private readonly string datastore;
		private readonly string projectFile;

		public CMDatastoreTransaction(string datastore, string projectFile) : this(datastore, projectFile, null)
		{
		}

		public CMDatastoreTransaction(string datastore, string projectFile, IActionMonitor monitor) : base(monitor)
		{
			this.datastore = datastore;
			this.projectFile = projectFile;
		}

		public FileLinkedList List()
		{
			return MakeList();
		}

		protected override FileLinkedList MakeList()
		{
			ArrayList paths = new ArrayList();
			foreach (string path in Directory.GetFiles(datastore, "*", SearchOption.AllDirectories))
			{
				if (!IsBuildOutput(datastore, path))
					paths.Add(path);
			}
			if (projectFile != null && File.Exists(projectFile) && !paths.Contains(projectFile))
				paths.Add(projectFile);
			paths.Sort(StringComparer.OrdinalIgnoreCase);
			FileLinkedList list = new FileLinkedList();
			foreach (string path in paths)
				list.Add(new DiskObj(path));
			return list;
		}

		/// <summary>Makes the element types of the scripts' files in the VOB of the datastore's view.</summary>
		public void RegisterTypes()
		{
			if (!GetState(datastore).IsInView())
				return;
			foreach (string type in ELEMENT_TYPES)
				ClearCase.GetInstance().MakeElementType(datastore, type);
		}
	}
}
