using Privaro.Test.Ft.Services.Ide;
using System;
using System.Collections;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Ui;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Recorder;

namespace Privaro.Test.Ft.VisualStudio.Options
{
	/// <summary>
	/// This class is the facade for the managed options and preferences.
	/// </summary>
	public class MergedOptionsManager
	{
		// iterators or list
		private IEnumerator options;						// over list of options
		/// <summary>
		/// The options and legalValues cursors, and the current option in opt, are shared state.
		/// Only one option walk and one legal-value walk can be in progress at a time.
		/// </summary>
		private IEnumerator legalValues;					// over list of LegalValues
		
		private MergedOption opt;							// the current option

		private IMessageDialog messageDialog;			// to display user messages		
		private IIDEModes ideModes;
		private ScriptAssure scriptAssure = new ScriptAssure();
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="messageDialog">the dialog manager component</param>
		public MergedOptionsManager(IMessageDialog messageDialog, IIDEModes ideModes)
		{
			this.messageDialog = messageDialog;
			this.ideModes = ideModes;
		}
		
		
		#region options methods
		
		/// <summary>
		/// Returns the label text for an option category.
		/// </summary>
		/// <param name="category">the category.</param>
		/// <returns>the text value.</returns>
		public string GetCategoryDescription(string category)
		{
			return MergedOptions.GetCategoryDescription(category);
		}
		
		/// <summary>
		/// Pointer to the first element of the list.
		/// </summary>
		/// <param name="category">The category.</param>
		/// <returns>the name of the option.</returns>
		public string GetFirstOptionName(string category)
		{
			// Replaces any walk already in progress. It must be called before GetNextOptionName or
			// any getter that reads opt.
			ArrayList options = MergedOptions.GetOptions(category);
			this.options = options.GetEnumerator();
			this.options.Reset();
			return GetNextOptionName();
		}

		/// <summary>
		/// Returns the name of the next option or null.
		/// </summary>
		/// <returns>the name of the option.</returns>
		public string GetNextOptionName()
		{
			// Before the first GetFirstOptionName call, options is null and this throws. Once the
			// walk has ended, it returns null and opt keeps the last option.
			if (options.MoveNext())
			{
				opt = (MergedOption) options.Current;
				return opt.GetName();
			}
			return null;
		}
		
		/// <summary>
		/// Returns the type of the current option.
		/// </summary>
		/// <returns>The type enum.</returns>
		public int GetOptionType()
		{
			// Reads the option last returned by GetFirstOptionName or GetNextOptionName.
			return opt.GetOptionType();
		}
		
		/// <summary>
		/// Returns the label text of the current option.
		/// </summary>
		/// <returns>The text.</returns>
		public string GetLabel()
		{
			return opt.GetLabel();
		}
		
		/// <summary>
		/// Returns the resulting current value of the current option.
		/// </summary>
		/// <returns>The value - can be null.</returns>
		public object GetValue()
		{
			return opt.GetDefaultValue();
		}
		
		/// <summary>
		/// Returns the default value (not the resulting value from the inheritance) of the current option.
		/// </summary>
		/// <returns>The value - can be null.</returns>
		public object GetDefault()
		{
			return opt.GetDefault();
		}
		
		/// <summary>
		/// Pointer to the first element of the Legal Values list.
		/// </summary>
		/// <returns>The legal value text.</returns>
		public string GetFirstLegalValue()
		{
			// When the current option has no list, this returns null and legalValues still points
			// at the previous list. Call GetNextLegalValue only after a non-null result here.
			ArrayList lv = opt.GetLegalValues();
			// is there a list?
			if (lv != null) 
			{
				legalValues = lv.GetEnumerator();
				legalValues.Reset();
				return GetNextLegalValue();
			}
			return null;
		}
		
		/// <summary>
		/// Pointer to the next Legal Values element if exist else null value.
		/// </summary>
		/// <returns>The legal value as String.</returns>
		public string GetNextLegalValue()
		{
			if (legalValues.MoveNext())
			{
				// Legal values are returned through ToString, so non-string values arrive in their
				// string form.
				return legalValues.Current.ToString();
			}
			return null;
		}

