using System;

namespace Privaro.Test.Ft.Script
{
	/// <summary>Makes the subitems that actions on controls aim at.</summary>
	public sealed class SubitemFactory
	{
		private SubitemFactory()
		{
		}

		/// <summary>A tree or menu path, e.g. "Composers->Haydn->Location(PLUS_MINUS)".</summary>
		public static Subitem AtPath(string path)
		{
			return Subitem.Path(path);
		}

		public static Subitem AtText(string text)
		{
			Subitem subitem = new Subitem(Subitem.TEXT);
			subitem.text = text;
			return subitem;
		}

		/// <summary>A point relative to the control's top left corner.</summary>
		public static Subitem AtPoint(int x, int y)
		{
			Subitem subitem = new Subitem(Subitem.POINT);
			subitem.x = x;
			subitem.y = y;
			return subitem;
		}

		/// <summary>The table row whose columns hold the values: column, value, column, value, ...</summary>
		public static Subitem AtRow(params string[] columnValuePairs)
		{
			Subitem subitem = new Subitem(Subitem.ROW);
			subitem.pairs = columnValuePairs;
			return subitem;
		}

		public static Subitem AtColumn(string column)
		{
			Subitem subitem = new Subitem(Subitem.COLUMN);
			subitem.text = column;
			return subitem;
		}

		public static Subitem AtCell(Subitem row, Subitem column)
		{
			Subitem subitem = new Subitem(Subitem.CELL);
			subitem.row = row;
			subitem.column = column;
			return subitem;
		}
	}
}
