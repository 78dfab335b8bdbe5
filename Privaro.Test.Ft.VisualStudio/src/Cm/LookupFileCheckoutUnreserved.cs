/*
 * Unreserved-checkout lookup for a plain file, identical to LookupCheckoutUnreserved except that
 * the file never counts as a shared map that affects the icon.
 */
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupFileCheckoutUnreserved : LookupCheckoutUnreserved
	{
		public LookupFileCheckoutUnreserved(DiskObj file, string sDatastoreLocation, MastershipItem mastershipItem) : base(file, sDatastoreLocation, mastershipItem)
		{
		}

		protected override bool IsSharedMapThatAffectsIcon()
		{
			return false;
		}
	}
}
