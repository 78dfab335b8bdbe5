// Stand-in for the GUI automation engine's test objects: a test object either comes from the
// script's map (its recognition properties and its parent's) and is found anew among the shown
// windows of the running stand-in applications (stubs/Object/AutApplication.cs) at each call, or
// is bound to one window that the engine handed out (DomainTestObject.GetTopObjects) until it is
// unregistered. Each action is written to the run's log and changes only what the application's
// file says it changes.
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using System.Xml;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Vp.Impl;

namespace Privaro.Test.Ft.Object.Interfaces
{
	public class TestObject
	{
		internal string name;
		internal Hashtable recognition;
		internal Hashtable mapProperties;
		internal TestObject parent;
		internal TestObject anchor;
		internal long flags;
		internal AutControl bound;
		internal bool registered;
		// what this object was last found as
		internal AutControl found;

		/// <summary>A test object of the map: name, recognition properties, map properties, parent.</summary>
		internal TestObject(string name, Hashtable recognition, Hashtable mapProperties, TestObject parent)
		{
			this.name = name;
			this.recognition = recognition;
			this.mapProperties = mapProperties;
			this.parent = parent;
		}

		/// <summary>A test object bound to a window or control of a running application.</summary>
		internal TestObject(AutControl bound)
		{
			this.bound = bound;
			registered = true;
			name = (string) bound.properties[".class"];
			mapProperties = new Hashtable();
			mapProperties["#domain"] = bound.application.domain;
		}

		public TestObject(TestObject mapped) : this(mapped, RationalTestScript.ANY, 0)
		{
		}

