using System;
using System.IO;
using System.Windows.Forms;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Cm;
using StandIn.VisualStudio;
using Xunit;
using Message = Privaro.Test.Ft.Util.Message;

namespace Privaro.Test.Ft.Tests.Cm
{
	/// <summary>
	/// The source-control jobs as the add-in runs them: check-out on demand, an operation through
	/// SelectionItemMgr with its details dialog, mastership, and the ClearCase preferences.
	/// </summary>
	[Collection("UI")]
	public class SourceControlTests : SnapshotView
	{
		[Fact]
		public void CheckOutOnDemandChecksOutTheScriptsFilesWhenTheUserSaysYes()
		{
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				Assert.True(new CheckoutOnDemandAction(script.GetScriptFile().FullName).run());
			}
			foreach (DiskObj file in new CMScriptTransaction(script).List())
			{
				Assert.True(State(file.GetPath()).IsCheckedOutSelf(), file.GetPath());
				Assert.False(State(file.GetPath()).IsCheckedOutSelfReserved());
			}
			Assert.False(State(notes).IsCheckedOutSelf());
		}

		[Fact]
		public void WithoutClearCaseRunningNothingIsUnderCMAndNoCheckOutIsAsked()
		{
			Environment.SetEnvironmentVariable(ClearCase.SETTING, "installed");
			using (new ModalDriver())
			{
				Assert.True(new CheckoutOnDemandAction(script.GetScriptFile().FullName).run());
			}
			Assert.False(State(script.GetScriptFile().FullName).IsUnderCM());
			Environment.SetEnvironmentVariable(ClearCase.SETTING, "running");
			Assert.False(State(script.GetScriptFile().FullName).IsCheckedOutSelf());
		}

