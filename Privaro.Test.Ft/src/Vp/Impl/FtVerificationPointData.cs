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
	/// FTVerificationPointType) and the expected data, as text. The baseline of a data VP, on the
	/// data a test object returns, loads as a TestData; every other kind as an FtVerificationPointData.
	/// </summary>
	public class FtVerificationPointData : TestData
	{
		private const string ROOT = "VerificationPoint";

		/// <summary>A TestData for a data VP's baseline, an FtVerificationPointData for any other.</summary>
		public static object Load(string file)
		{
			XmlElement root = DefinitionFile.Read(new FileInfo(file), ROOT);
			XmlElement type = (XmlElement) root.SelectSingleNode("MetaData[@key='" + FtVerificationPoint.TYPE + "']");
			TestData baseline = type != null && type.GetAttribute("value") == FtVerificationPoint.VerificationPointType[0]
				? new TestData() : new FtVerificationPointData();
			foreach (XmlElement entry in root.SelectNodes("MetaData"))
				baseline.SetVPMetaData(entry.GetAttribute("key"), entry.GetAttribute("value"));
			XmlNode data = root.SelectSingleNode("Data");
			baseline.SetData(data == null ? "" : data.InnerText);
			return baseline;
		}

		public static void Store(TestData baseline, string file)
		{
			XmlElement root = DefinitionFile.Create(ROOT);
			ArrayList keys = new ArrayList(baseline.GetVPMetaDataKeys());
			keys.Sort(StringComparer.Ordinal);
			foreach (string key in keys)
			{
				XmlElement entry = DefinitionFile.Add(root, "MetaData");
				entry.SetAttribute("key", key);
				entry.SetAttribute("value", (string) baseline.GetVPMetaData(key));
			}
			DefinitionFile.Add(root, "Data").InnerText = baseline.GetData();
			DefinitionFile.Write(root, new FileInfo(file));
		}
	}
}
