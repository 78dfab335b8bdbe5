using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.Ui.WizardDialog;
using Privaro.Test.Ft.VisualStudio.Dp;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>
	/// The wizard dialog as the datapool export drives it, and the rules of page order, banner and
	/// buttons, which no wizard of the add-in with two pages in the build yet shows, through a
	/// two-page wizard whose first page, like the export and import pages, is complete only once
	/// its field is filled.
	/// </summary>
	public class WizardDialogTests
	{
		private class NamePage : WizardPage
		{
			private readonly string name;
			private readonly List<string> log;
			private readonly UserControl control = new UserControl();
			public readonly TextBox field = new TextBox();

			public NamePage(string name, List<string> log)
			{
				this.name = name;
				this.log = log;
				field.Name = name + "Field";
				field.TextChanged += delegate
				{
					SetErrorMessage(field.Text == "bad" ? "Invalid name" : null);
					SetPageComplete(field.Text.Length > 0);
				};
				control.Controls.Add(field);
				SetControl(control);
			}

			public override void SetVisible(bool visible)
			{
				log.Add(name + ".SetVisible(" + visible + ") in " + (control.ParentForm == null ? "no form" : control.ParentForm.GetType().Name)
					+ (GetWizard().GetContainer() == null ? " without container" : ""));
				if (visible)
				{
					SetTitle(name);
					SetDescription("Enter a " + name);
				}
			}

			public override void PerformHelp()
			{
				log.Add(name + ".PerformHelp");
			}

			public override bool PreProcessFinish()
			{
				log.Add(name + ".PreProcessFinish");
				return true;
			}
		}

		private class NameWizard : Wizard
		{
			private readonly List<string> log;
			public NamePage first;
			public NamePage second;

			public NameWizard(List<string> log)
			{
				this.log = log;
			}

			public override void AddPages()
			{
				log.Add("AddPages");
				first = new NamePage("script", log);
				AddPage(first);
				first.SetPageComplete(false);
				second = new NamePage("map", log);
				AddPage(second);
			}

			public override bool PerformFinish()
			{
				log.Add("PerformFinish");
				return true;
			}
		}

		private static string Banner(Form dialog)
		{
			return ModalDriver.Find(dialog, "titleLabel").Text + ": " + ModalDriver.Find(dialog, "messageLabel").Text;
		}

		[Fact]
		public void PagesAreWalkedAndFinishOnlyClosesTheDialog()
		{
			List<string> log = new List<string>();
			NameWizard wizard = new NameWizard(log);
			WizardDialog dialog = new WizardDialog(wizard);
			Assert.Equal(new string[] { "AddPages", "script.SetVisible(True) in WizardDialog" }, log);
			Assert.Same(ModalDriver.Find(dialog, "finishButton"), dialog.AcceptButton);

			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(d =>
				{
					Assert.False(ModalDriver.Find(d, "finishButton").Enabled);
					Assert.False(ModalDriver.Find(d, "nextButton").Enabled);
					Assert.False(ModalDriver.Find(d, "backButton").Enabled);
					ModalDriver.Find(d, "scriptField").Text = "bad";
					Assert.Equal("script: Invalid name", Banner(d));
					ModalDriver.Find(d, "scriptField").Text = "Script1";
					Assert.Equal("script: Enter a script", Banner(d));
					ModalDriver.Click(d, "nextButton");
					Assert.Equal("map: Enter a map", Banner(d));
					ModalDriver.Click(d, "backButton");
					ModalDriver.Click(d, "helpButton");
					ModalDriver.Click(d, "finishButton");
				});
				Assert.Equal(DialogResult.OK, dialog.ShowDialog());
			}
			Assert.True(dialog.GetFinish());
			Assert.Equal(new string[] { "AddPages", "script.SetVisible(True) in WizardDialog",
				"script.SetVisible(False) in WizardDialog", "map.SetVisible(True) in WizardDialog",
				"map.SetVisible(False) in WizardDialog", "script.SetVisible(True) in WizardDialog",
				"script.PerformHelp", "script.PreProcessFinish" }, log);
		}

		[Fact]
		public void ExportingADatapoolOverAFileAsksFirstAndAFinishRefusedShowsTheWizardAgain()
		{
			string datastore = Path.Combine(Path.GetTempPath(), "ds" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(datastore);
			try
			{
				string csv = Path.Combine(datastore, "people.csv");
				File.WriteAllText(csv, "Name,Age\r\nAnn,42\r\n");
				new DatapoolCreate(datastore, "people.rftdp", csv, ",", true, false, false).Run();
				string target = Path.Combine(datastore, "out.csv");
				File.WriteAllText(target, "old");

				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(d =>
					{
						Assert.False(ModalDriver.Find(d, "finishButton").Enabled);
						ModalDriver.Find(d, "textBoxCSVFile").Text = target;
						ModalDriver.Click(d, "finishButton");
					});
					driver.Answer(box => ModalDriver.Click(box, "No"));
					driver.Answer(d =>
					{
						Assert.Equal("old", File.ReadAllText(target));
						Assert.Equal(target, ModalDriver.Find(d, "textBoxCSVFile").Text);
						ModalDriver.Click(d, "finishButton");
					});
					driver.Answer(box => ModalDriver.Click(box, "Yes"));
					Assert.True(new ExportDatapoolAction(null, datastore, "people.rftdp").Run());
				}
				Assert.Equal("Name,Age\r\nAnn,42\r\n", File.ReadAllText(target));
			}
			finally
			{
				Directory.Delete(datastore, true);
			}
		}
	}
}
