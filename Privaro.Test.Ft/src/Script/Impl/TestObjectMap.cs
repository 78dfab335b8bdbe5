using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// A test-object map (a shared .rftmap or a script's private .rftxmap): the test objects of the
	/// application under test, each by its id, with its test-object class, its role and the
	/// properties that recognize it. Scripts name the test objects they use in their definitions.
	/// </summary>
	public class TestObjectMap
	{
		private const string ROOT = "TestObjectMap";

		private readonly Hashtable testObjects = new Hashtable();
		private readonly ArrayList ids = new ArrayList();

		public static TestObjectMap Load(FileInfo file)
		{
			TestObjectMap map = new TestObjectMap();
			foreach (XmlElement element in DefinitionFile.Read(file, ROOT).SelectNodes("TestObject"))
			{
				MappedTestObject testObject = new MappedTestObject(element.GetAttribute("id"),
					element.GetAttribute("class"), element.GetAttribute("role"));
				foreach (XmlElement property in element.SelectNodes("Property"))
					testObject.GetProperties()[property.GetAttribute("name")] = property.GetAttribute("value");
				map.Add(testObject);
			}
			return map;
		}

		public static void Store(TestObjectMap map, FileInfo file)
		{
			XmlElement root = DefinitionFile.Create(ROOT);
			foreach (string id in map.ids)
			{
				MappedTestObject testObject = map.Get(id);
				XmlElement element = DefinitionFile.Add(root, "TestObject");
				element.SetAttribute("id", id);
				element.SetAttribute("class", testObject.GetTestObjectClass());
				element.SetAttribute("role", testObject.GetRole());
				ArrayList names = new ArrayList(testObject.GetProperties().Keys);
				names.Sort(StringComparer.Ordinal);
				foreach (string name in names)
				{
					XmlElement property = DefinitionFile.Add(element, "Property");
					property.SetAttribute("name", name);
					property.SetAttribute("value", (string) testObject.GetProperties()[name]);
				}
			}
			DefinitionFile.Write(root, file);
		}

		/// <summary>The test object with the id; null when the map has none.</summary>
		public MappedTestObject Get(string id)
		{
			return id == null ? null : (MappedTestObject) testObjects[id];
		}

		/// <summary>The ids of the map's test objects, in the order they were added.</summary>
		internal IEnumerator GetIds()
		{
			return ((ArrayList) ids.Clone()).GetEnumerator();
		}

		/// <summary>Adds the test object, or replaces the one with its id.</summary>
		public void Add(MappedTestObject testObject)
		{
			if (!testObjects.ContainsKey(testObject.GetId()))
				ids.Add(testObject.GetId());
			testObjects[testObject.GetId()] = testObject;
		}

		internal void Remove(string id)
		{
			ids.Remove(id);
			testObjects.Remove(id);
		}
	}

	/// <summary>One test object of a map.</summary>
	public class MappedTestObject
	{
		private readonly string id;
		private readonly string testObjectClass;
		private readonly string role;
		private readonly Hashtable properties = new Hashtable();

		public MappedTestObject(string id, string testObjectClass, string role)
		{
			this.id = id;
			this.testObjectClass = testObjectClass;
			this.role = role;
		}

		public string GetId()
		{
			return id;
		}

		/// <summary>The test-object class scripts use it through, such as GuiTestObject.</summary>
		public string GetTestObjectClass()
		{
			return testObjectClass;
		}

		public string GetRole()
		{
			return role;
		}

		/// <summary>The recognition properties, by name.</summary>
		public Hashtable GetProperties()
		{
			return properties;
		}
	}
}
