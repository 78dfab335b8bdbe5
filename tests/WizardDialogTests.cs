/*
 * Drives the datapool export wizard with a ModalDriver. A datapool is built from a CSV in a
 * temporary datastore and exported over an existing file. The overwrite question is first refused,
 * which shows the wizard again with the same path, and then accepted.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Dp;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>The wizard dialog as the datapool export drives it.</summary>
	public class WizardDialogTests
	{
		[Fact]
		public void ExportingADatapoolOverAFileAsksFirstAndAFinishRefusedShowsTheWizardAgain()
		{
			string datastore = Path.Combine(Path.GetTempPath(), "ds" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(datastore);
			try
			{
				string csv = Path.Combine(datastore, "people.csv");
				File.WriteAllText(csv, "Name,Age\r\nAnn,42\r\n");
				// Builds people.rftdp from the two-line CSV with a comma separator, so the export
				// has known content to write.
				new DatapoolCreate(datastore, "people.rftdp", csv, ",", true, false, false).Run();
				string target = Path.Combine(datastore, "out.csv");
				File.WriteAllText(target, "old");

				// Answers are used in the order queued: wizard, No, wizard again, Yes.
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(d =>
					{
						// Finish is disabled until a target file is entered.
						Assert.False(ModalDriver.Find(d, "finishButton").Enabled);
						ModalDriver.Find(d, "textBoxCSVFile").Text = target;
						ModalDriver.Click(d, "finishButton");
					});
					driver.Answer(box => ModalDriver.Click(box, "No"));
					driver.Answer(d =>
					{
						// After No the old file is untouched, and the wizard keeps the chosen
						// path.
						Assert.Equal("old", File.ReadAllText(target));
						Assert.Equal(target, ModalDriver.Find(d, "textBoxCSVFile").Text);
						ModalDriver.Click(d, "finishButton");
					});
					driver.Answer(box => ModalDriver.Click(box, "Yes"));
					Assert.True(new ExportDatapoolAction(null, datastore, "people.rftdp").Run());
				}
				// The export reproduces the source CSV exactly, replacing "old".
				Assert.Equal("Name,Age\r\nAnn,42\r\n", File.ReadAllText(target));
			}
			finally
			{
				Directory.Delete(datastore, true);
			}
		}
	}
}
