using System;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.Script;
using EnvDTE;


namespace Privaro.Test.Ft.VisualStudio.Cm
{
	/// <summary>
	/// <since>6.1</since>
	/// <version>$Revision: $ $Date:$</version>
	/// </summary>
	public class CMDTEHolder 	{
		private DTE m_DTE = null;

		// field holding single instance (used for sharing!)
		private static CMDTEHolder m_CMDTEInstance ;

		// protected - use GetInstance() instead !
		protected CMDTEHolder()
		{
		}

		// reset in case this class is used across Session boundaries!
		public void SetDTE(EnvDTE.DTE DTE)
		{
            // Replaces the stored DTE. Automation objects created earlier keep the DTE they read
            // at construction.
            m_DTE = DTE;
		}

		/// <summary>
		/// Created lazily on first call, with no locking.
		/// </summary>
		public static CMDTEHolder GetInstance()	{
			if (m_CMDTEInstance != null) {            
				return m_CMDTEInstance;            
			}
			m_CMDTEInstance = new CMDTEHolder();
			
			return m_CMDTEInstance;
		}
 
		public EnvDTE.DTE GetDTE() {
			return m_DTE;
		}

		// used when displaying checkout message boxes
		public IntPtr GetMainWindowHWnd() {
            if (null==m_DTE)
            {
			    // Thrown when no DTE has been set, so no message box is parented to an unknown
			    // window.
			    throw new RationalTestException("Unable to complete the current operation because of an internal error.");
            }

			// The DTE reports the main window handle as an IntPtr.
			return m_DTE.MainWindow.HWnd;			
		}
	}	
}
