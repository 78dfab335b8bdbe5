using System;
using System.Collections;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// One option, whose value is merged from three levels: the default its definition gives, the
	/// user's override (kept by OptionDefaults) and the override of the datastore that the
	/// rt.datastore option names. The "default value" is that merged value, the one a script plays
	/// back with; overriding it and restoring it act on the user's level.
	/// </summary>
	public abstract class MergedOption
	{
		public abstract string GetName();

		/// <summary>One of the OptionDefinitionJava type codes.</summary>
		public abstract int GetOptionType();

		public abstract string GetLabel();

		/// <summary>The value the definition gives, before any override.</summary>
		public abstract object GetDefault();

		/// <summary>The values the option may take, or null where any value of its type will do.</summary>
		public abstract ArrayList GetLegalValues();

		/// <summary>The value of the option's type that the text stands for, or null.</summary>
		internal abstract object Parse(string text);

		/// <summary>Throws a RationalTestException, with a message for the user, when the text is no valid value.</summary>
		public abstract void Validate(string value);

		/// <summary>The merged value: the datastore's, else the user's, else the definition's.</summary>
		public object GetDefaultValue()
		{
			object value = MergedOptions.GetDatastoreValue(this);
			return value != null ? value : OptionDefaults.Get(GetName());
		}

		/// <summary>
		/// Sets the user's value; text is read as a value of the option's type. Null deletes it.
		/// The change is kept until MergedOptions.Store.
		/// </summary>
		public void OverrideDefaultValue(object value)
		{
			OptionDefaults.Set(GetName(), value);
		}

		public bool IsDefaultValueOverridden()
		{
			return OptionDefaults.IsSet(GetName());
		}

		public void RestoreDefaultValue()
		{
			OptionDefaults.Set(GetName(), null);
		}
	}
}
