using System;
using System.Collections;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>
	/// The content fixers' makers, one a file suffix, which the IDE registers; the transactions
	/// ask it for the fixer of each file they rename or copy.
	/// </summary>
	public class FileFactory
	{
		private static readonly FileFactory instance = new FileFactory();

		private readonly Hashtable makers = Hashtable.Synchronized(new Hashtable(StringComparer.OrdinalIgnoreCase));

		private FileFactory()
		{
		}

		public static FileFactory GetInstance()
		{
			return instance;
		}

		/// <summary>The suffix is given without its dot.</summary>
		public void Register(string suffix, IFileMaker maker)
		{
			makers[suffix] = maker;
		}

		/// <summary>The fixer of the file's contents; null when no maker serves its suffix or the maker has none for it.</summary>
		public IFileContent Instantiate(string path, bool useEditor)
		{
			IFileMaker maker = (IFileMaker) makers[FileManager.GetFileSuffix(path)];
			return maker == null ? null : maker.Instantiate(path, useEditor);
		}
	}
}
