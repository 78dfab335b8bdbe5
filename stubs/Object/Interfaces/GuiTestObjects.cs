// Stand-in for the GUI automation engine's control proxies (see TestObject.cs): clicks on controls
// and their subitems (tree and menu paths, list texts, table cells, points), typing into the
// focused field, toggles, closing windows, and the application's process and domain.
using System;
using System.Collections;
using System.Xml;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Object.Interfaces
{
	public class GuiTestObject : TestObject
	{
		internal GuiTestObject(AutControl bound) : base(bound)
		{
		}

		public GuiTestObject(TestObject mapped) : base(mapped)
		{
		}

		public GuiTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}

		public void Click()
		{
			AutControl control = Find();
			Log("Click", this, null);
			control.Fire("click", null);
		}
	}

	public class StatelessGuiSubitemTestObject : GuiTestObject
	{
		public StatelessGuiSubitemTestObject(TestObject mapped) : base(mapped)
		{
		}

		public StatelessGuiSubitemTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}

		/// <summary>
		/// A point focuses the control; a path expands (Location(PLUS_MINUS)) or selects a tree
		/// node, or opens a menu, whose parents must be expanded; a text selects a list item.
		/// </summary>
		public void Click(Subitem subitem)
		{
			AutControl control = Find();
			Log("Click", this, subitem);
			if (subitem.kind == Subitem.POINT)
			{
				control.window.focus = control;
				control.Fire("click", null);
			}
			else if (subitem.kind == Subitem.TEXT)
			{
				foreach (XmlElement item in control.definition.SelectNodes("list/item"))
					if (item.InnerText == subitem.text)
						control.properties["text"] = subitem.text;
				if (!subitem.text.Equals(control.properties["text"]))
					throw new RationalTestException(name + " has no item " + subitem.text + ".");
			}
			else if (subitem.kind == Subitem.PATH)
				ClickPath(control, subitem);
			else
				throw new RationalTestException(name + " cannot be clicked at " + subitem + ".");
		}

		/// <summary>Clicks a table cell: the row whose columns hold the values, in the column named.</summary>
		public void Click(Subitem cell, Subitem point)
		{
			AutControl control = Find();
			Log("Click", this, cell + ", " + point);
			XmlElement table = control.GetData("table");
			if (cell.kind != Subitem.CELL || table == null || FindRow(table, cell.row.pairs) < 0 || FindColumn(table, cell.column.text) < 0)
				throw new RationalTestException(name + " has no cell " + cell + ".");
			control.properties["selectedCell"] = cell.ToString();
		}

		private void ClickPath(AutControl control, Subitem subitem)
		{
			string[] path = subitem.path;
			int length = path.Length;
			for (int i = 1; i < length; i++)
				if (!control.expanded.ContainsKey(String.Join("->", path, 0, i)))
					throw new RationalTestException(name + ": " + String.Join("->", path, 0, i) + " is not expanded.");
			XmlElement node = control.FindNode(path, length);
			if (node == null)
				throw new RationalTestException(name + " has no node " + subitem + ".");
			string key = String.Join("->", path);
			bool opens = control.definition.GetAttribute("opens") == "true" && node.SelectSingleNode("node") != null;
			if (subitem.plusMinus || opens)
			{
				if (control.expanded.ContainsKey(key))
					control.expanded.Remove(key);
				else
					control.expanded[key] = true;
				return;
			}
			control.properties["selected"] = key;
			if (control.definition.GetAttribute("opens") == "true")
				control.expanded.Clear();
			control.Fire("click", key);
		}

		private static int FindRow(XmlElement table, string[] pairs)
		{
			XmlNodeList rows = table.SelectNodes("row");
			for (int row = 0; row < rows.Count; row++)
			{
				bool match = true;
				for (int i = 0; i + 1 < pairs.Length; i += 2)
				{
					int column = FindColumn(table, pairs[i]);
					XmlNodeList cells = rows[row].SelectNodes("cell");
					match &= column >= 0 && cells[column].InnerText == pairs[i + 1];
				}
				if (match)
					return row;
			}
			return -1;
		}

		private static int FindColumn(XmlElement table, string header)
		{
			XmlNodeList columns = table.SelectNodes("column");
			for (int i = 0; i < columns.Count; i++)
				if (columns[i].InnerText == header)
					return i;
			return -1;
		}
	}

	public class GuiSubitemTestObject : StatelessGuiSubitemTestObject
	{
		public GuiSubitemTestObject(TestObject mapped) : base(mapped)
		{
		}

		public GuiSubitemTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}
	}

	public class TextGuiSubitemTestObject : GuiSubitemTestObject
	{
		public TextGuiSubitemTestObject(TestObject mapped) : base(mapped)
		{
		}

		public TextGuiSubitemTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}

		/// <summary>Puts the text into the field in place of what it held.</summary>
		public void SetText(string text)
		{
			AutControl control = Find();
			Log("SetText", this, text);
			control.properties["text"] = text;
		}
	}

	public class TextSelectGuiSubitemTestObject : TextGuiSubitemTestObject
	{
		public TextSelectGuiSubitemTestObject(TestObject mapped) : base(mapped)
		{
		}

		public TextSelectGuiSubitemTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}
	}

	public class ToggleGUITestObject : GuiTestObject
	{
		public ToggleGUITestObject(TestObject mapped) : base(mapped)
		{
		}

		public ToggleGUITestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}

		/// <summary>Clicks the toggle when it is not in the state already.</summary>
		public void ClickToState(State state)
		{
			AutControl control = Find();
			Log("ClickToState", this, state);
			if (!state.ToString().Equals(control.properties["state"]))
			{
				control.properties["state"] = state.ToString();
				control.Fire("click", null);
			}
		}
	}

	public class TopLevelTestObject : GuiTestObject
	{
		internal TopLevelTestObject(AutControl bound) : base(bound)
		{
		}

		public TopLevelTestObject(TestObject mapped) : base(mapped)
		{
		}

		public TopLevelTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}

		/// <summary>Types the characters into the field of this window that a click focused last.</summary>
		public void InputChars(string chars)
		{
			AutControl window = Find().window;
			Log("InputChars", this, chars);
			if (window.focus != null)
				window.focus.properties["text"] = window.focus.properties["text"] + chars;
		}

		public void InputKeys(string keys)
		{
			AutControl window = Find().window;
			Log("InputKeys", this, keys);
			window.Fire("keys", keys);
		}

		/// <summary>Closes the window; closing the main window ends the application.</summary>
		public void Close()
		{
			AutControl window = Find().window;
			Log("Close", this, null);
			window.shown = false;
			window.Fire("close", null);
			if (window.definition.GetAttribute("main") == "true")
				window.application.Exit();
		}
	}

	public class BrowserTestObject : TopLevelTestObject
	{
		internal BrowserTestObject(AutControl bound) : base(bound)
		{
		}

		public BrowserTestObject(TestObject mapped) : base(mapped)
		{
		}

		public BrowserTestObject(TestObject mapped, TestObject anchor, long flags) : base(mapped, anchor, flags)
		{
		}

		/// <summary>The browser's process, found as the browser's other properties are: while it is shown.</summary>
		public ProcessTestObject GetProcess()
		{
			return new ProcessTestObject(Find().application);
		}
	}

	/// <summary>A running application's process.</summary>
	public class ProcessTestObject : TestObject
	{
		private readonly AutApplication application;

		internal ProcessTestObject(AutApplication application) : base(application.name, new Hashtable(), new Hashtable(), null)
		{
			this.application = application;
		}

		public bool IsAlive()
		{
			return application.IsAlive();
		}

		public void Kill()
		{
			Log("Kill", this, null);
			application.Exit();
		}
	}

	/// <summary>One kind of application (Java, Html, ...) among the running ones.</summary>
	public class DomainTestObject : TestObject
	{
		private readonly string domain;

		internal DomainTestObject(string domain) : base(domain, new Hashtable(), new Hashtable(), null)
		{
			this.domain = domain;
		}

		public object GetName()
		{
			return domain;
		}

		/// <summary>The shown windows of this domain's applications, registered until Unregister.</summary>
		public TestObject[] GetTopObjects()
		{
			ArrayList tops = new ArrayList();
			foreach (AutApplication application in AutApplication.GetRunning())
				if (application.domain == domain)
					foreach (AutControl window in application.windows)
						if (window.shown)
							tops.Add(window.definition.GetAttribute("browser") == "true" ? new BrowserTestObject(window) : new TopLevelTestObject(window));
			return (TestObject[]) tops.ToArray(typeof(TestObject));
		}
	}
}
