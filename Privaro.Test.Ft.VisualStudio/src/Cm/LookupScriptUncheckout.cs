/*
 * Undo-checkout lookup for a script's files; all its behaviour comes from LookupUncheckout.
 */
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupScriptUncheckout : LookupUncheckout
	{
		public LookupScriptUncheckout(DiskObj file, string sDatastore, string sScriptName) : base(file, sDatastore)
		{
		}
	}
}
