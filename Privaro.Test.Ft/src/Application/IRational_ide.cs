using System;
using Privaro.Test.Ft.Value;

namespace Privaro.Test.Ft.Application
{
	/// <summary>
	/// What the tool's client and services may ask of the IDE that hosts the add-in: its mail
	/// slot, its datastores, help, files and editors, the window modes of a run or a recording,
	/// the fonts of the client's dialogs, and the start and end of a long operation.
	/// </summary>
	public interface IRational_ide
	{
		void Terminate();

		String GetMailslotName();

		String GetIDEType();

		bool HasDatastore(String location);

		void AddDatastore(String location, String name);

		void OpenHelp(String topicURL);

		void OpenHelpIndex(String index);

		void OpenHelpInBrowser(String topicURL);

		void SaveFiles(String[] fileNames);

		void Refresh(String[] fileNames);

		void RefreshFolder(String folderName);

		void UpdateLog(String logFolder);

		void Activate();

		void ScriptStarted();

		void SetRecordMode();

		void OpenFile(String fileName);

		void OpenFile(String fileName, int lineNumber);

		void RecordNewScript(String datastore, String script);

		void CreateNewScript(String datastore);

		void FontChange();

		FontInfo GetDialogFont();

		void SetDialogFont(FontInfo dialogFontInfo);

		FontInfo GetBannerFont();

		void SetBannerFont(FontInfo bannerFontInfo);

		FontInfo GetTextFont();

		FontInfo GetOMEFont();

		void SetOMEFont(FontInfo omeFontInfo);

		FontInfo GetVPEFont();

		void SetVPEFont(FontInfo vpeFontInfo);

		FontInfo GetVPCFont();

		void SetVPCFont(FontInfo vpcFontInfo);

		void PrintToLog(String facility, String message, int level);

		bool IsDatapoolOpenInIDE(String datapoolFileName);

		void SetOperationStarted();

		void SetOperationCompleted();
	}
}
