/*
 * Enables each of the client's default environments in turn while reporting progress: 100 units go
 * to the first subtask, the rest of the 1500-unit task is split evenly across the environments,
 * and any failure ends the loop and is shown as a detailed error before the progress task is
 * closed.
 */
namespace Privaro.Test.Ft.VisualStudio {
	using System;
	using Privaro.Test.Ft.Util;
	using Privaro.Test.Ft.VisualStudio.Dialogs;

	public class EnableDefaultEnvironmentsAction {

		public EnableDefaultEnvironmentsAction() {
		} 

		public void Run() {
			UIFeedback feedback = new UIFeedback();
			feedback.BeginTask(Message.Fmt("vs.enabledefaultenvironmentsaction.enablingenvironments"), EnableDefaultEnvironmentsAction.PROGRESS_SIZE);
			feedback.SubTask(Message.Fmt("vs.enabledefaultenvironmentsaction.settingflt"), 100);
			try {
				// Sets the foreground lock timeout to zero before enabling environments.
				Sys.OperatingSystem.SetForegroundLockTimeout(0);
				Application.rational_ft_client ftclient = Application.FtClientManager.GetClient("", false);
				int count = ftclient.GetDefaultEnvironmentsCount();
				if (count > 0) {
					//  Set the size of the envs
					int ENV_SIZE = (int)(Math.Floor((double)(EnableDefaultEnvironmentsAction.PROGRESS_SIZE - 100)/count) - 1);
					// With count 3, ENV_SIZE is floor(1400 / 3) - 1 = 465, so Worked receives 465,
					// 930 and 1395, staying below the 1500 total.
					for(int i = 0; i < count; i++) {
						string env = ftclient.EnableNextDefaultEnvironment();
						feedback.SubTask(Message.Fmt("vs.enabledefaultenvironmentsaction.enablingenvironment", env), ENV_SIZE);
						feedback.Worked(ENV_SIZE * (i + 1));
					}
				} else if(FtDebug.DEBUG) {
					debug.Debug("EnableDefaultEnvironmentsAction.Run() : GetDefaultEnvironmentsCount is zero");
				}
			} catch(Exception e) {
				// An exception from any one environment stops the remaining ones from being
				// enabled.
				VisualStudio.Dialogs.UIMessage uimsg = new VisualStudio.Dialogs.UIMessage();				
				uimsg.ShowThrowableAsErrorDetail(Message.Fmt("vs.enabledefaultenvironmentsaction.error"), e);
			} finally {
				// Done runs even after an error so the progress feedback is always closed.
				feedback.Done();
			}
		}

		private const int PROGRESS_SIZE = 1500;
		static private FtDebug debug = new FtDebug("vsnet");
	}
}