		/// <summary>
		/// Restore the locally defined value.
		/// </summary>
		/// <param name="optionName">the option</param>
		public void RestoreDefaultValue(string optionName)
		{
			// The name-based methods look the option up directly and neither use nor move the opt
			// cursor.
			MergedOption option = MergedOptions.GetOption(optionName);
			option.RestoreDefaultValue();
		}
		
		/// <summary>
		/// Is the locally defined value specified? 
		/// Use this function together with the <code>OverrideDefaultValue</code>feature.
		/// </summary>
		/// <param name="optionName">the option</param>
		/// <returns><code>true</code> or <code>false</code></returns>
		public bool IsDefaultValueOverridden(string optionName)
		{
			MergedOption option = MergedOptions.GetOption(optionName);
			return option.IsDefaultValueOverridden();
		}

		/// <summary>
		/// Override the locally defined value. 
		/// If <code>optionValue</code> == <code>null</code> then the value of this node is deleted.
		/// </summary>
		/// <param name="optionName">the option</param>
		/// <param name="optionValue">its new value</param>
		public void OverrideDefaultValue(string optionName, object optionValue)
		{
			MergedOption option = MergedOptions.GetOption(optionName);
			option.OverrideDefaultValue(optionValue);
		}
		
		/// <summary>
		/// Validate function without throwing an exception.
		/// </summary>
		/// <param name="optionName">the option</param>
		/// <param name="optionValue">its new value as a string</param>
		/// <returns>thhe exception message or NULL</returns>
		public string ValidateValue(string optionName, string optionValue)
		{
			// Any exception from Validate counts as invalid, and its message is returned. A null
			// result means the value passed.
			MergedOption option = MergedOptions.GetOption(optionName);
			try
			{
				option.Validate(optionValue);
			}
			catch (Exception e)
			{
				return e.Message;
			}
			return null;
		}

		/// <summary>
		/// Store all local changed option values.
		/// </summary>
		public void Store()
		{
			MergedOptions.Store();
		}
		#endregion		

		#region ScriptAssurePreferences
		/// <summary>
		/// Sets the SDF result values using the user's UI values.
		/// </summary>
		public void ScriptAssureUpdateAdvValues(int recognitionValue,
							int warningValue, out int recogThresholdValue,
							out int recogLastChanceValue, out int recogAmbiguousValue,
							out int recogWarningValue)
		{
			// Make sure the recorded values are up-to-date.
			scriptAssure.RecognitionValue = recognitionValue;
			scriptAssure.WarningValue = warningValue;
			
			// Calculate the persisted values.
			scriptAssure.CulculateAdvancedValues();
			
			// Return the results.
			recogThresholdValue = scriptAssure.RecogThresholdValue;
			recogLastChanceValue = scriptAssure.RecogLastChanceValue;
			recogAmbiguousValue = scriptAssure.RecogAmbiguousValue;
			recogWarningValue = scriptAssure.RecogWarningValue;
		}
		
		/// <summary>
		/// Sets the UI values using the SDF persisted values.
		/// </summary>
		public void ScriptAssureUpdateStdValues(out int recognitionValue,
							out int warningValue, int recogThresholdValue,
							int recogLastChanceValue, int recogAmbiguousValue,
							int recogWarningValue, out bool recognitionEnabled,
							out bool warningEnabled)
		{
			// Make sure that the persisted values are up-to-date.
			scriptAssure.RecogThresholdValue = recogThresholdValue;
			scriptAssure.RecogLastChanceValue = recogLastChanceValue;
			scriptAssure.RecogAmbiguousValue = recogAmbiguousValue;
			scriptAssure.RecogWarningValue = recogWarningValue;

			// Calculate the UI values.
			scriptAssure.CulculateStandardValues();
			
			// Return the results.
			recognitionValue = scriptAssure.RecognitionValue;
			warningValue = scriptAssure.WarningValue;
			recognitionEnabled = scriptAssure.RecognitionEnabled;
			warningEnabled = scriptAssure.WarningEnabled;
		}
		
		/// <summary>
		/// Gets the user error console error text from SDF persisted values.
		/// </summary>
		public string ScriptAssureGetErrorText(int number)
		{
			return scriptAssure.GetUserWarning(number);
		}
		
		
		#endregion
		