		public TestObject(TestObject mapped, TestObject anchor, long flags)
		{
			name = mapped.name;
			recognition = mapped.recognition;
			mapProperties = mapped.mapProperties;
			parent = mapped.parent;
			bound = mapped.bound;
			registered = mapped.registered;
			this.anchor = anchor;
			this.flags = flags;
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>The methods a script can call on this test object.</summary>
		public TestObjectMethodInfo[] GetMethods()
		{
			MethodInfo[] methods = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
			TestObjectMethodInfo[] infos = new TestObjectMethodInfo[methods.Length];
			for (int i = 0; i < methods.Length; i++)
				infos[i] = new TestObjectMethodInfo(methods[i]);
			return infos;
		}

		public Hashtable GetProperties()
		{
			return new Hashtable(Find().properties);
		}

		public object GetProperty(string property)
		{
			return Find().properties[property];
		}

		/// <summary>A property the map holds for this object ("#domain", "#class", ...), or a recognition property.</summary>
		public object GetPropertyFromMap(string property)
		{
			object value = mapProperties[property];
			return value != null || recognition == null ? value : recognition[property];
		}

		public void WaitForExistence()
		{
			Find();
		}

		/// <summary>The data the control holds: "tree" for a tree, "contents" for a table, "list" for a list.</summary>
		public object GetTestData(string type)
		{
			AutControl control = Find();
			XmlElement data = control.GetData(DataKind(type));
			if (data == null)
				throw new RationalTestException(name + " has no test data of the type " + type + ".");
			if (type == "tree")
				return new TestDataTree(GetNodes(data));
			if (type == "contents")
			{
				XmlNodeList rows = data.SelectNodes("row");
				object[][] cells = new object[rows.Count][];
				for (int i = 0; i < rows.Count; i++)
					cells[i] = GetTexts(rows[i].SelectNodes("cell"));
				return new TestDataTable(GetTexts(data.SelectNodes("column")), cells);
			}
			ArrayList items = new ArrayList();
			foreach (XmlElement item in data.SelectNodes("item"))
				items.Add(item.InnerText);
			return items;
		}

		/// <summary>The types of test data GetTestData gives for this control, with their descriptions.</summary>
		public Hashtable GetTestDataTypes()
		{
			AutControl control = Find();
			TestDataTypes types = new TestDataTypes();
			if (control.GetData("tree") != null)
				types["tree"] = "Tree Hierarchy";
			if (control.GetData("table") != null)
				types["contents"] = "Table Contents";
			if (control.GetData("list") != null)
				types["list"] = "List Elements";
			return types;
		}

		private static ITestDataTreeNode[] GetNodes(XmlElement parent)
		{
			XmlNodeList nodes = parent.SelectNodes("node");
			ITestDataTreeNode[] children = new ITestDataTreeNode[nodes.Count];
			for (int i = 0; i < nodes.Count; i++)
				children[i] = new TestDataTreeNode(((XmlElement) nodes[i]).GetAttribute("text"), GetNodes((XmlElement) nodes[i]));
			return children;
		}

		private static object[] GetTexts(XmlNodeList elements)
		{
			object[] texts = new object[elements.Count];
			for (int i = 0; i < elements.Count; i++)
				texts[i] = elements[i].InnerText;
			return texts;
		}

		private static string DataKind(string type)
		{
			return type == "contents" ? "table" : type;
		}

		/// <summary>Captures the verification point's value from this object, compares and logs it.</summary>
		public void PerformTest(IFtVerificationPoint vp)
		{
			((FtVerificationPoint) vp).PerformTest(this);
		}

		/// <summary>
		/// The window or control this object stands for. A mapped object is looked for until the
		/// find time runs out; then the script's OnObjectNotFound may ask for one more search.
		/// </summary>
		internal AutControl Find()
		{
			if (bound != null)
			{
				if (!registered)
					throw new RationalTestException(name + " was unregistered.");
				if (!bound.application.IsAlive() || !bound.window.shown)
					throw new RationalTestException(name + " is no longer shown.");
				return bound;
			}
			while (true)
			{
				double maximum = Convert.ToDouble(RationalTestScript.GetOption("rt.time.maximum_find_object_time"));
				double delay = Convert.ToDouble(RationalTestScript.GetOption("rt.time.find_object_delay_between_retries"));
				DateTime end = DateTime.Now.AddSeconds(maximum);
				while (true)
				{
					AutControl match = Match();
					if (match != null)
						return found = match;
					if (DateTime.Now >= end)
						break;
					RationalTestScript.Sleep(delay);
				}
				TestObjectMethodState state = new TestObjectMethodState(this);
				RationalTestScript script = RationalTestScript.GetRunningScript();
				if (script != null)
					script.OnObjectNotFound(state);
				if (!state.findAgain)
					throw new RationalTestException("The test object " + name + " was not found.");
			}
		}

		private AutControl Match()
		{
			TestObject top = parent;
			while (top != null && top.parent != null)
				top = top.parent;
			foreach (AutApplication application in AutApplication.GetRunning())
				foreach (AutControl window in application.GetReachableWindows())
				{
					if (top == null && Matches(window, recognition))
						return window;
					if (top != null && !Matches(window, top.recognition))
						continue;
					foreach (AutControl control in window.controls)
						if (Matches(control, recognition))
							return control;
				}
			return null;
		}

		private static bool Matches(AutControl control, Hashtable recognition)
		{
			foreach (DictionaryEntry property in recognition)
				if (!Equals(Convert.ToString(control.properties[property.Key]), Convert.ToString(property.Value)))
					return false;
			return true;
		}

		internal static void Log(string action, TestObject testObject, object argument)
		{
			RunLog.Write(RunLog.INFO, action + " on " + testObject.name + (argument == null ? "" : " " + argument));
		}
	}

	/// <summary>A method of a test object, printed as its signature.</summary>
	public class TestObjectMethodInfo
	{
		private readonly MethodInfo method;

		internal TestObjectMethodInfo(MethodInfo method)
		{
			this.method = method;
		}

		public string GetDeclaringClass()
		{
			return method.DeclaringType.FullName;
		}

		public override string ToString()
		{
			StringBuilder text = new StringBuilder(method.DeclaringType.FullName + "." + method.Name + "(");
			ParameterInfo[] parameters = method.GetParameters();
			for (int i = 0; i < parameters.Length; i++)
				text.Append((i > 0 ? ", " : "") + parameters[i].ParameterType.Name);
			return text.Append(") : " + method.ReturnType.Name).ToString();
		}
	}

	/// <summary>The test data types of a control; prints as {type=description, ...}.</summary>
	internal class TestDataTypes : Hashtable
	{
		public override string ToString()
		{
			ArrayList keys = new ArrayList(Keys);
			keys.Sort();
			StringBuilder text = new StringBuilder("{");
			foreach (string key in keys)
				text.Append((text.Length > 1 ? ", " : "") + key + "=" + this[key]);
			return text.Append("}").ToString();
		}
	}
}
