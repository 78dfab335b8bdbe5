/*
 * Check-in lookup for a script's files that, besides the base checks, gives each file the
 * ClearCase element type its kind needs. GetPermission runs the type check only when the base
 * allows the check-in. A failure lowers the result to MAYBE_ALLOWED and keeps its message for
 * GetErrorString, so GetPermission must run first.
 */
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Cm
{
	internal class LookupScriptCheckin : LookupCheckin
	{
		private bool m_bCheckedType = false;
		private string m_sWrongTypeError = "";

		public LookupScriptCheckin(DiskObj file, string sDatastore, MastershipItem mastershipItem) : base(file, sDatastore, mastershipItem)
		{
		}

		/// <summary>
		/// The check runs once: later calls skip it and return true, while m_sWrongTypeError keeps
		/// any message from the first call. Files of other kinds are left untouched and pass.
		/// </summary>
		protected bool IsRightType()
		{
			try
			{
				if (!m_bCheckedType)
				{
					int type = FileManager.GetFileType(FileManager.GetFileSuffix(m_file.GetPath()));

					// Shared and private maps and helper files all get the same element type.
					if (type == FileManager.SHARED_MAP || type == FileManager.PRIVATE_MAP)
					{
						ClearCase.GetInstance().SetTypeIfNecessary(m_file.GetPath(), "rftmap");
					}
					else if (type == FileManager.VP)
					{
						ClearCase.GetInstance().SetTypeIfNecessary(m_file.GetPath(), "rftvp");
					}
					else if (type == FileManager.SCRIPT_DEFINITION)
					{
						ClearCase.GetInstance().SetTypeIfNecessary(m_file.GetPath(), "rftdef");
					}
					else if (FileManager.IsHelper(m_sDatastore, m_file.GetPath()))
					{
						ClearCase.GetInstance().SetTypeIfNecessary(m_file.GetPath(), "rftmap");
					}
				}
			}
			catch (ClearCaseException e)
			{
				m_sWrongTypeError = e.Message;
				return false;
			}
			finally
			{
				m_bCheckedType = true;
			}

			return true;
		}

		public override CMItemStatus GetPermission()
		{
			CMItemStatus eStatus = base.GetPermission();

			if (eStatus == CMItemStatus.ALLOWED && !IsRightType())
			{
				eStatus = CMItemStatus.MAYBE_ALLOWED;
			}

			return eStatus;
		}

		public override string GetErrorString()
		{
			string s = base.GetErrorString();

			// The type error is shown only when the base finds nothing to report.
			if (s.Length == 0)
			{
				s = m_sWrongTypeError;
			}

			return s;
		}
	}
}
