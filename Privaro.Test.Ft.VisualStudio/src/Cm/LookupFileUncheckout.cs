/*
 * Undo-checkout lookup for a plain file that adds shared-map handling. When the file is a shared
 * map, the constructor builds its SharedMapStats, which LookupUncheckout.GetPermission uses to
 * demote the result. GetErrorString then names the scripts that share the map in place of the base
 * message.
 */
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupFileUncheckout : LookupUncheckout
	{
		public LookupFileUncheckout(DiskObj file, string sDatastore) : base(file, sDatastore)
		{
			if (SharedMapStats.IsSharedMap(file))
			{
				m_stats = new SharedMapStats(file, sDatastore);
			}
		}

		public override string GetErrorString()
		{
			string s = base.GetErrorString();

			if (SharedMapStats.IsSharedMap(m_file))
			{
				string sSharedScripts = " ";

				if (m_stats != null)
				{
					sSharedScripts = m_stats.GetSharedScripts();
				}

				// The base message is replaced only for a map shared by at least one script;
				// otherwise it is kept.
				if (m_stats != null && m_stats.GetSharedScriptCount() > 0)
				{
					s = Message.Fmt("wsw.lookup_uncheckout.map_shared", sSharedScripts);
				}
			}

			return s;
		}
	}
}
