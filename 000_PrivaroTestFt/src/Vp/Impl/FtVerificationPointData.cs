using System;
using System.Collections;
using System.IO;
using System.Xml;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.Vp.Impl
{
	/// <summary>
	/// The baseline of a verification point, in the file its script's definition gives it
	/// (resources\a\b\Script1.name.base.rftvp): its metadata by key (such as
	/// FTVerificationPointType) and the expected data, as text.
	/// </summary>
	public class FtVerificationPointData
	{
		private const string ROOT = "VerificationPoint";

		private readonly Hashtable metaData = new Hashtable();
		private string data = "";

		public static object Load(string file)
		{
			FtVerificationPointData baseline = new FtVerificationPointData();
			XmlElement root = DefinitionFile.Read(new FileInfo(file), ROOT);
			foreach (XmlElement entry in root.SelectNodes("MetaData"))
				baseline.metaData[entry.GetAttribute("key")] = entry.GetAttribute("value");
			XmlNode data = root.SelectSingleNode("Data");
			baseline.data = data == null ? "" : data.InnerText;
			return baseline;
		}

		public static void Store(FtVerificationPointData baseline, string file)
		{
			XmlElement root = DefinitionFile.Create(ROOT);
			ArrayList keys = new ArrayList(baseline.metaData.Keys);
			keys.Sort(StringComparer.Ordinal);
			foreach (string key in keys)
			{
				XmlElement entry = DefinitionFile.Add(root, "MetaData");
				entry.SetAttribute("key", key);
				entry.SetAttribute("value", (string) baseline.metaData[key]);
			}
			DefinitionFile.Add(root, "Data").InnerText = baseline.data;
			DefinitionFile.Write(root, new FileInfo(file));
		}

		/// <summary>The metadata value of the key; null when the baseline has none.</summary>
		public object GetVPMetaData(string key)
		{
			return metaData[key];
		}

		public void SetVPMetaData(string key, string value)
		{
			metaData[key] = value;
		}

		public string GetData()
		{
			return data;
		}

		public void SetData(string data)
		{
			this.data = data == null ? "" : data;
		}
	}
}
