// Stand-in for the application under test, as the GUI automation engine sees it: the program is a
// data file (stubs/ClassicsJavaA.xml is the samples' one) listing the windows, their controls with
// their properties and data (tree, table, list, text) and what each action shows, hides or ends.
// Launch reads the file into a running instance; the test objects act on that instance.
using System;
using System.Collections;
using System.IO;
using System.Xml;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Object.Interfaces
{
	internal sealed class AutApplication
	{
		private static readonly ArrayList running = new ArrayList();

		internal readonly string name;
		internal readonly string domain;
		internal readonly ArrayList windows = new ArrayList();
		private bool alive = true;

		private AutApplication(XmlElement definition)
		{
			name = definition.GetAttribute("name");
			domain = definition.GetAttribute("domain");
			foreach (XmlElement window in definition.SelectNodes("window"))
				windows.Add(new AutControl(this, null, window));
			foreach (AutControl window in windows)
				if (window.definition.GetAttribute("shown") == "true")
					window.Show();
		}

		/// <summary>Starts the program that the data file describes.</summary>
		internal static AutApplication Launch(string file)
		{
			if (!File.Exists(file))
				throw new RationalTestException("The application " + file + " does not exist.");
			XmlDocument document = new XmlDocument();
			document.Load(file);
			AutApplication application = new AutApplication(document.DocumentElement);
			lock (running)
				running.Add(application);
			return application;
		}

		internal static AutApplication[] GetRunning()
		{
			lock (running)
				return (AutApplication[]) running.ToArray(typeof(AutApplication));
		}

		internal bool IsAlive()
		{
			return alive;
		}

		internal void Exit()
		{
			alive = false;
			foreach (AutControl window in windows)
				window.shown = false;
			lock (running)
				running.Remove(this);
		}

		internal AutControl GetWindow(string id)
		{
			foreach (AutControl window in windows)
				if (window.id == id)
					return window;
			throw new RationalTestException("The application " + name + " has no window " + id + ".");
		}

		/// <summary>
		/// The windows a user can reach: the shown ones, or only the last modal one while one is
		/// shown.
		/// </summary>
		internal ArrayList GetReachableWindows()
		{
			ArrayList shown = new ArrayList();
			foreach (AutControl window in windows)
				if (window.shown)
				{
					if (window.definition.GetAttribute("modal") == "true")
						shown.Clear();
					shown.Add(window);
				}
			return shown;
		}
	}

	/// <summary>A window or a control of a running application, with its present values.</summary>
	internal sealed class AutControl
	{
		internal readonly AutApplication application;
		internal readonly AutControl window;
		internal readonly XmlElement definition;
		internal readonly string id;
		internal readonly ArrayList controls = new ArrayList();
		internal Hashtable properties;
		internal Hashtable expanded;
		internal AutControl focus;
		internal bool shown;

		internal AutControl(AutApplication application, AutControl window, XmlElement definition)
		{
			this.application = application;
			this.window = window == null ? this : window;
			this.definition = definition;
			id = definition.GetAttribute("id");
			foreach (XmlElement control in definition.SelectNodes("control"))
				controls.Add(new AutControl(application, this, control));
			Reset();
		}

		private void Reset()
		{
			properties = new Hashtable();
			foreach (XmlElement property in definition.SelectNodes("property"))
				properties[property.GetAttribute("name")] = property.GetAttribute("value");
			expanded = new Hashtable();
			foreach (XmlElement node in definition.SelectNodes(".//node[@expanded='true']"))
				expanded[GetPath(node)] = true;
			focus = null;
			foreach (AutControl control in controls)
				control.Reset();
		}

		/// <summary>Shows the window afresh, with the values the file gives it.</summary>
		internal void Show()
		{
			Reset();
			shown = true;
		}

		internal XmlElement GetData(string kind)
		{
			return (XmlElement) definition.SelectSingleNode(kind);
		}

		/// <summary>Carries out what the file says an action on this control does.</summary>
		internal void Fire(string action, string subitem)
		{
			foreach (XmlElement rule in definition.SelectNodes("on"))
			{
				if (rule.GetAttribute("action") != action || rule.GetAttribute("subitem") != (subitem == null ? "" : subitem))
					continue;
				foreach (XmlElement effect in rule.SelectNodes("*"))
				{
					if (effect.Name == "show")
						application.GetWindow(effect.GetAttribute("window")).Show();
					else if (effect.Name == "hide")
						application.GetWindow(effect.GetAttribute("window")).shown = false;
					else if (effect.Name == "exit")
						application.Exit();
				}
			}
		}

		/// <summary>The tree node at the path, or null.</summary>
		internal XmlElement FindNode(string[] path, int length)
		{
			XmlElement node = GetData("tree");
			for (int i = 0; node != null && i < length; i++)
			{
				XmlElement child = null;
				foreach (XmlElement candidate in node.SelectNodes("node"))
					if (candidate.GetAttribute("text") == path[i])
						child = candidate;
				node = child;
			}
			return node;
		}

		internal static string GetPath(XmlElement node)
		{
			string path = node.GetAttribute("text");
			for (XmlNode parent = node.ParentNode; parent is XmlElement && parent.Name == "node"; parent = parent.ParentNode)
				path = ((XmlElement) parent).GetAttribute("text") + "->" + path;
			return path;
		}
	}
}
