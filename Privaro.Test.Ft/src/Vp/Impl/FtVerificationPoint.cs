using System;
using System.Collections;
using System.IO;
using System.Text;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Vp.Impl
{
	/// <summary>
	/// A verification point of a script: its baseline (the script definition's baseline file, an
	/// FtVerificationPointData whose metadata give the type, the test object and the kind of test
	/// data) against the value captured from the test object, or given by the script for a manual
	/// one. PerformTest logs the result; on a failure the actual value goes into the log folder as
	/// &lt;script&gt;.&lt;vp&gt;.actual.rftvp, in the baseline's format.
	/// </summary>
	public class FtVerificationPoint : IFtVerificationPoint
	{
		/// <summary>The values of the FTVerificationPointType metadata.</summary>
		public static string[] VerificationPointType = { "Data", "Properties", "Dynamic", "Manual" };

		internal const string TYPE = "FTVerificationPointType";
		internal const string TEST_OBJECT = "TestObject";
		internal const string TEST_DATA_TYPE = "TestDataType";
		internal const string SCRIPT = "Script";
		private const string ACTUAL = ".actual.rftvp";

		private readonly RationalTestScript script;
		private readonly string name;
		private readonly string baselineFile;
		private readonly TestData baseline;
		private readonly bool manual;
		private TestObject testObject;
		private string actual;

		internal FtVerificationPoint(RationalTestScript script, string name, TestObject anchor)
		{
			this.script = script;
			this.name = name;
			baselineFile = script.GetDefinition().GetVpFileName(name);
			if (!File.Exists(baselineFile))
				throw new RationalTestException(Message.Fmt("vp.no_baseline", name, ((IScriptInternal) script).GetScriptName()));
			baseline = (TestData) FtVerificationPointData.Load(baselineFile);
		}

		/// <summary>A manual verification point; without a baseline, the first actual value becomes it.</summary>
		internal FtVerificationPoint(RationalTestScript script, string name, object actual)
		{
			this.script = script;
			this.name = name;
			manual = true;
			this.actual = Format(actual);
			baselineFile = script.GetDefinition().GetVpFileName(name);
			if (File.Exists(baselineFile))
				baseline = (TestData) FtVerificationPointData.Load(baselineFile);
		}

		/// <summary>The baseline file of a script's verification point.</summary>
		public static string GetVPBaselineFileName(string datastore, string scriptName, string vpName)
		{
			return new ScriptDefinition(datastore, scriptName, "vb").GetVpFileName(vpName);
		}

		/// <summary>Captures the value from the test object the baseline names.</summary>
		public void Capture()
		{
			if (manual)
				return;
			if (testObject == null)
				testObject = script.GetTestObject((string) baseline.GetVPMetaData(TEST_OBJECT));
			string type = (string) baseline.GetVPMetaData(TEST_DATA_TYPE);
			actual = Format(VerificationPointType[1].Equals(baseline.GetVPMetaData(TYPE)) ? testObject.GetProperties() : testObject.GetTestData(type));
		}

		/// <summary>True when the actual value equals the baseline's, without logging.</summary>
		public bool Compare()
		{
			return baseline != null && actual != null && baseline.GetData() == actual;
		}

		public bool PerformTest()
		{
			if (manual && baseline == null)
			{
				FtVerificationPointData created = new FtVerificationPointData();
				created.SetVPMetaData(TYPE, VerificationPointType[3]);
				created.SetData(actual);
				FtVerificationPointData.Store(created, baselineFile);
				RunLog.Write(RunLog.PASS, "Verification point " + name + ": baseline created");
				return true;
			}
			Capture();
			bool pass = Compare();
			if (pass)
			{
				RunLog.Write(RunLog.PASS, "Verification point " + name + " passed");
				return true;
			}
			string folder = RunLog.GetFolder();
			string actualFile = folder == null ? "" : Path.Combine(folder, ((IScriptInternal) script).GetScriptName() + "." + name + ACTUAL);
			if (folder != null)
			{
				FtVerificationPointData data = new FtVerificationPointData();
				foreach (string key in new string[] { TYPE, TEST_OBJECT, TEST_DATA_TYPE })
					if (baseline.GetVPMetaData(key) != null)
						data.SetVPMetaData(key, (string) baseline.GetVPMetaData(key));
				data.SetVPMetaData(SCRIPT, ((IScriptInternal) script).GetScriptName());
				data.SetData(actual);
				FtVerificationPointData.Store(data, actualFile);
			}
			RunLog.Write(RunLog.FAIL, "Verification point " + name + " failed: the actual value is in " + actualFile);
			return false;
		}

		/// <summary>Captures from this test object instead of the one the baseline names.</summary>
		internal void PerformTest(TestObject testObject)
		{
			this.testObject = testObject;
			PerformTest();
		}

		/// <summary>
		/// The text the baseline holds for a value: a tree a node a line, indented by a tab a
		/// level; a table its headers, then a row a line, tab-separated; properties sorted by
		/// name, name=value a line; a list an item a line; anything else as its text.
		/// </summary>
		internal static string Format(object value)
		{
			StringBuilder text = new StringBuilder();
			if (value is ITestDataTree)
				FormatNodes(((ITestDataTree) value).GetTreeNodes().GetRootNodes(), 0, text);
			else if (value is ITestDataTable)
			{
				ITestDataTable table = (ITestDataTable) value;
				for (int row = -1; row < table.GetRowCount(); row++)
				{
					for (int column = 0; column < table.GetColumnCount(); column++)
						text.Append(column > 0 ? "\t" : "").Append(row < 0 ? table.GetColumnHeader(column) : table.GetCell(row, column));
					text.Append('\n');
				}
			}
			else if (value is Hashtable)
			{
				ArrayList keys = new ArrayList(((Hashtable) value).Keys);
				keys.Sort(StringComparer.Ordinal);
				foreach (object key in keys)
					text.Append(key).Append('=').Append(((Hashtable) value)[key]).Append('\n');
			}
			else if (value is IList)
				foreach (object item in (IList) value)
					text.Append(item).Append('\n');
			else
				text.Append(value);
			return text.ToString();
		}

		private static void FormatNodes(ITestDataTreeNode[] nodes, int depth, StringBuilder text)
		{
			foreach (ITestDataTreeNode node in nodes)
			{
				text.Append('\t', depth).Append(node.GetNode()).Append('\n');
				FormatNodes(node.GetChildren(), depth + 1, text);
			}
		}
	}
}
