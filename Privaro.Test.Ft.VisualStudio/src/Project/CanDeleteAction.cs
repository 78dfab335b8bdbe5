/*
 * Decides how a path should be deleted by querying ClearCase for its state. Paths not under CM are
 * deleted from the file system without a prompt. For CM files the user answers a yes/no question:
 * yes means delete from CM. No means delete from the file system, except in a dynamic view where
 * the file is not checked out by the user, where no removes it from the project only. Any
 * exception also yields project-only removal.
 */
using System;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.VisualStudio.Project
{
	internal class CanDeleteAction : BaseAction
	{
		private string m_sPath;
		private PathUtil m_util = new PathUtil();
	
		public CanDeleteAction(string sPath)
		{
			m_sPath = sPath;
		}

		public DeleteHow Run() 
		{
			try 
			{
				ClearCase cc = ClearCase.GetInstance();
				// Dynamic versus snapshot view chooses which confirmation message and which
				// fallback apply.
				bool isDynamic = cc.IsDynamicView(m_sPath);
				ClearCaseState ccstate = cc.GetState(m_sPath);
				DiskObj disk = new DiskObj(m_sPath);
				UIMessage userDialog = new UIMessage();
			
				if (ccstate.IsUnderCM()) 
				{
					bool answer;
				
					if (isDynamic) 
					{
						if (ccstate.IsCheckedOutSelf()) 
						{
							answer = userDialog.AskYesNoQuestion(
								Privaro.Test.Ft.Util.Message.Fmt("rftvsnet.deleteaction.confirmccdynamicco", disk.GetName()));
					
							if (answer) 
							{
								return DeleteHow.DELETE_FROM_CM;
							} 
							else 
							{
								return DeleteHow.DELETE_FROM_FILE_SYSTEM;
							}
						} 
						else 
						{
							answer = userDialog.AskYesNoQuestion(
								Privaro.Test.Ft.Util.Message.Fmt("rftvsnet.deleteaction.confirmccdynamicnotco", disk.GetName()));
					
							if (answer) 
							{
								return DeleteHow.DELETE_FROM_CM;
							} 
							else 
							{
								return DeleteHow.DELETE_FROM_PROJECT;	
							}
						}
					} 
					else 
					{
						answer = userDialog.AskYesNoQuestion(
							Privaro.Test.Ft.Util.Message.Fmt("rftvsnet.deleteaction.confirmccsnapshot", disk.GetName()));
				
						if (answer) 
						{
							return DeleteHow.DELETE_FROM_CM;
						} 
						else 
						{
							return DeleteHow.DELETE_FROM_FILE_SYSTEM;
						}
					}
				} 
				else 
				{
					return DeleteHow.DELETE_FROM_FILE_SYSTEM;
				}
			} 
			catch (Exception) 
			{
				// Any failure while querying ClearCase or prompting leaves disk and CM untouched
				// and only removes the item from the project.
				return DeleteHow.DELETE_FROM_PROJECT;
			}
		}
	}
}
