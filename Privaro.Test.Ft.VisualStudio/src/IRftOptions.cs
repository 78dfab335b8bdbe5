/*
 * Declares the reads and writes behind the add-in's option pages, mostly as Get, Set and
 * GetDefault triples so that a page can show a value and reset it. Tool options are walked by
 * category: GetFirstOptionName and GetNextOptionName move a cursor, and the option calls that take
 * no name describe the option under that cursor. That option's legal values are walked by a second
 * First and Next pair. Changes are made by option name through OverrideDefaultValue and
 * RestoreDefaultValue, and Store takes no argument.
 */
using System;

namespace Privaro.Test.Ft.VisualStudio
{
	/// <summary>
	/// The add-in's option pages: UI colours, the tool's options, ScriptAssure, highlighting, the
	/// playback and recorder monitors, automatic enablement, the IDE's window on a run, the
	/// test-management log warning, and the fonts of the tool's dialogs.
	/// </summary>
	public interface IRftOptions
	{
		/// <summary>
		/// Colours are keyed by a string and split into red, green and blue bytes; LoadColorPrefs
		/// and SaveColorPrefs take no key, so they act on all colours at once.
		/// </summary>
		void LoadColorPrefs();
		void SetColor(String key, byte red, byte green, byte blue);
		void GetColor(String key, out byte red, out byte green, out byte blue);
		void GetDefaultColor(String key, out byte red, out byte green, out byte blue);
		void SaveColorPrefs();
		String GetCategoryDescription(String category);
		String GetFirstOptionName(String category);
		String GetNextOptionName();
		int GetOptionType();
		String GetLabel();
		object GetValue();
		object GetDefault();
		String GetFirstLegalValue();
		String GetNextLegalValue();
		void RestoreDefaultValue(String option);
		bool IsDefaultValueOverridden(String option);
		void OverrideDefaultValue(String option, object optionvalue);
		String ValidateValue(String option, String optionvalue);
		void Store();
		/// <summary>
		/// The standard and advanced ScriptAssure settings convert both ways: two standard values
		/// come in here and four advanced thresholds go out, while the next call takes the four and
		/// returns the two, plus whether each is enabled.
		/// </summary>
		void ScriptAssureUpdateAdvValues(int recognitionValue, int warningValue,
			out int recogThresholdValue, out int recogLastChanceValue, out int recogAmbiguousValue,
			out int recogWarningValue);
		void ScriptAssureUpdateStdValues(out int recognitionValue, out int warningValue,
			int recogThresholdValue, int recogLastChanceValue, int recogAmbiguousValue,
			int recogWarningValue, out bool recognitionEnabled, out bool warningEnabled);
		String ScriptAssureGetErrorText(int number);
		void SetHighlightValues(byte red, byte green, byte blue, int borderWidth, int flashSpeed,
			int displayTime);
		void GetHighlightValues(out byte red, out byte green, out byte blue, out int borderWidth,
			out int flashSpeed, out int displayTime);
		void GetDefaultHighlightValues(out byte red, out byte green, out byte blue,
			out int borderWidth, out int flashSpeed, out int displayTime);
		/// <summary>
		/// The current setting is the return value, and the default comes back through the out
		/// parameter.
		/// </summary>
		bool IsMonitorVisibleDuringPlayback(out bool visibleDefault);
		void SetMonitorVisibleDuringPlayback(bool visible);
		/// <summary>
		/// Each message level (error, warning and info) has its own red, green and blue bytes.
		/// </summary>
		void SetRecorderMonitorValues(bool displayRecorderToolbarOnly,
			bool includeTimeStampInTheMessage, bool showHelpOnStartup, byte rError, byte gError,
			byte bError, byte rWarning, byte gWarning, byte bWarning, byte rInfo, byte gInfo,
			byte bInfo, int messageLevelFilter);
		void GetRecorderMonitorValues(out bool displayRecorderToolbarOnly,
			out bool includeTimeStampInTheMessage, out bool showHelpOnStartup, out byte rError,
			out byte gError, out byte bError, out byte rWarning, out byte gWarning,
			out byte bWarning, out byte rInfo, out byte gInfo, out byte bInfo,
			out int messageLevelFilter);
		void GetDefaultRecorderMonitorValues(out bool displayRecorderToolbarOnly,
			out bool includeTimeStampInTheMessage, out bool showHelpOnStartup, out byte rError,
			out byte gError, out byte bError, out byte rWarning, out byte gWarning,
			out byte bWarning, out byte rInfo, out byte gInfo, out byte bInfo,
			out int messageLevelFilter);
		void GetAutomaticEnablement(out bool automaticEnablement);
		void SetAutomaticEnablement(bool automaticEnablement);
		void GetDefaultAutomaticEnablement(out bool automaticEnablement);
		void SetIDEStateValues(int run, int record, int debug);
		void GetIDEStateValues(out int run, out int record, out int debug);
		void GetIDEStateDefaults(out int run, out int record, out int debug);
		void GetTmLogTypeWarning(out bool bValue);
		void SetTmLogTypeWarning(bool bValue);
		void SetDialogFont(String name, int size);
		void SetOMEFont(String name, int size);
		void SetVPCFont(String name, int size);
		void SetVPEFont(String name, int size);
	}
}