		[Fact]
		public void AHijackedFileIsShownAsTheProblemAndReplacedWhenTheUserSaysSo()
		{
			File.WriteAllText(notes, "changed without a checkout");
			Assert.True(State(notes).IsHijacked());
			SelectionItemMgr manager = new SelectionItemMgr();
			manager.Append(notes);
			manager.BuildSelectionList(CMOperation.CHECKOUT_RESERVED_OPERATION, "review");
			string problem = null;
			string row = null;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(dialog =>
				{
					problem = ModalDriver.Find(dialog, "ProblemLabel").Text;
					ListView selection = (ListView) ModalDriver.Find(dialog, "SelectionListView");
					row = selection.Items[0].SubItems[1].Text + " " + selection.Items[0].Checked;
					((RadioButton) ModalDriver.Find(dialog, "HijackReplaceRadioButton")).PerformClick();
					ModalDriver.Click(dialog, "OKButton");
				});
				Assert.False(manager.DoesProblemCauseCancel());
			}
			Assert.Equal(Message.Fmt("wsw.lookup_cor.hijack"), problem);
			Assert.Equal("notes.txt True", row);
			manager.Run();
			Assert.False(manager.IsProblemInOperation());
			Assert.True(State(notes).IsCheckedOutSelfReserved());
			Assert.Equal("first", File.ReadAllText(notes));
			Assert.Equal("changed without a checkout", File.ReadAllText(notes + ".keep"));
		}

		[Fact]
		public void RequestedMastershipClearsTheProblemAndTheFileIsCheckedOutReserved()
		{
			SetRecord(notes, "master=false");
			SelectionItemMgr manager = new SelectionItemMgr();
			manager.Append(notes);
			manager.BuildSelectionList(CMOperation.CHECKOUT_RESERVED_OPERATION, "");
			string before = null;
			string after = null;
			bool requestEnabled = true;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(dialog =>
				{
					Label problem = (Label) ModalDriver.Find(dialog, "ProblemLabel");
					Control request = ModalDriver.Find(dialog, "RequestMastershipButton");
					before = problem.Text;
					ModalDriver.Click(dialog, "RequestMastershipButton");
					WaitFor(() => problem.Text.Length == 0);
					after = problem.Text;
					requestEnabled = request.Enabled;
					ModalDriver.Click(dialog, "OKButton");
				});
				Assert.False(manager.DoesProblemCauseCancel());
			}
			Assert.Equal(Message.Fmt("wsw.lookup_cou_master"), before);
			Assert.Equal("", after);
			Assert.False(requestEnabled);
			manager.Run();
			Assert.True(ClearCase.GetInstance().IsMasterOfBranch(notes, false));
			Assert.True(State(notes).IsCheckedOutSelfReserved());
		}

		[Fact]
		public void CheckingInANewFolderAddsTheFolderWithItsFiles()
		{
			string data = Path.Combine(datastore, "Data");
			Directory.CreateDirectory(data);
			File.WriteAllText(Path.Combine(data, "input.csv"), "a,b");
			SelectionItemMgr manager = new SelectionItemMgr();
			manager.Append(data);
			manager.BuildSelectionList(CMOperation.CHECKIN_OPERATION, "new data");
			using (new ModalDriver())
			{
				Assert.False(manager.DoesProblemCauseCancel());
				manager.Run();
			}
			Assert.False(manager.IsProblemInOperation());
			foreach (string path in new string[] { data, Path.Combine(data, "input.csv"), datastore })
			{
				Assert.True(State(path).IsUnderCM(), path);
				Assert.False(State(path).IsCheckedOutSelf(), path);
			}
		}

		[Fact]
		public void ClearCaseOptionsAreStoredAndReadAgain()
		{
			ClearCasePreferencesMgr preferences = ClearCasePreferencesMgr.GetInstance();
			try
			{
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(dialog =>
					{
						((RadioButton) ModalDriver.Find(dialog, "ReservedButton")).PerformClick();
						((CheckBox) ModalDriver.Find(dialog, "CreateKeepCheckBox")).Checked = true;
						ModalDriver.Click(dialog, "CMOKButton1");
					});
					preferences.Show(CShpSCCCOMMAND.SCC_COMMAND_OPTIONS);
				}
				preferences.Reset();
				Assert.True(preferences.GetReserved());
				Assert.True(preferences.GetCreateKeep());
			}
			finally
			{
				PreferenceStore.GetPreferenceStore().SetValue("CheckoutReserved", false);
				PreferenceStore.GetPreferenceStore().SetValue("CreateKeepFile", false);
				preferences.Reset();
			}
		}

		[Fact]
		public void TheUndoCheckOutChoiceLastsTheSessionAndIsShownAgain()
		{
			ClearCasePreferencesMgr preferences = ClearCasePreferencesMgr.GetInstance();
			bool shownAgain = false;
			try
			{
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(dialog =>
					{
						((CheckBox) ModalDriver.Find(dialog, "CreateKeepCheckBox")).Checked = true;
						ModalDriver.Click(dialog, "CMOKButton1");
					}).Answer(dialog =>
					{
						shownAgain = ((CheckBox) ModalDriver.Find(dialog, "CreateKeepCheckBox")).Checked;
						ModalDriver.Click(dialog, "CMCancelButton1");
					});
					preferences.Show(CShpSCCCOMMAND.SCC_COMMAND_UNCHECKOUT);
					preferences.Show(CShpSCCCOMMAND.SCC_COMMAND_UNCHECKOUT);
				}
				Assert.True(shownAgain);
				Assert.True(preferences.GetCreateKeep());
				Assert.False(PreferenceStore.GetPreferenceStore().GetBoolean("CreateKeepFile"));
			}
			finally
			{
				preferences.Reset();
			}
		}

		[Fact]
		public void ACheckOutIsReservedAsTheCheckOutOptionsSayAndACancelledProblemRunsNothing()
		{
			RftNet rftNet = new RftNet();
			try
			{
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(dialog =>
					{
						((RadioButton) ModalDriver.Find(dialog, "ReservedButton")).PerformClick();
						ModalDriver.Click(dialog, "CMOKButton1");
					}).Answer(dialog => ModalDriver.Click(dialog, "CMCancelButton"));
					rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKOUT);
					Assert.True(rftNet.SourceControl(CMOperation.CHECKOUT_OPERATION, script.GetScriptFile().FullName, "edit"));
					SetRecord(notes, "checkouts=other:reserved");
					Assert.False(rftNet.SourceControl(CMOperation.CHECKOUT_OPERATION, notes, ""));
				}
				Assert.True(State(script.GetScriptFile().FullName).IsCheckedOutSelfReserved());
				Assert.False(State(notes).IsCheckedOutSelf());
			}
			finally
			{
				ClearCasePreferencesMgr.GetInstance().Reset();
			}
		}

		[Fact]
		public void TheCheckInOptionsKeepCheckedOutLeavesTheNextCheckInCheckedOutAndHelpShowsTheirTopic()
		{
			RftNet rftNet = new RftNet();
			DevEnv ide = new DevEnv(datastore);
			new rational_ide(ide.Dte);
			bool shownAgain = false;
			try
			{
				using (ModalDriver driver = new ModalDriver())
				{
					driver.Answer(dialog =>
					{
						((CheckBox) ModalDriver.Find(dialog, "KeepCheckedOut")).Checked = true;
						ModalDriver.Click(dialog, "CMOKButton1");
					}).Answer(dialog =>
					{
						shownAgain = ((CheckBox) ModalDriver.Find(dialog, "KeepCheckedOut")).Checked;
						ModalDriver.Click(dialog, "CMHelpButton1");
						ModalDriver.Click(dialog, "CMCancelButton1");
					});
					rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKIN);
					rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKIN);
					Assert.True(rftNet.SourceControl(CMOperation.CHECKOUT_UNRESERVED_OPERATION, notes, ""));
					File.WriteAllText(notes, "second");
					Assert.True(rftNet.SourceControl(CMOperation.CHECKIN_OPERATION, notes, "second"));
					Assert.True(State(notes).IsCheckedOutSelf());
					File.WriteAllText(notes, "third");
					Assert.True(rftNet.SourceControl(CMOperation.UNCHECKOUT_OPERATION, notes, ""));
				}
				Assert.True(shownAgain);
				Assert.Equal(new string[] { "Help.F1Help RFT.Nt_CC_CheckinOpts.htm" }, ide.Commands.ToArray());
				Assert.False(State(notes).IsCheckedOutSelf());
				Assert.Equal("second", File.ReadAllText(notes));
			}
			finally
			{
				ClearCasePreferencesMgr.GetInstance().SetKeepCheckedOut(false);
			}
		}
	}
}
