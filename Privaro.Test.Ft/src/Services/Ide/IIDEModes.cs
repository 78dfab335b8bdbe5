using System;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// What the IDE's main window does when a recording, a playback or a debugging run starts and
	/// ends. Each of the three keeps a stored action code (1 minimize then restore, 2 nothing, 3
	/// minimize, 4 hide), with a default.
	/// </summary>
	public interface IIDEModes
	{
		int GetRecordValue();
		int GetPlaybackValue();
		int GetDebugValue();

		int GetRecordValueDefault();
		int GetPlaybackValueDefault();
		int GetDebugValueDefault();

		void SetRecordValue(int actionMode);
		void SetPlaybackValue(int actionMode);
		void SetDebugValue(int actionMode);

		/// <summary>Applies the stored action as a recording starts, and undoes it after.</summary>
		void SetToRecord();
		void SetToAfterRecord();
	}
}
