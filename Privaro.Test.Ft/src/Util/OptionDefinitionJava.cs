/*
 * Turns the text fields of one Options.txt line into a typed option. Parse does the typing: the
 * constructor uses it for the default and legal values, OptionDefaults and MergedOptions use it
 * for stored text, and Validate uses it to check input.
 */
using System;
using System.Collections;
using System.Globalization;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// An option as the tool's options file (Options.txt, shipped in this library) defines it:
	/// name, category, type, label, default and legal values.
	/// </summary>
	public class OptionDefinitionJava : MergedOption
	{
		/// <summary>Type codes, as GetOptionType gives them (0 is text).</summary>
		public const int BOOLEAN = 1;
		public const int NUMBER = 2;

		/// <summary>
		/// A name's index is its type code: "text" 0, "boolean" 1, "number" 2. So Array.IndexOf in
		/// the constructor yields the code directly.
		/// </summary>
		private static readonly string[] TYPE_NAMES = { "text", "boolean", "number" };

		private readonly string name;
		private readonly string category;
		private readonly int type;
		private readonly string label;
		private readonly object defaultValue;
		private readonly ArrayList legalValues;

		/// <summary>An option from its line's fields, all text; legal values are separated by |.</summary>
		internal OptionDefinitionJava(string name, string category, string type, string label, string defaultValue, string legalValues)
		{
			this.name = name;
			this.category = category;
			this.type = Array.IndexOf(TYPE_NAMES, type);
			if (this.type < 0)
				throw new ArgumentException("The option " + name + " has the unknown type " + type);
			this.label = label;
			// Parse switches on this.type, so the type must be set before this line. A default
			// text that does not parse becomes a null default.
			this.defaultValue = Parse(defaultValue);
			// An empty field leaves legalValues null, which GetLegalValues reports as "any value
			// of the type".
			if (legalValues.Length > 0)
			{
				this.legalValues = new ArrayList();
				foreach (string legal in legalValues.Split('|'))
					this.legalValues.Add(Parse(legal));
			}
		}

		public override string GetName()
		{
			return name;
		}

		internal string GetCategory()
		{
			return category;
		}

		public override int GetOptionType()
		{
			return type;
		}

		public override string GetLabel()
		{
			return label;
		}

		public override object GetDefault()
		{
			return defaultValue;
		}

		public override ArrayList GetLegalValues()
		{
			// Returns a copy, so callers cannot change the definition's own list.
			return legalValues == null ? null : new ArrayList(legalValues);
		}

		internal override object Parse(string text)
		{
			text = text.Trim();
			switch (type)
			{
				case BOOLEAN:
					if (String.Compare(text, "true", true, CultureInfo.InvariantCulture) == 0)
						return true;
					if (String.Compare(text, "false", true, CultureInfo.InvariantCulture) == 0)
						return false;
					return null;
				case NUMBER:
					double number;
					// Invariant culture, so "1.5" reads as 1.5 in any locale. Every number is a
					// double: "3" gives 3.0.
					if (Double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
						return number;
					return null;
				default:
					return text;
			}
		}

		public override void Validate(string value)
		{
			object parsed = value == null ? null : Parse(value);
			// For a text option, only a null value fails, since any text parses.
			if (parsed == null)
				throw new RationalTestException(Message.Fmt(type == BOOLEAN ? "options.invalid_boolean" : "options.invalid_number", value, label));
		}
	}
}
