using System;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Script.Impl;
using System.IO;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
    /// This class provides services for fixing up the manual script
    /// helper after a datastore change.
	/// </summary>
	/// <since>6.1</since>
	/// <version>$Revision: $ $Date:$</version>
	public class FileHelper : IFileContent
	{
        private string m_sLocation;

        public FileHelper(String sLocation)
		{
            m_sLocation = sLocation;
		}

        /// <summary>
        /// This method helps the IDE to rebuild the helper file
        /// during a rename operation.  We need both the new and old
        /// script names, since the sOldScriptName is the one that
        /// needs to removed.
        /// </summary>
        /// <param name="sOldScriptName"></param>
        /// <param name="sNewScriptName"></param>
        public void Update(String sOldScriptName, String sNewScriptName)
        {
			string dsPath = DatastoreDefinition.GetDatastorePathForFile(new FileInfo(m_sLocation));
			// Nothing happens for a file outside any datastore.
			if (dsPath != null)
			{
				rational_ft_client api = FtClientManager.GetClient(dsPath, false);
				// The helper is rebuilt from the new script name only. sOldScriptName is not
				// passed on.
				api.RecreateHelper(sNewScriptName);
			}
        }
	 }
}
