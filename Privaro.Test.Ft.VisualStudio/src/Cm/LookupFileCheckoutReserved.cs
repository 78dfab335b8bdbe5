/*
 * Reserved-checkout lookup for a plain file, identical to LookupCheckoutReserved except that the
 * file never counts as a shared map that affects the icon.
 */
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupFileCheckoutReserved : LookupCheckoutReserved
	{
		public LookupFileCheckoutReserved(DiskObj file, string sDatastoreLocation, MastershipItem item) : base(file, sDatastoreLocation, item)
		{
		}

		protected override bool IsSharedMapThatAffectsIcon()
		{
			return false;
		}
	}
}
