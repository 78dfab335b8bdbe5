using System;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Datapool.Impl
{
	/// <summary>
	/// The files datapools were last imported from, the most recent first; kept in
	/// dpimport.rftopt in the user's profile.
	/// </summary>
	public class DPImportPreferences
	{
		private const string FILES = "file";
		private const int SIZE = 10;

		private static DPImportPreferences preferences;

		private readonly PreferenceFile file = new PreferenceFile("dpimport.rftopt");

		internal DPImportPreferences()
		{
		}

		public static DPImportPreferences GetDPImportPreferences()
		{
			if (preferences == null)
				preferences = new DPImportPreferences();
			return preferences;
		}

		/// <summary>The files, or null when there are none.</summary>
		public string[] GetFileNameArray()
		{
			string[] files = file.GetList(FILES);
			return files.Length == 0 ? null : files;
		}

		public void Add(string fileName)
		{
			file.AddToList(FILES, fileName, SIZE);
		}

		public void Save()
		{
			file.Save();
		}
	}
}
