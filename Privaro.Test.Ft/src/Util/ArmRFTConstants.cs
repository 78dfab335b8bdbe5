using System;
using System.IO;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The one-line file that says whether playback records response-time (ARM) measurements: the
	/// launcher writes the enable or the disable line into it, and reads it to show the choice.
	/// It is arm.rftopt in the user's profile, whose folder is made when it is
	/// asked for.
	/// </summary>
	public sealed class ArmRFTConstants
	{
		public const string ARM_CONFIGURE_ENABLE = "arm.enabled=true";
		public const string ARM_CONFIGURE_DISABLE = "arm.enabled=false";

		private ArmRFTConstants()
		{
		}

		public static string ARM_CONFIGURE_FILE
		{
			get
			{
				Directory.CreateDirectory(PreferenceFile.GetUserFolder());
				return Path.Combine(PreferenceFile.GetUserFolder(), "arm.rftopt");
			}
		}
	}
}
