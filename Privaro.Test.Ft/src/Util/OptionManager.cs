using System;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The merged value of an option, read as its callers need it.
	/// </summary>
	public sealed class OptionManager
	{
		private OptionManager()
		{
		}

		public static bool GetBoolean(string name)
		{
			return (bool) MergedOptions.GetOption(name).GetDefaultValue();
		}

		/// <summary>The value as text; an option that is unset gives "".</summary>
		public static string GetString(string name)
		{
			object value = MergedOptions.GetOption(name).GetDefaultValue();
			return value == null ? "" : value.ToString();
		}
	}
}
