/*
 * Update lookup that applies to any file in the view that is under CM and not checked out by this
 * view. It is always allowed and has no error message.
 */
using Privaro.Test.Ft.Cm;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupUpdate : LookupCMState
	{
		public LookupUpdate(DiskObj file) : base(file)
		{
		}

		public override bool ShouldApply()
		{
			if (!m_state.IsInView())
			{
				return false;
			}

			if (m_state.IsCheckedOutSelf())
			{
				return false;
			}

			if (!m_state.IsUnderCM())
			{
				return false;
			}

			return true;
		}

		public override CMItemStatus GetPermission()
		{
			return CMItemStatus.ALLOWED;
		}

		public override string GetErrorString()
		{
			return "";
		}
	}
}