		#region Highlight, monitor and IDE mode preferences
		/// <summary>
		/// Sets the ADT preferences for the behaviour of the highlight flashing.
		/// </summary>
		public void SetHighlightValues(byte red, byte green, byte blue, int borderWidth, int flashSpeed, int displayTime)
		{
			// FromArgb with three components gives alpha 255, so the highlight color is always
			// stored opaque. Byte inputs keep every component within 0-255, so FromArgb cannot
			// reject them; for example, 255, 0, 0 gives opaque red.
			System.Drawing.Color c = System.Drawing.Color.FromArgb(red, green, blue);
			Privaro.Test.Ft.Ui.Highlight.SetOptions(c, borderWidth, flashSpeed, displayTime);
		}
	
		/// <summary>
		/// Gets the ADT preferences for the behaviour of the highlight flashing.
		/// </summary>
		public void GetHighlightValues(out byte red, out byte green, out byte blue, out int borderWidth, out int flashSpeed, out int displayTime)
		{
			// Read the application preferences.
			System.Drawing.Color c = Privaro.Test.Ft.Ui.Highlight.GetBorderColor();
			// Only R, G and B are returned, and the alpha of the stored color is dropped.
			red = c.R;
			green = c.G;
			blue = c.B;
			borderWidth = Privaro.Test.Ft.Ui.Highlight.GetBorderWidth();
			flashSpeed = Privaro.Test.Ft.Ui.Highlight.GetFlashSpeed();
			displayTime = Privaro.Test.Ft.Ui.Highlight.GetDisplayTime();
		}

		/// <summary>
		/// Gets the default ADT preferences for the behaviour
		/// of the highlight flashing.
		/// </summary>
		public void GetDefaultHighlightValues(out byte red, out byte green, out byte blue, out int borderWidth, out int flashSpeed, out int displayTime)
		{
			// Read the default application preferences.
			System.Drawing.Color c = Privaro.Test.Ft.Ui.Highlight.GetBorderColorDefault();
			red = c.R;
			green = c.G;
			blue = c.B;
			borderWidth = Privaro.Test.Ft.Ui.Highlight.GetBorderWidthDefault();
			flashSpeed = Privaro.Test.Ft.Ui.Highlight.GetFlashSpeedDefault();
			displayTime = Privaro.Test.Ft.Ui.Highlight.GetDisplayTimeDefault();
		}
		
		/// <summary>
		/// Returns whether the playback monitor is visible during script playback,
		/// and its default visibility.
		/// </summary>
		/// <returns></returns>
		public bool IsMonitorVisibleDuringPlayback(out bool visibleDefault)
		{
			PlaybackMonitorPreferences preferences = PlaybackMonitorPreferences.GetPlaybackMonitorPreferences();
			visibleDefault = PlaybackMonitorPreferences.GetVisibleDefault();
			return preferences.IsVisible();
		}
		
		/// <summary>
		/// Displays playback monitor during playback if @param visible is true else
		/// disables the playback monitor during script playback.
		/// </summary>
		/// <param name="visible"></param>
		public void SetMonitorVisibleDuringPlayback(bool visible)
		{
			// The change is saved at once here, not through Store.
			PlaybackMonitorPreferences preferences = PlaybackMonitorPreferences.GetPlaybackMonitorPreferences();
			preferences.SetVisible(visible);
			preferences.Save();
		}
		
