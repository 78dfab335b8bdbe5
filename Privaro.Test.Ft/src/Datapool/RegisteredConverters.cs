using System;
using System.ComponentModel;
using System.Globalization;

namespace Privaro.Test.Ft.Datapool
{
	/// <summary>
	/// Converts datapool cell values to and from text through the type converter registered for
	/// their class (System.ComponentModel), in the invariant culture, and copies them.
	/// </summary>
	public sealed class RegisteredConverters
	{
		private RegisteredConverters()
		{
		}

		/// <summary>
		/// The value's text; null for no value. Floating-point values keep every digit.
		/// </summary>
		public static string ToText(object value)
		{
			if (value == null)
				return null;
			if (value is double)
				return ((double) value).ToString("R", CultureInfo.InvariantCulture);
			if (value is float)
				return ((float) value).ToString("R", CultureInfo.InvariantCulture);
			return TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
		}

		/// <summary>
		/// The value of the class that the text stands for. A class that cannot be found leaves the
		/// text as it is; an empty text is no value for any class but String. Throws when the
		/// text is no value of the class.
		/// </summary>
		public static object FromText(string text, string className)
		{
			Type type = className == null ? null : Type.GetType(className);
			if (text == null || type == null || type == typeof(string))
				return text;
			if (text.Length == 0)
				return null;
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
		}

		/// <summary>
		/// A copy of a cell value that shares nothing changeable with it.
		/// </summary>
		public static object Copy(object value)
		{
			if (value == null || value is string || value.GetType().IsValueType)
				return value;
			if (value is ICloneable)
				return ((ICloneable) value).Clone();
			return FromText(ToText(value), value.GetType().AssemblyQualifiedName);
		}
	}
}
