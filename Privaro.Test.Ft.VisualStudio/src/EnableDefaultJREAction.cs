/*
 * Asks the FT client to enable the default JRE, with no tool-closing checks first; any exception
 * is shown as a detailed error under a formatted message.
 */
namespace Privaro.Test.Ft.VisualStudio {
	using System;
	using Privaro.Test.Ft.Util;

	public class EnableDefaultJREAction {

		public EnableDefaultJREAction() {
		} 

		public void Run() {
			try {
				Application.rational_ft_client ftclient = Application.FtClientManager.GetClient("", false);
			    ftclient.EnableDefaultJRE();
			} catch(Exception e) {
				VisualStudio.Dialogs.UIMessage uimsg = new VisualStudio.Dialogs.UIMessage();				
				uimsg.ShowThrowableAsErrorDetail(Message.Fmt("vs.enabledefaultenvironmentsaction.error"), e);				
			}
		}
	}
}
