/*
 * Holds the options a source-control operation carries: keep items checked out, keep files, the
 * comment text and whether hijacked files become checkouts, all off or empty by default, and
 * timestamp preservation, on by default.
 */
using EnvDTE;
using System.Windows.Forms ;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.VisualStudio;


namespace Privaro.Test.Ft.VisualStudio.Cm{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ItemAttributes{
		public bool		m_bKeepCheckedOut		= false ;
		public bool		m_bKeepFiles		    = false ;
		public string	m_sComment				= "" ;
		public bool		m_bConvertHijackToCheckout	= false ;
		public bool 	m_bPreserveTime			= true ;
	}
}
