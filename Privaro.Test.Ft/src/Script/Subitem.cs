using System;

namespace Privaro.Test.Ft.Script
{
	/// <summary>
	/// A part of a control that an action aims at: a tree or menu path (its last step may be
	/// Location(PLUS_MINUS), the expander), a list item's text, a point in the control, a table
	/// row by its column values, a column, or a cell. SubitemFactory makes them.
	/// </summary>
	public class Subitem
	{
		internal const int PATH = 0;
		internal const int TEXT = 1;
		internal const int POINT = 2;
		internal const int ROW = 3;
		internal const int COLUMN = 4;
		internal const int CELL = 5;

		private const string PLUS_MINUS = "Location(PLUS_MINUS)";

		internal readonly int kind;
		internal string[] path;
		internal bool plusMinus;
		internal string text;
		internal int x;
		internal int y;
		internal string[] pairs;
		internal Subitem row;
		internal Subitem column;

		internal Subitem(int kind)
		{
			this.kind = kind;
		}

		/// <summary>A path of steps separated by "->".</summary>
		internal static Subitem Path(string text)
		{
			Subitem subitem = new Subitem(PATH);
			string[] steps = text.Split(new string[] { "->" }, StringSplitOptions.None);
			subitem.plusMinus = steps.Length > 1 && steps[steps.Length - 1] == PLUS_MINUS;
			subitem.path = new string[steps.Length - (subitem.plusMinus ? 1 : 0)];
			Array.Copy(steps, subitem.path, subitem.path.Length);
			subitem.text = text;
			return subitem;
		}

		public override string ToString()
		{
			switch (kind)
			{
				case PATH:
					return "atPath(\"" + text + "\")";
				case TEXT:
					return "atText(\"" + text + "\")";
				case POINT:
					return "atPoint(" + x + "," + y + ")";
				case ROW:
					return "atRow(\"" + String.Join("\", \"", pairs) + "\")";
				case COLUMN:
					return "atColumn(\"" + text + "\")";
				default:
					return "atCell(" + row + ", " + column + ")";
			}
		}
	}
}
