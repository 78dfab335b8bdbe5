using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;
using Privaro.Test.Ft.Vp;
using Privaro.Test.Ft.Vp.Impl;

namespace Privaro.Test.Ft.Script
{
	/// <summary>
	/// The base of every script (through its helper class). A script declares its own
	/// <c>public object TestMain(object[] args)</c>, which the runner (ScriptRunner) finds and
	/// calls. The script's test objects come from the map its definition names, its verification
	/// points from the baselines beside the definition, its applications from the datastore's
	/// application configuration; the datastore is the one the rt.datastore option names while
	/// the script plays back.
	/// </summary>
	public abstract class RationalTestScript : IScriptInternal
	{
		/// <summary>The anchor that lets a test object be found anywhere.</summary>
		public static readonly TestObject ANY = new TestObject("ANY", new Hashtable(), new Hashtable(), null);

		/// <summary>The flag that lets the application end during the call.</summary>
		public const long MAY_EXIT = 1;

		public static State SELECTED = new State("SELECTED");

		private static RationalTestScript running;
		// the values scripts set while they play back, over the options' own
		private static readonly Hashtable playbackOptions = new Hashtable();

		private string scriptName;
		private ScriptDefinition definition;
		private TestObjectMap map;
		// the current record of the script's datapool: its values by column name
		internal Hashtable record = new Hashtable();

		protected RationalTestScript()
		{
		}

		void IScriptInternal.SetScriptName(string name)
		{
			scriptName = name;
		}

		string IScriptInternal.GetScriptName()
		{
			return scriptName;
		}

		/// <summary>The script playing back; null when none is.</summary>
		internal static RationalTestScript GetRunningScript()
		{
			return running;
		}

		/// <summary>Makes this the script playing back, with no option set by an earlier one.</summary>
		internal void Start()
		{
			running = this;
			playbackOptions.Clear();
		}

		internal static string GetDatastore()
		{
			return OptionManager.GetString("rt.datastore");
		}

		internal ScriptDefinition GetDefinition()
		{
			if (definition == null)
				definition = ScriptDefinition.Load(GetDatastore(), scriptName);
			return definition;
		}

		/// <summary>The test object of that name in the script's map, found again at each use.</summary>
		protected TestObject GetMappedTestObject(string name)
		{
			if (map == null)
			{
				FileInfo file = new FileInfo(FileManager.ToPath(GetDatastore(), GetDefinition().GetMapName()));
				map = file.Exists ? TestObjectMap.Load(file) : new TestObjectMap();
			}
			MappedTestObject mapped = map.Get(GetDefinition().GetMapId(name));
			if (mapped == null)
				throw new RationalTestException(Message.Fmt("script.test_object_not_mapped", name, scriptName));
			return ToTestObject(name, mapped);
		}

		internal TestObject GetTestObject(string name)
		{
			return GetMappedTestObject(name);
		}

		/// <summary>
		/// The map's properties whose names start with # are the map's own (#domain, #parent: the
		/// id of the window that holds the object); the others recognize the object.
		/// </summary>
		private TestObject ToTestObject(string name, MappedTestObject mapped)
		{
			Hashtable recognition = new Hashtable();
			Hashtable mapProperties = new Hashtable();
			mapProperties["#class"] = mapped.GetTestObjectClass();
			mapProperties["#role"] = mapped.GetRole();
			foreach (DictionaryEntry property in mapped.GetProperties())
				(((string) property.Key).StartsWith("#") ? mapProperties : recognition)[property.Key] = property.Value;
			MappedTestObject parent = map.Get((string) mapProperties["#parent"]);
			return new TestObject(name, recognition, mapProperties, parent == null ? null : ToTestObject(parent.GetId(), parent));
		}

		/// <summary>The verification point of that name, with its baseline.</summary>
		protected IFtVerificationPoint Vp(string vpName)
		{
			return new FtVerificationPoint(this, vpName, null);
		}

		protected IFtVerificationPoint Vp(string vpName, TestObject anchor)
		{
			return new FtVerificationPoint(this, vpName, anchor);
		}

		/// <summary>A verification point whose actual value the script gives.</summary>
		public IFtVerificationPoint VpManual(string vpName, object actual)
		{
			return new FtVerificationPoint(this, vpName, actual);
		}

		/// <summary>
		/// The records of the script's datapool (the one its definition names, else its private one
		/// when it is there), each its values by column name, in the order of the script's
		/// iterator: at random for the random iterator, else in order; null when it has none.
		/// </summary>
		internal static Hashtable[] GetRecords(string datastore, string scriptName, ScriptDefinition definition)
		{
			string name = definition.GetDatapoolName().Length > 0 ? definition.GetDatapoolName()
				: FileManager.GetDataStoreRelativeName(FileManager.GetBaseName(scriptName), ITypes.SDS);
			FileInfo file = new FileInfo(FileManager.ToPath(datastore, name));
			if (definition.GetDatapoolName().Length == 0 && !file.Exists)
				return null;
			IDatapool datapool = DatapoolFactory.Get().Load(file, false);
			int ec = datapool.GetDefaultEquivalenceClassIndex();
			Hashtable[] records = new Hashtable[ec == -1 ? 0 : datapool.GetEquivalenceClass(ec).GetRecordCount()];
			Random random = definition.GetIteratorClass() == DatapoolFactory.Get().GetIteratorClassNames()[1].GetName() ? new Random() : null;
			for (int i = 0; i < records.Length; i++)
			{
				// record i takes a place among the first i + 1, the one there moving to the end
				int place = random == null ? i : random.Next(i + 1);
				records[i] = records[place];
				records[place] = new Hashtable();
				IDatapoolRecord record = datapool.GetEquivalenceClass(ec).GetRecord(i);
				for (int column = 0; column < datapool.GetVariableCount(); column++)
					records[place][datapool.GetVariable(column).GetName()] = record.GetCell(column).GetCellValue();
			}
			return records;
		}

