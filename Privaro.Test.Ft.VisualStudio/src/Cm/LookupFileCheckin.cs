/*
 * Check-in lookup for a plain file; it differs from LookupCheckin only by reporting that the file
 * is never a shared map that affects the icon.
 */
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupFileCheckin : LookupCheckin
	{
		public LookupFileCheckin(DiskObj file, string sDatastoreLocation, MastershipItem mastershipItem) : base(file, sDatastoreLocation, mastershipItem)
		{
		}

		protected override bool IsSharedMapThatAffectsIcon()
		{
			return false;
		}
	}
}