		/// <summary>
		/// Returns the Recorder and Monitor message preferences. 
		/// </summary>
		/// <param name="displayRecorderToolbarOnly"></param>
		/// <param name="includeTimeStampInTheMessage"></param>
		/// <param name="showHelpOnStartup"></param>
		/// <param name="rError"></param>
		/// <param name="gError"></param>
		/// <param name="bError"></param>
		/// <param name="rWarning"></param>
		/// <param name="gWarning"></param>
		/// <param name="bWarning"></param>
		/// <param name="rInfo"></param>
		/// <param name="gInfo"></param>
		/// <param name="bInfo"></param>
		/// <param name="messageLevelFilter"></param>
		public void GetRecorderMonitorValues(out bool displayRecorderToolbarOnly, out bool includeTimeStampInTheMessage,
								out bool showHelpOnStartup, out byte rError, out byte gError, out byte bError, 
								out byte rWarning, out byte gWarning, out byte bWarning, out byte rInfo, 
								out byte gInfo, out byte bInfo, out int messageLevelFilter)
		{
			//defaults
			displayRecorderToolbarOnly = false;
			includeTimeStampInTheMessage = false;
			showHelpOnStartup = true;
			rError = gError = bError = rWarning = gWarning = bWarning = rInfo = gInfo = bInfo = 0;
			messageLevelFilter = 2;
			
			try
			{
				// get recorder preferences
				ToolbarUIPreferences preferences = ToolbarUIPreferences.GetToolbarUIPreferences();
				displayRecorderToolbarOnly = preferences.IsVisible();
			}
			catch(Exception e)
			{
				messageDialog.ShowWarning(e.ToString());
			}
			
			// Toolbar and monitor preferences are read in separate try blocks, so a failure in one
			// does not stop the other.
			try
			{
				// get monitor preferences
				MonitorUIPreferences preferences = MonitorUIPreferences.GetUIPreferences();
				includeTimeStampInTheMessage = preferences.IsIncludeTimeStamp();
			
				preferences = MonitorUIPreferences.GetUIPreferences();
				showHelpOnStartup = preferences.IsShowHelpOnStartup();
			
				// colors
				System.Drawing.Color c = preferences.GetErrorMessageColor();
				rError = c.R;
				gError = c.G;
				bError = c.B;
				
				c = preferences.GetWarningMessageColor();
				rWarning = c.R;
				gWarning = c.G;
				bWarning = c.B;
				
				c = preferences.GetInfoMessageColor();
				rInfo = c.R;
				gInfo = c.G;
				bInfo = c.B;
				
				messageLevelFilter = preferences.GetMessageLevelFilter();
			}
			catch(Exception e)
			{
				messageDialog.ShowWarning(e.ToString());
			}
		}
		
		/// <summary>
		/// Sets the Recorder and Monitor message preferences.
		/// </summary>
		/// <param name="displayRecorderToolbarOnly"></param>
		/// <param name="includeTimeStampInTheMessage"></param>
		/// <param name="showHelpOnStartup"></param>
		/// <param name="rError"></param>
		/// <param name="gError"></param>
		/// <param name="bError"></param>
		/// <param name="rWarning"></param>
		/// <param name="gWarning"></param>
		/// <param name="bWarning"></param>
		/// <param name="rInfo"></param>
		/// <param name="gInfo"></param>
		/// <param name="bInfo"></param>
		/// <param name="messageLevelFilter"></param>
		public void SetRecorderMonitorValues(bool displayRecorderToolbarOnly, bool includeTimeStampInTheMessage,
								bool showHelpOnStartup, byte rError, byte gError, byte bError, 
								byte rWarning, byte gWarning, byte bWarning, byte rInfo, 
								byte gInfo, byte bInfo, int messageLevelFilter)
		{
			// set recorder preferences
			try
			{
				// Each group is saved in its own try block, so a toolbar failure does not stop the
				// monitor settings from being written.
				ToolbarUIPreferences preferences = ToolbarUIPreferences.GetToolbarUIPreferences();
				preferences.SetVisible(displayRecorderToolbarOnly);
				preferences.Save();
			}
			catch(Exception e)
			{
				messageDialog.ShowWarning(e.ToString());
			}

			try
			{
				// set monitor preferences
				MonitorUIPreferences preferences = MonitorUIPreferences.GetUIPreferences();
				
				preferences.SetIncludeTimeStamp(includeTimeStampInTheMessage);
			
				preferences = MonitorUIPreferences.GetUIPreferences();
				preferences.SetShowHelpOnStartup(showHelpOnStartup);
			
				// colors
				System.Drawing.Color c = System.Drawing.Color.FromArgb(rError, gError, bError);
				preferences.SetErrorMessageColor(c);
				
				c = System.Drawing.Color.FromArgb(rWarning, gWarning, bWarning);
				preferences.SetWarningMessageColor(c);
				
				c = System.Drawing.Color.FromArgb(rInfo, gInfo, bInfo);
				preferences.SetInfoMessageColor(c);
				
				// value message filter
				preferences.SetMessageLevelFilter(messageLevelFilter);
				// Save is reached only when every setter above succeeded. Otherwise the full
				// exception text is shown as a warning.
				preferences.Save();
			}
			catch(Exception e)
			{
				messageDialog.ShowWarning(e.ToString());
			}
		}

