/*
 * Builds a fresh snapshot view for each test object: a folder under the temp path holding a
 * registered datastore with one script and a text file, all added to CM, and removes it again in
 * Dispose. The constructor's order matters. The CM setting is set to running and the root's record
 * is marked as a snapshot view before anything is registered, so the final add runs against a
 * running snapshot view. SetRecord lets tests write attributes into the per-user record file, and
 * WaitFor polls a condition while pumping UI messages.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using Privaro.Test.Ft.Cm;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Script.Services;
using Privaro.Test.Ft.Services;
using Privaro.Test.Ft.Services.Ide;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Tests.Cm
{
	/// <summary>
	/// A snapshot view in a temporary folder that holds the datastore Tests, with the script
	/// Script1 and the file notes.txt, all under CM and checked in, with ClearCase running.
	/// </summary>
	public abstract class SnapshotView : IDisposable
	{
		/// <summary>
		/// The GUID in "N" format gives 32 hex digits with no dashes, so every instance gets its
		/// own folder and repeated runs never collide.
		/// </summary>
		protected readonly string root = Path.Combine(Path.GetTempPath(), "view" + Guid.NewGuid().ToString("N"));
		protected readonly string datastore;
		protected readonly string notes;
		protected readonly ScriptDefinition script;

		protected SnapshotView()
		{
			// This must come before the datastore is registered and added. Dispose removes the
			// variable again.
			Environment.SetEnvironmentVariable(ClearCase.SETTING, "running");
			Directory.CreateDirectory(root);
			SetRecord(root, "view=snapshot");
			datastore = Path.Combine(root, "Tests");
			new CreateDatastoreService(null, new NullActionMonitor()).register(datastore, "Tests", false, true);
			script = new NewScriptService(null, new NullActionMonitor(), null, null).Create(datastore, "Script1", "", "", "", "vb", true, false, false, "", false);
			notes = Path.Combine(datastore, "notes.txt");
			File.WriteAllText(notes, "first");
			// Registering the types and then adding the datastore brings Script1 and notes.txt
			// under CM, with an empty comment.
			CMDatastoreTransaction add = new CMDatastoreTransaction(datastore, Path.Combine(datastore, "Tests.rftvs"));
			add.RegisterTypes();
			add.AddToClearCase("", false, false);
		}

		public void Dispose()
		{
			// Passing null deletes the variable for the process. The recursive delete removes the
			// view folder and everything in it.
			Environment.SetEnvironmentVariable(ClearCase.SETTING, null);
			Directory.Delete(root, true);
		}

		protected static ClearCaseState State(string path)
		{
			return ClearCase.GetInstance().GetState(path);
		}

		// Adds attributes to the path's record in the stand-in's store, as another view or replica would.
		protected static void SetRecord(string path, string attributes)
		{
			string store = Path.Combine(PreferenceFile.GetUserFolder(), "clearcase.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(store));
			// A missing store file counts as empty, so the first call writes a one-line file.
			ArrayList lines = new ArrayList(File.Exists(store) ? File.ReadAllLines(store) : new string[0]);
			// The tab ends the key, so a record for "...\Tests" does not match a path that only
			// starts with the same text, such as "...\Tests\notes.txt".
			string key = Path.GetFullPath(path) + "\t";
			int i = 0;
			while (i < lines.Count && !((string) lines[i]).StartsWith(key))
				i++;
			// A record that is already there gets the new attributes appended. For example,
			// "<root>\tview=snapshot" becomes "<root>\tview=snapshot;master=false". Any other path
			// gets a new line.
			if (i < lines.Count)
				lines[i] = lines[i] + ";" + attributes;
			else
				lines.Add(key + attributes);
			File.WriteAllLines(store, (string[]) lines.ToArray(typeof(string)));
		}

		protected static void WaitFor(Func<bool> condition)
		{
			// Polls for at most 10 seconds and returns quietly on timeout, leaving the caller's
			// assertion to report the failure.
			DateTime end = DateTime.Now.AddSeconds(10);
			while (!condition() && DateTime.Now < end)
			{
				// DoEvents lets this UI thread handle dialog clicks and timers while the condition
				// is pending.
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(20);
			}
		}
	}
}
