/*
 * Opens the verification point comparator for an item chosen in a test log. A folder is searched
 * for its actual verification points: with none it does nothing, with one it opens that one
 * directly, and with several it shows a dialog to choose from. A file is opened using its folder
 * and name. OpenComparator finds the datastore from the folder above the given log folder.
 */
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Vp.Impl;
using Privaro.Test.Ft.Sys;
using System.IO;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Log
{
    public class OpenComparatorAction
    {
        private string fileSystemItem;

        public OpenComparatorAction(string fileSystemItem)
        {
            this.fileSystemItem = fileSystemItem;
        }

        //A VP name or a folder is passed in fileSystemItem.
        public void Run()
        {
            FileInfo item = new FileInfo(fileSystemItem);
			FileAttributes attributes = item.Attributes;
			if((attributes & FileAttributes.Directory) != 0)
			{
				string[] vps = VPManager.GetActualVPs(fileSystemItem);
				if(vps == null)
					return;

				int count = vps.Length;
				if(count == 0)
					return;
				else if(count == 1)
				{
					OpenComparator(fileSystemItem, vps[0]);
				}
				else
				{
					using (OpenComparatorDialog dlg = new OpenComparatorDialog(fileSystemItem))
						dlg.ShowDialog();
				}
			}
			else
				OpenComparator(item.Directory.FullName, item.Name);

        }

		public static void OpenComparator(string folder, string file)
		{
			DirectoryInfo logDir = new DirectoryInfo(folder);
			// For folder "...\logs\run1" the datastore is looked up from "...\logs".
			string project = LogManager.GetDatastoreFromLog(logDir.Parent.FullName);
			VPComparatorService.OpenComparator(project, folder, file,new UIMessage(), rational_ide.GetIDE());
		}
    }
}
