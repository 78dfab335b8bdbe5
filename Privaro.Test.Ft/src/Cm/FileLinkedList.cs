using System;
using System.Collections;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The ordered DiskObj list a source-control transaction works on.
	/// </summary>
	public class FileLinkedList : ArrayList
	{
		/// <summary>Removes the files of the type (a FileManager code).</summary>
		public void Filter(int fileType)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				if (FileManager.GetFileTypeOfPath(((DiskObj) this[i]).GetPath()) == fileType)
					RemoveAt(i);
			}
		}

		/// <summary>Removes the empty files.</summary>
		public void FilterZeroSize()
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				DiskObj file = (DiskObj) this[i];
				if (file.IsFile() && file.Length() == 0)
					RemoveAt(i);
			}
		}
	}
}