		/// <summary>The named column's value in the current record of the script's datapool.</summary>
		private object Dp(string column)
		{
			if (!record.ContainsKey(column))
				throw new RationalTestException(Message.Fmt("script.datapool_column_not_found", column, scriptName));
			return record[column];
		}

		protected string DpString(string column)
		{
			return Convert.ToString(Dp(column), CultureInfo.InvariantCulture);
		}

		protected char DpChar(string column)
		{
			return Convert.ToChar(Dp(column), CultureInfo.InvariantCulture);
		}

		protected bool DpBoolean(string column)
		{
			return Convert.ToBoolean(Dp(column), CultureInfo.InvariantCulture);
		}

		protected double DpDouble(string column)
		{
			return Convert.ToDouble(Dp(column), CultureInfo.InvariantCulture);
		}

		protected long DpLong(string column)
		{
			return Convert.ToInt64(Dp(column), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Plays the named script of the datastore inside this run, into its log: once a record of
		/// its datapool, in its iterator's order, or once when it has none.
		/// </summary>
		protected void CallScript(string scriptName)
		{
			RationalTestScript script = ScriptRunner.Load(GetDatastore(), scriptName);
			((IScriptInternal) script).SetScriptName(scriptName);
			MethodInfo testMain = ScriptRunner.GetTestMain(script, scriptName);
			Hashtable[] records = GetRecords(GetDatastore(), scriptName, script.GetDefinition());
			RunLog.Write(RunLog.INFO, "Script start " + scriptName);
			running = script;
			try
			{
				for (int i = 0; i < (records == null ? 1 : records.Length); i++)
				{
					script.record = records == null ? new Hashtable() : records[i];
					try
					{
						testMain.Invoke(script, new object[] { new object[0] });
					}
					catch (TargetInvocationException e)
					{
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			finally
			{
				running = this;
			}
			RunLog.Write(RunLog.INFO, "Script end " + scriptName);
		}

		/// <summary>Starts an application that the datastore's application configuration defines.</summary>
		public static ProcessTestObject StartApp(string appName)
		{
			string program = ApplicationConfiguration.GetProgram(GetDatastore(), appName);
			if (program == null)
				throw new RationalTestException(Message.Fmt("script.application_not_defined", appName));
			RunLog.Write(RunLog.INFO, "Start application " + appName);
			return new ProcessTestObject(AutApplication.Launch(program));
		}

		public static bool IsApplicationDefined(string appName)
		{
			return ApplicationConfiguration.GetProgram(GetDatastore(), appName) != null;
		}

		/// <summary>Sets an option for the rest of this playback.</summary>
		public static void SetOption(string name, object value)
		{
			lock (playbackOptions)
				playbackOptions[name] = value;
		}

		/// <summary>The option's value in this playback; null for an option the tool does not define.</summary>
		public static object GetOption(string name)
		{
			lock (playbackOptions)
				if (playbackOptions.ContainsKey(name))
					return playbackOptions[name];
			MergedOption option = MergedOptions.GetOption(name);
			return option == null ? null : option.GetDefaultValue();
		}

		public static void Sleep(double seconds)
		{
			Thread.Sleep((int) (seconds * 1000));
		}

		public static void LogWarning(string message)
		{
			RunLog.Write(RunLog.WARNING, message);
		}

		public static void LogException(Exception e)
		{
			RunLog.Write(RunLog.ERROR, e.GetType().FullName + ": " + e.Message);
		}

		/// <summary>The domains (Java, Html, ...) of the running applications.</summary>
		public static DomainTestObject[] GetDomains()
		{
			ArrayList names = new ArrayList();
			foreach (AutApplication application in AutApplication.GetRunning())
				if (!names.Contains(application.domain))
					names.Add(application.domain);
			DomainTestObject[] domains = new DomainTestObject[names.Count];
			for (int i = 0; i < domains.Length; i++)
				domains[i] = new DomainTestObject((string) names[i]);
			return domains;
		}

		/// <summary>Releases test objects the engine handed out; they cannot be used after.</summary>
		public static void Unregister(TestObject[] testObjects)
		{
			foreach (TestObject testObject in testObjects)
				testObject.registered = false;
		}

		/// <summary>Called with an exception TestMain did not catch; true when the script has dealt with it.</summary>
		public virtual bool OnUnhandledException(Exception e)
		{
			return false;
		}

		/// <summary>Called when a test object is not found in time; the state may ask for another search.</summary>
		public virtual void OnObjectNotFound(ITestObjectMethodState testObjectMethodState)
		{
		}
	}
}
