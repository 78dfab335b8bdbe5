/*
 * Checks the visibility of the progress window, a visible open form named UIFeedback that
 * ProgressWindow finds. They cover datastore creation that fails, UIFeedback's task lifecycle and
 * its cancel button, and that each picker dialog shows its Help button inside its client area.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Dialogs;
using Privaro.Test.Ft.VisualStudio.Dp;
using Privaro.Test.Ft.VisualStudio.Map;
using Privaro.Test.Ft.VisualStudio.Project;
using Privaro.Test.Ft.VisualStudio.SuperScript;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	public class DialogsTests
	{
		[Fact]
		public void CreatingADatastoreTwiceShowsTheErrorOverTheProgressAndClosesBoth()
		{
			string location = Path.Combine(Path.GetTempPath(), "ds" + Guid.NewGuid().ToString("N"));
			try
			{
				Assert.True(new NewDatastoreAction(null, location, "Demo.rftvs").Run());
				Assert.Null(ProgressWindow());
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(box =>
					{
						// The error box appears while the progress window is still up, and both
						// are gone after the failed Run.
						Assert.NotNull(ProgressWindow());
						ModalDriver.Click(box, "OK");
					});
					// Creating at the same location again, without the extension this time, fails.
					Assert.False(new NewDatastoreAction(null, location, "Demo").Run());
				}
				Assert.Null(ProgressWindow());
			}
			finally
			{
				Directory.Delete(location, true);
			}
		}

		[Fact]
		public void ThePickersShowTheirButtonsWhole()
		{
			foreach (Form picker in new Form[] { new SelectMapDialog(), new SelectDatapoolDialog(), new SelectHelperSuperclassDialog() })
				using (picker)
				{
					picker.Show();
					// The dialog's name is the assertion message, so a failure names the picker.
					Assert.True(picker.Controls["buttonHelp"].Bottom <= picker.ClientSize.Height, picker.Name);
				}
		}

		[Fact]
		public void ProgressShowsNothingBeforeBeginTaskAndDoneClosesItOnce()
		{
			UIFeedback feedback = new UIFeedback();
			feedback.SetItemCount(4, 3);
			feedback.Verbose("Looking up a.rftdef");
			// SetItemCount and Verbose alone show no window; BeginTask does.
			Assert.Null(ProgressWindow());
			feedback.BeginTask("Please wait", -1);
			Assert.NotNull(ProgressWindow());
			feedback.Done();
			Assert.Null(ProgressWindow());
			// A second Done is harmless and does not count as a cancel.
			feedback.Done();
			Assert.False(feedback.IsCanceled());
		}

		[Fact]
		public void CheckCancelThrowsOnceTheUserPressedCancel()
		{
			UIFeedback feedback = new UIFeedback();
			try
			{
				feedback.BeginTask("", 100, true);
				feedback.Worked(30);
				// Before the click, CheckCancel does not throw.
				feedback.CheckCancel();
				ModalDriver.Click(ProgressWindow(), "cancelButton");
				Assert.Throws<RationalCMInterruptedException>(() => feedback.CheckCancel());
				Assert.True(feedback.IsCanceled());
			}
			finally
			{
				// Done in finally closes the window even when an assertion fails.
				feedback.Done();
			}
		}

		private static Form ProgressWindow()
		{
			foreach (Form form in System.Windows.Forms.Application.OpenForms)
			{
				if (form.Name == "UIFeedback" && form.Visible)
					return form;
			}
			return null;
		}
	}
}
