using System;
using System.Collections;
using System.IO;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The options the tool defines, by name and by category, as the Options.txt resource lists
	/// them, and the datastore level of their values.
	/// </summary>
	public sealed class MergedOptions
	{
		/// <summary>The file of a datastore's option values, in the datastore's folder.</summary>
		internal const string DATASTORE_FILE = "options.rftopt";

		private static Hashtable options;
		private static Hashtable categories;
		private static Hashtable descriptions;
		private static PreferenceFile datastoreValues;

		private MergedOptions()
		{
		}

		/// <summary>The option of that name, or null where the tool defines none.</summary>
		public static MergedOption GetOption(string name)
		{
			Load();
			return (MergedOption) options[name];
		}

		/// <summary>The options of the category, in the order they are defined (empty for an unknown one).</summary>
		public static ArrayList GetOptions(string category)
		{
			Load();
			ArrayList list = (ArrayList) categories[category];
			return list == null ? new ArrayList() : new ArrayList(list);
		}

		public static string GetCategoryDescription(string category)
		{
			Load();
			return (string) descriptions[category];
		}

		/// <summary>Stores the user's values, which are read again on the next use.</summary>
		public static void Store()
		{
			OptionDefaults.Store();
			datastoreValues = null;
		}

		/// <summary>
		/// The value that the datastore named by the user's rt.datastore sets for the option, or
		/// null where it sets none (or no datastore is named).
		/// </summary>
		internal static object GetDatastoreValue(MergedOption option)
		{
			string datastore = OptionDefaults.Get("rt.datastore") as string;
			if (datastore == null || datastore.Length == 0)
				return null;
			PreferenceFile values = datastoreValues;
			if (values == null || values.GetPath() != Path.Combine(datastore, DATASTORE_FILE))
				datastoreValues = values = new PreferenceFile(datastore, DATASTORE_FILE);
			string text = values.Get(option.GetName());
			return text == null ? null : option.Parse(text);
		}

		private static void Load()
		{
			lock (typeof(MergedOptions))
			{
				if (options != null)
					return;
				Hashtable byName = new Hashtable();
				Hashtable byCategory = new Hashtable();
				Hashtable texts = new Hashtable();
				Stream stream = typeof(MergedOptions).Assembly.GetManifestResourceStream("Privaro.Test.Ft.Util.Options.txt");
				using (StreamReader reader = new StreamReader(stream))
				{
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						string[] fields = line.Split('\t');
						if (fields[0] == "category")
						{
							texts[fields[1]] = fields[2];
						}
						else if (fields[0] == "option")
						{
							OptionDefinitionJava option = new OptionDefinitionJava(fields[1], fields[2], fields[3], fields[4], fields[5], fields[6]);
							byName[option.GetName()] = option;
							if (byCategory[option.GetCategory()] == null)
								byCategory[option.GetCategory()] = new ArrayList();
							((ArrayList) byCategory[option.GetCategory()]).Add(option);
						}
					}
				}
				categories = byCategory;
				descriptions = texts;
				options = byName;
			}
		}
	}
}
