/*
 * Picks the lookup that fills a script file's apply flag, permission and error message for the
 * chosen operation. Check-in and undo-checkout use script-specific lookups; every other operation
 * uses the base class's lookup.
 */
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class ScriptItemDetail : ItemDetail
	{
		private string m_sScriptName;

		public ScriptItemDetail(CMOperation eOperation, string sDatastoreLocation, DiskObj file, string sScriptName) : base(eOperation, sDatastoreLocation, file)
		{
			m_sScriptName = sScriptName;
		}

		protected override void LookupAttributes()
		{
			switch (m_eOperation)
			{
				case CMOperation.CHECKIN_OPERATION:
				{		
					// GetPermission is called before GetErrorString because LookupScriptCheckin
					// records its element-type error during GetPermission.
					LookupScriptCheckin scriptCheckinState = new LookupScriptCheckin(new DiskObj(m_file), m_sDatastoreLocation, m_mastershipItem);
					m_bApply = scriptCheckinState.ShouldApply();
					m_ePermission = scriptCheckinState.GetPermission();
					m_sErrorString = scriptCheckinState.GetErrorString();

					break;
				}

				
				case CMOperation.UNCHECKOUT_OPERATION:
				{
					// The undo-checkout lookup takes no mastership item.
					LookupScriptUncheckout scriptUncheckoutState = new LookupScriptUncheckout(new DiskObj(m_file), m_sDatastoreLocation, m_sScriptName);
					m_bApply = scriptUncheckoutState.ShouldApply();
					m_ePermission = scriptUncheckoutState.GetPermission();
					m_sErrorString = scriptUncheckoutState.GetErrorString();

					break;
				}
			
				default:
				{		
					base.LookupAttributes();
					break;
				}
			}
		}
	}
}
