/*
 * Drives the options and preference pages through MergedOptionsManager, checking values against
 * what is stored and read back. The static constructor points APPDATA at a temporary profile
 * before any test of the class runs, so every preference file is written there. The profile is
 * shared by all the tests of the class, while each test gets a new manager built on two recording
 * stubs. Tests that override shared options restore them in finally blocks, so later tests start
 * again from the defaults.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using Privaro.Test.Ft.Recorder;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.VisualStudio.Launcher;
using Privaro.Test.Ft.VisualStudio.Options;
using Xunit;

namespace Privaro.Test.Ft.Tests.Options
{
	/// <summary>
	/// The option and preference pages as the add-in drives them, through MergedOptionsManager.
	/// The user's profile is a temporary folder of this run (APPDATA, which the preferences read).
	/// </summary>
	public class MergedOptionsManagerTests
	{
		/// <summary>
		/// Static, so one profile serves every test of the class in this run.
		/// </summary>
		private static readonly string profile = Path.Combine(Path.GetTempPath(), "ft-profile-" + Guid.NewGuid().ToString("N"));

		private readonly WarningsSeen dialog = new WarningsSeen();
		private readonly IDEModesKept modes = new IDEModesKept();
		private readonly MergedOptionsManager manager;

		static MergedOptionsManagerTests()
		{
			// Runs before the first instance is built, so the preferences never read the real
			// profile.
			Environment.SetEnvironmentVariable("APPDATA", profile);
		}

		public MergedOptionsManagerTests()
		{
			manager = new MergedOptionsManager(dialog, modes);
		}

		[Fact]
		public void OptionsTreeOverridesValidatesStoresAndRestores()
		{
			const string name = "rt.use_default_log_info";
			Assert.Equal("Logs", manager.GetCategoryDescription("log"));
			ArrayList names = new ArrayList();
			// The first and next calls move a cursor over the category's options and give null
			// after the last. The getters below describe the option the cursor was last on, here
			// rt.use_default_log_info.
			for (string n = manager.GetFirstOptionName("log"); n != null; n = manager.GetNextOptionName())
				names.Add(n);
			Assert.Equal(new object[] { "rt.bring_up_logviewer", name }, names.ToArray());
			Assert.Equal(OptionDefinitionJava.BOOLEAN, manager.GetOptionType());
			Assert.Equal("Use the default log name without asking", manager.GetLabel());
			Assert.Equal(false, manager.GetValue());
			Assert.Equal("True", manager.GetFirstLegalValue());
			Assert.Equal("False", manager.GetNextLegalValue());
			Assert.Null(manager.GetNextLegalValue());

			// The page hands values back as text; they come out typed.
			Assert.NotNull(manager.ValidateValue(name, "maybe"));
			Assert.Null(manager.ValidateValue(name, "true"));
			manager.OverrideDefaultValue(name, "true");
			Assert.True(manager.IsDefaultValueOverridden(name));
			manager.Store();

			// Stored, and read again from the user's file.
			Assert.Contains(name + "\ttrue", File.ReadAllText(Path.Combine(profile, @"Privaro Software/Privaro Test/options.rftopt")));
			// Moves the cursor back to the second option so that GetValue reads it: now true,
			// while its default stays false.
			manager.GetFirstOptionName("log");
			manager.GetNextOptionName();
			Assert.Equal(true, manager.GetValue());
			Assert.Equal(false, manager.GetDefault());
			Assert.True(OptionManager.GetBoolean(name));

			// After a restore and a store the override is gone and the option reads false again.
			manager.RestoreDefaultValue(name);
			Assert.False(manager.IsDefaultValueOverridden(name));
			manager.Store();
			Assert.False(manager.IsDefaultValueOverridden(name));
			Assert.False(OptionManager.GetBoolean(name));
		}

		[Fact]
		public void ScriptAssureSlidersGiveScoresAndBack()
		{
			int threshold, lastChance, ambiguous, warning, recognition, warningLevel;
			bool recognitionEnabled, warningEnabled;
			manager.ScriptAssureUpdateAdvValues(4, 2, out threshold, out lastChance, out ambiguous, out warning);
			// Levels 4 and 2 become four scores, with the threshold score below the last-chance
			// score.
			Assert.True(threshold < lastChance);

			// Turning the scores back gives the same levels, with both sliders enabled.
			manager.ScriptAssureUpdateStdValues(out recognition, out warningLevel, threshold, lastChance, ambiguous, warning,
				out recognitionEnabled, out warningEnabled);
			Assert.Equal(4, recognition);
			Assert.Equal(2, warningLevel);
			Assert.True(recognitionEnabled && warningEnabled);

			// Scores edited by hand are no level's: the nearest level shows, its slider disabled.
			manager.ScriptAssureUpdateStdValues(out recognition, out warningLevel, threshold, lastChance + 1, ambiguous, warning,
				out recognitionEnabled, out warningEnabled);
			Assert.Equal(4, recognition);
			Assert.False(recognitionEnabled);
			Assert.True(warningEnabled);

			// The error text of level 2 quotes the warning score; level 6 has none.
			Assert.Contains(warning.ToString(), manager.ScriptAssureGetErrorText(2));
			Assert.Equal("", manager.ScriptAssureGetErrorText(6));
		}

		[Fact]
		public void HighlightIsStoredAndHasItsDefaults()
		{
			byte r, g, b;
			int width, speed, time;
			manager.SetHighlightValues(0, 128, 255, 5, 2, 7);
			manager.GetHighlightValues(out r, out g, out b, out width, out speed, out time);
			// The six values come back as set: colour, width, speed and time.
			Assert.Equal(new int[] { 0, 128, 255, 5, 2, 7 }, new int[] { r, g, b, width, speed, time });

			manager.GetDefaultHighlightValues(out r, out g, out b, out width, out speed, out time);
			Assert.Equal(new int[] { 255, 0, 0, 3, 4, 3 }, new int[] { r, g, b, width, speed, time });
		}

		[Fact]
		public void MonitorPreferencesAreSavedAndReadAgain()
		{
			bool visibleDefault;
			manager.SetMonitorVisibleDuringPlayback(false);
			// The out value is the default, true, while the stored value reads false, also through
			// a new preferences object.
			Assert.False(manager.IsMonitorVisibleDuringPlayback(out visibleDefault));
			Assert.True(visibleDefault);
			Assert.False(new PlaybackMonitorPreferences().IsVisible());

			manager.SetRecorderMonitorValues(true, true, false, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0);
			bool toolbarOnly, timeStamp, help;
			byte re, ge, be, rw, gw, bw, ri, gi, bi;
			int filter;
			manager.GetRecorderMonitorValues(out toolbarOnly, out timeStamp, out help, out re, out ge, out be,
				out rw, out gw, out bw, out ri, out gi, out bi, out filter);
			// The order is three flags, then three RGB colours, then the filter; the second colour
			// is the warning message colour, 4, 5, 6.
			Assert.Equal(new object[] { true, true, false, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 },
				new object[] { toolbarOnly, timeStamp, help, (int) re, (int) ge, (int) be, (int) rw, (int) gw, (int) bw, (int) ri, (int) gi, (int) bi, filter });
			Assert.True(new ToolbarUIPreferences().IsVisible());
			MonitorUIPreferences reread = new MonitorUIPreferences();
			Assert.Equal(Color.FromArgb(4, 5, 6).ToArgb(), reread.GetWarningMessageColor().ToArgb());
			Assert.False(reread.IsShowHelpOnStartup());

			manager.GetDefaultRecorderMonitorValues(out toolbarOnly, out timeStamp, out help, out re, out ge, out be,
				out rw, out gw, out bw, out ri, out gi, out bi, out filter);
			Assert.Equal(new object[] { false, false, true, 255, 0, 0, 2 },
				new object[] { toolbarOnly, timeStamp, help, (int) re, (int) ge, (int) be, filter });
			// None of the calls raised a warning through the dialog stub.
			Assert.Empty(dialog.warnings);
		}

		[Fact]
		public void DatastoreValuesOverrideTheUsersWhileItIsNamed()
		{
			const string name = "rt.perform_playback_in_interactive_mode";
			string datastore = Path.Combine(profile, "datastore-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(datastore);
			// The datastore's own options file sets the option to false.
			File.WriteAllText(Path.Combine(datastore, "options.rftopt"), name + "\tfalse\n");
			MergedOption option = MergedOptions.GetOption(name);
			option.OverrideDefaultValue(true);
			Assert.True(OptionManager.GetBoolean(name));
			// Once rt.datastore names that folder, its value wins over the user's override, which
			// is still recorded. The finally block clears both, datastore first, so later tests
			// see the defaults.
			MergedOptions.GetOption("rt.datastore").OverrideDefaultValue(datastore);
			try
			{
				Assert.False(OptionManager.GetBoolean(name));
				Assert.True(option.IsDefaultValueOverridden());
				Assert.Equal(datastore, OptionManager.GetString("rt.datastore"));
			}
			finally
			{
				MergedOptions.GetOption("rt.datastore").RestoreDefaultValue();
				option.RestoreDefaultValue();
			}
			Assert.True(OptionManager.GetBoolean(name));
			Assert.Equal("", OptionManager.GetString("rt.datastore"));
		}

		[Fact]
		public void ValuesAreCheckedByTheirType()
		{
			MergedOption time = MergedOptions.GetOption("rt.time.find_object_delay_between_retries");
			// The delay option holds a double: "2.5" passes, the error for "abc" quotes it, it has
			// no list of legal values, and an unknown name gives null.
			Assert.Equal(1.0, time.GetDefaultValue());
			Assert.Null(manager.ValidateValue(time.GetName(), "2.5"));
			Assert.Contains("abc", manager.ValidateValue(time.GetName(), "abc"));
			Assert.Null(time.GetLegalValues());
			Assert.Null(MergedOptions.GetOption("rt.no_such_option"));
		}

		[Fact]
		public void PlaybackArgumentsKeepTheTenMostRecentOnce()
		{
			PlaybackArgsPreferences preferences = PlaybackArgsPreferences.GetPlaybackArgsPreferences();
			// Twelve scripts, then Script5 again, leave 5, 11, 10, 9, 8, 7, 6, 4, 3, 2 with the
			// most recent first. The list keeps ten, so arg1 and arg0 drop out, yet Script0's
			// argument is still found by its path.
			for (int i = 0; i < 12; i++)
				preferences.AddEntry(@"C:\ds\Script" + i + ".vb", "arg" + i);
			preferences.AddEntry(@"C:\ds\Script5.vb", "arg5");
			preferences.Save();
			PlaybackArgsPreferences reread = new PlaybackArgsPreferences();
			object[] mru = reread.GetMRU();
			Assert.Equal(10, mru.Length);
			Assert.Equal(new object[] { "arg5", "arg11", "arg10" }, new object[] { mru[0], mru[1], mru[2] });
			Assert.DoesNotContain("arg1", mru);
			Assert.Equal("arg0", reread.GetArgument(@"C:\ds\Script0.vb"));
			Assert.Null(reread.GetArgument(@"C:\ds\Other.vb"));
		}

		[Fact]
		public void RunArgumentsPageStartsFromTheInteractiveOptionAndTheArmFile()
		{
			const string name = "rt.perform_playback_in_interactive_mode";
			MergedOptions.GetOption(name).OverrideDefaultValue(false);
			// The page reads the interactive option and the ARM file when it is built; both are
			// undone in finally, after which a new page is interactive.
			File.WriteAllText(ArmRFTConstants.ARM_CONFIGURE_FILE, ArmRFTConstants.ARM_CONFIGURE_ENABLE + "\n");
			try
			{
				SpecifyRunArgumentsPageControl control = new SpecifyRunArgumentsPageControl();
				Assert.False(control.IsInteractive());
				Assert.True(control.IsArmEnabled());
			}
			finally
			{
				MergedOptions.GetOption(name).RestoreDefaultValue();
				File.Delete(ArmRFTConstants.ARM_CONFIGURE_FILE);
			}
			Assert.True(new SpecifyRunArgumentsPageControl().IsInteractive());
		}

		/// <summary>
		/// Keeps warnings for the assert; every other call throws, so an unexpected error or
		/// question fails the test.
		/// </summary>
		private class WarningsSeen : IMessageDialog
		{
			public readonly ArrayList warnings = new ArrayList();

			public void ShowWarning(string message) { warnings.Add(message); }
			public void ShowError(string message) { throw new NotSupportedException(message); }
			public void ShowThrowableAsError(Exception e) { throw new NotSupportedException(e.Message); }
			public bool AskYesNoQuestion(string question, object[] items) { throw new NotSupportedException(question); }
		}

		/// <summary>IDE modes that only keep their three values; the defaults are told apart by number.</summary>
		private class IDEModesKept : IIDEModes
		{
			public int record, playback, debug;

			public int GetRecordValue() { return record; }
			public int GetPlaybackValue() { return playback; }
			public int GetDebugValue() { return debug; }
			public int GetRecordValueDefault() { return 12; }
			public int GetPlaybackValueDefault() { return 11; }
			public int GetDebugValueDefault() { return 13; }
			public void SetRecordValue(int actionMode) { record = actionMode; }
			public void SetPlaybackValue(int actionMode) { playback = actionMode; }
			public void SetDebugValue(int actionMode) { debug = actionMode; }
			public void SetToRecord() { }
			public void SetToAfterRecord() { }
		}
	}
}