		/// <summary>
		/// Returns the default Recorder and Monitor message preferences.
		/// </summary>
		/// <param name="displayRecorderToolbarOnly"></param>
		/// <param name="includeTimeStampInTheMessage"></param>
		/// <param name="showHelpOnStartup"></param>
		/// <param name="rError"></param>
		/// <param name="gError"></param>
		/// <param name="bError"></param>
		/// <param name="rWarning"></param>
		/// <param name="gWarning"></param>
		/// <param name="bWarning"></param>
		/// <param name="rInfo"></param>
		/// <param name="gInfo"></param>
		/// <param name="bInfo"></param>
		/// <param name="messageLevelFilter"></param>
		public void GetDefaultRecorderMonitorValues(out bool displayRecorderToolbarOnly, out bool includeTimeStampInTheMessage,
								out bool showHelpOnStartup, out byte rError, out byte gError, out byte bError, 
								out byte rWarning, out byte gWarning, out byte bWarning, out byte rInfo, 
								out byte gInfo, out byte bInfo, out int messageLevelFilter)
		{
			//defaults
			displayRecorderToolbarOnly = false;
			includeTimeStampInTheMessage = false;
			showHelpOnStartup = true;
			rError = gError = bError = rWarning = gWarning = bWarning = rInfo = gInfo = bInfo = 0;
			messageLevelFilter = 2;
			
			try
			{
				// get recorder preferences
				ToolbarUIPreferences preferences = ToolbarUIPreferences.GetToolbarUIPreferences();
				displayRecorderToolbarOnly = preferences.GetVisibleDefault();
			}
			catch(Exception e)
			{
				messageDialog.ShowWarning(e.ToString());
			}
			
			try
			{
				// get monitor preferences
				MonitorUIPreferences preferences = MonitorUIPreferences.GetUIPreferences();
				includeTimeStampInTheMessage = preferences.GetIncludeTimeStampDefault();
			
				preferences = MonitorUIPreferences.GetUIPreferences();
				showHelpOnStartup = preferences.GetShowHelpOnStartupDefault();
			
				// colors
				System.Drawing.Color c = preferences.GetErrorMessageColorDefault();
				rError = c.R;
				gError = c.G;
				bError = c.B;
				
				c = preferences.GetWarningMessageColorDefault();
				rWarning = c.R;
				gWarning = c.G;
				bWarning = c.B;
				
				c = preferences.GetInfoMessageColorDefault();
				rInfo = c.R;
				gInfo = c.G;
				bInfo = c.B;
				
				messageLevelFilter = preferences.GetMessageLevelFilterDefault();
			}
			catch(Exception e)
			{
				messageDialog.ShowWarning(e.ToString());
			}
		}
		
		/// <summary>
		/// Stores the IDE active mode (record/debug toolbar) settings
		/// </summary>
		/// <param name="run"></param>
		/// <param name="record"></param>
		/// <param name="debug"></param>
		public void SetIDEStateValues(int run, int record, int debug)
		{
			// The parameter order is run, record, debug, matching the getters, even though the
			// setters are called in a different order.
			ideModes.SetPlaybackValue(run);
			ideModes.SetDebugValue(debug);
			ideModes.SetRecordValue(record);
		}
			
		/// <summary>
		/// Gets the current IDE active mode (record/debug toolbar) settings
		/// </summary>
		/// <param name="run"></param>
		/// <param name="record"></param>
		/// <param name="debug"></param>
		public void GetIDEStateValues(out int run, out int record, out int debug)
		{
			run = ideModes.GetPlaybackValue();
			record = ideModes.GetRecordValue();
			debug = ideModes.GetDebugValue();
		}

		/// <summary>
		/// Gets the default IDE active mode (record/debug toolbar) settings
		/// </summary>
		/// <param name="run"></param>
		/// <param name="record"></param>
		/// <param name="debug"></param>
		public void GetIDEStateDefaults(out int run, out int record, out int debug)
		{
			run = ideModes.GetPlaybackValueDefault();
			record = ideModes.GetRecordValueDefault();
			debug = ideModes.GetDebugValueDefault();
		}
		#endregion
	}
}
