/*
 * Runs the source-control operations end to end in the view the base class builds. Each modal
 * dialog is answered by a ModalDriver callback queued before the call that shows it. Attributes
 * written with SetRecord create the conflicts under test, such as a branch mastered elsewhere or
 * another user's reserved checkout, and State reads each file's resulting CM state. Tests that
 * change ClearCase preferences put them back in finally blocks, so the next test in the shared UI
 * collection starts from the stored defaults.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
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
				// The answer is queued before run(), because run() shows the check-out prompt
				// modally and blocks until it is answered.
				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				CheckoutOnDemandAction action = new CheckoutOnDemandAction(script.GetScriptFile().FullName);
				new CheckoutOnDemandAction(notes);
				Assert.True(action.run());
			}
			// Every file the script transaction lists must be checked out by this view, and
			// unreserved.
			foreach (DiskObj file in new CMScriptTransaction(script).List())
			{
				Assert.True(State(file.GetPath()).IsCheckedOutSelf(), file.GetPath());
				Assert.False(State(file.GetPath()).IsCheckedOutSelfReserved());
			}
			// notes.txt is not among the script's files, so it stays checked in.
			Assert.False(State(notes).IsCheckedOutSelf());
		}

		[Fact]
		public void WithoutClearCaseRunningNothingIsUnderCMAndNoCheckOutIsAsked()
		{
			// With the setting at "installed" rather than "running", the action returns true and
			// no prompt is answered.
			Environment.SetEnvironmentVariable(ClearCase.SETTING, "installed");
			using (new ModalDriver())
			{
				Assert.True(new CheckoutOnDemandAction(script.GetScriptFile().FullName).run());
			}
			Assert.False(State(script.GetScriptFile().FullName).IsUnderCM());
			// Switching back to running shows that the earlier call checked nothing out.
			Environment.SetEnvironmentVariable(ClearCase.SETTING, "running");
			Assert.False(State(script.GetScriptFile().FullName).IsCheckedOutSelf());
		}

		[Fact]
		public void AHijackedFileIsShownAsTheProblemAndReplacedWhenTheUserSaysSo()
		{
			// Writing the file without a checkout is what makes it hijacked in a snapshot view.
			File.WriteAllText(notes, "changed without a checkout");
			Assert.True(State(notes).IsHijacked());
			SelectionItemMgr manager = new SelectionItemMgr();
			manager.Append(notes);
			manager.BuildSelectionList(CMOperation.CHECKOUT_RESERVED_OPERATION, "review");
			string problem = null;
			string row = null;
			using (ModalDriver driver = new ModalDriver())
			{
				// The callback records the problem text and the first row's name column and check
				// state, then chooses to replace the hijacked file before pressing OK.
				driver.Answer(dialog =>
				{
					problem = ModalDriver.Find(dialog, "ProblemLabel").Text;
					ListView selection = (ListView) ModalDriver.Find(dialog, "SelectionListView");
					row = selection.Items[0].SubItems[1].Text + " " + selection.Items[0].Checked;
					((RadioButton) ModalDriver.Find(dialog, "HijackReplaceRadioButton")).PerformClick();
					ModalDriver.Click(dialog, "OKButton");
				});
				// The details dialog is answered inside this call. It returns false because OK was
				// pressed.
				Assert.False(manager.DoesProblemCauseCancel());
			}
			Assert.Equal(Message.Fmt("wsw.lookup_cor.hijack"), problem);
			Assert.Equal("notes.txt True", row);
			manager.Run();
			Assert.False(manager.IsProblemInOperation());
			Assert.True(State(notes).IsCheckedOutSelfReserved());
			// Replacing restores the checked-in content. The hijacked text survives in a ".keep"
			// copy beside the file.
			Assert.Equal("first", File.ReadAllText(notes));
			Assert.Equal("changed without a checkout", File.ReadAllText(notes + ".keep"));
		}

		[Fact]
		public void RequestedMastershipClearsTheProblemAndTheFileIsCheckedOutReserved()
		{
			// master=false makes the file mastered elsewhere, which is a problem for a reserved
			// checkout.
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
					// The label empties only after the request completes, so WaitFor pumps
					// messages until the text is empty or 10 seconds pass.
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
			// After the run, the branch is mastered here and the reserved checkout went through.
			Assert.True(ClearCase.GetInstance().IsMasterOfBranch(notes, false));
			Assert.True(State(notes).IsCheckedOutSelfReserved());
		}

		[Fact]
		public void AReservedCheckOutOfAFileCheckedOutHereAndAnAddToAFolderMasteredElsewhereAreProblemsAndF1ShowsHelp()
		{
			RftNet rftNet = new RftNet();
			DevEnv ide = new DevEnv(datastore);
			new rational_ide(ide.Dte);
			string added = Path.Combine(datastore, "new.txt");
			File.WriteAllText(added, "new");
			ArrayList shown = new ArrayList();
			// One callback answers both details dialogs. It records the first row's name, check
			// state and problem text, and raises the protected OnClick of SelectionElements
			// through reflection. It then presses F1 on the list and cancels.
			Action<Form> answer = dialog =>
			{
				ListViewItem row = ((ListView) ModalDriver.Find(dialog, "SelectionListView")).Items[0];
				shown.Add(row.SubItems[1].Text + " " + row.Checked + " " + ModalDriver.Find(dialog, "ProblemLabel").Text);
				typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ModalDriver.Find(dialog, "SelectionElements"), new object[] { EventArgs.Empty });
				PressF1(ModalDriver.Find(dialog, "SelectionListView"));
				ModalDriver.Click(dialog, "CMCancelButton");
			};
			using (ModalDriver driver = new ModalDriver())
			{
				// The answers are used in order: the checkout-options dialog (F1, then cancel),
				// then the details dialog of the reserved checkout, then that of the add.
				driver.Answer(dialog =>
				{
					PressF1(ModalDriver.Find(dialog, "UnreservedButton"));
					ModalDriver.Click(dialog, "CMCancelButton1");
				}).Answer(answer).Answer(answer);
				rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKOUT);
				// The unreserved checkout shows no dialog and succeeds. The reserved checkout that
				// follows, of a file already checked out here, raises a problem, is cancelled and
				// returns false.
				Assert.True(rftNet.SourceControl(CMOperation.CHECKOUT_UNRESERVED_OPERATION, notes, ""));
				Assert.False(rftNet.SourceControl(CMOperation.CHECKOUT_RESERVED_OPERATION, notes, ""));
				// Marking the datastore folder as mastered elsewhere makes adding new.txt into it
				// a problem. The cancel makes the call return false.
				SetRecord(datastore, "master=false;version=2;loaded=1");
				Assert.False(rftNet.SourceControl(CMOperation.ADDTOCM_OPERATION, added, ""));
			}
			Assert.Equal(new string[] { "notes.txt True " + Message.Fmt("wsw.lookup_cor.checkedouts"), "new.txt False " + Message.Fmt("wsw.lookup_addtocm.master") }, shown.ToArray(typeof(string)));
			// ide.Commands collects the help commands in the order issued: the options topic once,
			// then the details topic once per details dialog.
			Assert.Equal(new string[] { "Help.F1Help RFT.NT_CC_CheckoutOpts.htm", "Help.F1Help RFT.NT_CC_Details.htm", "Help.F1Help RFT.NT_CC_Details.htm" }, ide.Commands.ToArray());
			// The cancelled reserved checkout leaves notes.txt checked out unreserved only.
			Assert.False(State(notes).IsCheckedOutSelfReserved());
		}

		// Hands F1's key-up to the control with the focus, as the window system does.
		private static void PressF1(Control focused)
		{
			// Focus comes first so that the control handling the key is the focused one.
			focused.Focus();
			// 0x101 is the Windows key-up message, and wParam carries the key code.
			object[] key = { System.Windows.Forms.Message.Create(focused.Handle, 0x101, (IntPtr) Keys.F1, IntPtr.Zero) };
			// WndProc is protected, so it is reached through reflection.
			typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(focused, key);
		}

		[Fact]
		public void TheListsAreRefreshedBeforeAnItemIsSelectedAndWithoutADetailViewer()
		{
			SelectionItemMgr manager = new SelectionItemMgr();
			manager.Append(notes);
			manager.Append(script.GetScriptFile().FullName);
			manager.BuildSelectionList(CMOperation.CHECKOUT_RESERVED_OPERATION, "");
			ListView selection = new ListView();
			// Refreshing the same ListView twice must still leave one row per selected file, two
			// here. A null detail viewer must be accepted.
			manager.RefreshViewer(selection, null, new Label());
			manager.RefreshViewer(selection, null, new Label());
			Assert.Equal(2, selection.Items.Count);
		}

		[Fact]
		public void CheckingInANewFolderAddsTheFolderWithItsFiles()
		{
			string data = Path.Combine(datastore, "Data");
			Directory.CreateDirectory(data);
			File.WriteAllText(Path.Combine(data, "input.csv"), "a,b");
			SelectionItemMgr manager = new SelectionItemMgr();
			manager.Append(data);
			// The folder and its file are not yet under CM, so the check-in must add them. The
			// parent datastore must also end up checked in.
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
			// The manager is a shared instance, so the finally block writes false to both stored
			// keys and resets it for later tests.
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
				// After Reset, the getters show that the dialog's choices were stored.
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
					// The first show stores the choice for the session only. The second show must
					// open with the box still checked.
					preferences.Show(CShpSCCCOMMAND.SCC_COMMAND_UNCHECKOUT);
					preferences.Show(CShpSCCCOMMAND.SCC_COMMAND_UNCHECKOUT);
				}
				Assert.True(shownAgain);
				Assert.True(preferences.GetCreateKeep());
				// The stored preference is untouched, so the choice does not outlast the session.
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
					// Choosing Reserved in the checkout options makes the plain CHECKOUT_OPERATION
					// reserved.
					rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKOUT);
					Assert.True(rftNet.SourceControl(CMOperation.CHECKOUT_OPERATION, script.GetScriptFile().FullName, "edit"));
					// Another user's reserved checkout turns the next checkout into a problem. The
					// queued cancel answer makes it return false and check out nothing.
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
						// The help button issues the check-in options topic, recorded in
						// ide.Commands.
						ModalDriver.Click(dialog, "CMHelpButton1");
						ModalDriver.Click(dialog, "CMCancelButton1");
					});
					rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKIN);
					rftNet.ShowSourceControlOptions(CShpSCCCOMMAND.SCC_COMMAND_CHECKIN);
					Assert.True(rftNet.SourceControl(CMOperation.CHECKOUT_UNRESERVED_OPERATION, notes, ""));
					File.WriteAllText(notes, "second");
					// With KeepCheckedOut set, the check-in stores "second" but leaves the file
					// checked out.
					Assert.True(rftNet.SourceControl(CMOperation.CHECKIN_OPERATION, notes, "second"));
					Assert.True(State(notes).IsCheckedOutSelf());
					File.WriteAllText(notes, "third");
					// Undoing the checkout drops "third" and returns the file to the checked-in
					// "second".
					Assert.True(rftNet.SourceControl(CMOperation.UNCHECKOUT_OPERATION, notes, ""));
				}
				Assert.True(shownAgain);
				Assert.Equal(new string[] { "Help.F1Help RFT.Nt_CC_CheckinOpts.htm" }, ide.Commands.ToArray());
				Assert.False(State(notes).IsCheckedOutSelf());
				Assert.Equal("second", File.ReadAllText(notes));
			}
			finally
			{
				// The option is per session, so it is cleared directly rather than through the
				// stored preferences.
				ClearCasePreferencesMgr.GetInstance().SetKeepCheckedOut(false);
			}
		}
	}
}
