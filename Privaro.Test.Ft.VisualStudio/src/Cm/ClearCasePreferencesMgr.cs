/*
 * Holds the ClearCase checkout, check-in and undo-checkout preferences in one shared instance from
 * GetInstance, and lets the user edit them through one modal dialog per command. The constructor
 * loads the reserved-checkout and keep-file flags from PreferenceStore before it builds the
 * dialogs. Show seeds the chosen dialog from the fields and copies its values back only when the
 * dialog closes with OK. Only the options dialog writes to the store, through Persist; the other
 * dialogs change only the in-memory values, and the keep-checked-out flag is never stored.
 */
using Privaro.Test.Ft.VisualStudio.Dialogs;
using System.Runtime.InteropServices;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
    [ComVisible(false)]
	public class ClearCasePreferencesMgr
	{
		private static ClearCasePreferencesMgr m_clearCasePreferencesMgr = null;

		/// <summary>
		/// The four dialogs are built once and reused, which is why Show reseeds each one from the
		/// fields before showing it.
		/// </summary>
		private CheckoutPreferencesDialog m_checkoutDialog = null;
		private ClearCasePreferencesDialog m_clearCaseDialog = null;
		private CheckinPreferencesDialog m_checkinDialog = null;
		private UndoCheckoutPreferencesDialog m_undoCheckoutDialog = null;
		
		private bool m_bCheckoutReserved = false;
		private bool m_bKeepFile = false;
		private bool m_bKeepCheckedOut = false;
	
		protected ClearCasePreferencesMgr()
		{
			Init();

			m_checkoutDialog = new CheckoutPreferencesDialog();				
			m_undoCheckoutDialog = new UndoCheckoutPreferencesDialog();
			m_clearCaseDialog = new ClearCasePreferencesDialog();
			m_checkinDialog = new CheckinPreferencesDialog();
		}
		
		/// <summary>
		/// Commands other than these four show nothing. Cancel, or any result other than OK, leaves
		/// the fields as they were.
		/// </summary>
		public void Show(CShpSCCCOMMAND eCommand)
		{
			if (eCommand == CShpSCCCOMMAND.SCC_COMMAND_CHECKOUT)
			{
				m_checkoutDialog.SetReserved(m_bCheckoutReserved);
				System.Windows.Forms.DialogResult result = m_checkoutDialog.ShowDialog();

				if (result == System.Windows.Forms.DialogResult.OK)
				{
					m_bCheckoutReserved = m_checkoutDialog.GetReserved();
				}
			}
			else if (eCommand == CShpSCCCOMMAND.SCC_COMMAND_CHECKIN)
			{
				m_checkinDialog.SetKeepCheckedOut(m_bKeepCheckedOut);

				System.Windows.Forms.DialogResult result = m_checkinDialog.ShowDialog();

				if (result == System.Windows.Forms.DialogResult.OK)
				{
					SetKeepCheckedOut(m_checkinDialog.GetKeepCheckedOut());
				}
			}
			else if (eCommand == CShpSCCCOMMAND.SCC_COMMAND_UNCHECKOUT)
			{
				m_undoCheckoutDialog.SetCreateKeep(m_bKeepFile);
				
				System.Windows.Forms.DialogResult result = m_undoCheckoutDialog.ShowDialog();

				if (result == System.Windows.Forms.DialogResult.OK)
				{
					m_bKeepFile = m_undoCheckoutDialog.GetCreateKeep();
				}
			}
			else if (eCommand == CShpSCCCOMMAND.SCC_COMMAND_OPTIONS)
			{
				m_clearCaseDialog.SetReserved(m_bCheckoutReserved);
				m_clearCaseDialog.SetCreateKeep(m_bKeepFile);

				System.Windows.Forms.DialogResult result = m_clearCaseDialog.ShowDialog();

				if (result == System.Windows.Forms.DialogResult.OK)
				{
					m_bCheckoutReserved = m_clearCaseDialog.GetReserved();
					m_bKeepFile = m_clearCaseDialog.GetCreateKeep();
					// This is the only path that saves the values beyond the session; a reserved
					// choice made in the checkout dialog stays in memory until this runs or until
					// Reset reloads the store.
					Persist();
				}
			}
		}
		
		public bool GetReserved()
		{
			return m_bCheckoutReserved;
		}
		
		public bool GetCreateKeep()
		{
			return m_bKeepFile;
		}

		public void SetKeepCheckedOut(bool bKeepCheckedOut)
		{
			m_bKeepCheckedOut = bKeepCheckedOut;
		}

		public bool GetKeepCheckedOut()
		{
			return m_bKeepCheckedOut;
		}

		/// <summary>
		/// Reloads both stored flags and drops any unsaved change; the keep-checked-out flag is
		/// left as it is.
		/// </summary>
		public void Reset()
		{
			Init();
		}

		public void Init()
		{
			PreferenceStore s = PreferenceStore.GetPreferenceStore();

			m_bKeepFile = s.GetBoolean("CreateKeepFile");
			m_bCheckoutReserved = s.GetBoolean("CheckoutReserved");
		}
		
		public void Persist()
		{
			PreferenceStore s = PreferenceStore.GetPreferenceStore();

			s.SetValue("CreateKeepFile", m_bKeepFile);
			s.SetValue("CheckoutReserved", m_bCheckoutReserved);
		}
		
		/// <summary>
		/// Creates the instance on first use; every later call returns that same object with its
		/// current values.
		/// </summary>
		public static ClearCasePreferencesMgr GetInstance()
		{
			if (m_clearCasePreferencesMgr == null)
			{
				return m_clearCasePreferencesMgr = new ClearCasePreferencesMgr();
			}
			else
			{
				return m_clearCasePreferencesMgr;
			}
		}
	}
}
