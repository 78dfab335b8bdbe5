/*
 * Opens the screen snapshot image saved in a log folder with the operating system's default
 * handler, and does nothing when that image file is absent.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Sys;

namespace Privaro.Test.Ft.VisualStudio.Log
{
	public class OpenScreenSnapshotAction
	{
		string folder;
		public OpenScreenSnapshotAction(string folder)
		{
			this.folder = folder;
		}

		public void Run()
		{
			FileInfo item = new FileInfo(this.folder + @"\rational_ft_screensnapshot.jpg");
			if(item.Exists)
				Privaro.Test.Ft.Sys.OperatingSystem.ShellExecute(item.FullName);			
		}
	}
}
