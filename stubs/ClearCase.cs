// Stand-in for ClearCase: its client (cleartool), its views and VOBs, and the MultiSite replicas
// behind them. It counts as installed where the setting PRIVARO_CLEARCASE (an environment
// variable) is "installed" or "running", and as running only where it is "running" and the
// integration has not been disabled; otherwise every path lies outside any view and is not under
// CM. The views and elements are kept in clearcase.txt in the user's profile (Privaro
// Software\Privaro Test under APPDATA), one record a line: the full path, a tab, then name=value
// pairs separated by semicolons:
//   view=snapshot|dynamic   the path is the root of a view, tagged by the folder's name; every
//                           path below it is in that view, and the root is an element itself
//   types=a,b               the element types made in the view's VOB (on a view root)
//   type=name               the element's type: directory, file, or a made type named after the suffix
//   version=n               the latest version on the element's branch (1 when not given)
//   loaded=n                the version the view holds, when it is not the latest
//   master=false            another replica masters the element's branch
//   checkouts=tag:reserved|unreserved,...   the views that have the element checked out
//   stamp=ticks:length      the file as the view loaded it; a snapshot view's file that differs
//                           from it and is not checked out is hijacked
// A path with a record is an element (under CM). The latest version of each file element is kept
// beside the store (ClearCase\<hash of the path>), so that an undone checkout, a replaced hijacked
// file or an update loads it again. A view whose root folder is gone is dropped with its elements.
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Cm
{
	/// <summary>A ClearCase command failed; the message says why.</summary>
	public class ClearCaseException : Exception
	{
		public ClearCaseException(string message) : base(message)
		{
		}
	}

	/// <summary>One element's state, as this view sees it when asked.</summary>
	public class ClearCaseState
	{
		private readonly bool inView;
		private readonly bool underCM;
		private readonly string checkout;
		private readonly bool checkedOutOtherReserved;
		private readonly bool hijacked;

		internal ClearCaseState(bool inView, bool underCM, string checkout, bool checkedOutOtherReserved, bool hijacked)
		{
			this.inView = inView;
			this.underCM = underCM;
			this.checkout = checkout;
			this.checkedOutOtherReserved = checkedOutOtherReserved;
			this.hijacked = hijacked;
		}

		public bool IsInView()
		{
			return inView;
		}

		public bool IsUnderCM()
		{
			return underCM;
		}

		public bool IsCheckedOutSelf()
		{
			return checkout != null;
		}

		public bool IsCheckedOutSelfReserved()
		{
			return checkout == ClearCase.RESERVED;
		}

		public bool IsCheckedOutOtherReserved()
		{
			return checkedOutOtherReserved;
		}

		public bool IsHijacked()
		{
			return hijacked;
		}
	}

	public class ClearCase
	{
		internal const string SETTING = "PRIVARO_CLEARCASE";
		internal const string RESERVED = "reserved";
		internal const string UNRESERVED = "unreserved";
		private const int INTEGRATION_DISABLED = 2;
		private const string STORE = "clearcase.txt";

		private static readonly ClearCase instance = new ClearCase();
		private static readonly object storeLock = new object();

		private int cmInterface;
		// the mastership last seen of each branch, by element path
		private readonly Hashtable mastership = Hashtable.Synchronized(new Hashtable(StringComparer.OrdinalIgnoreCase));

		private ClearCase()
		{
		}

		public static ClearCase GetInstance()
		{
			return instance;
		}

		/// <summary>2 disables the integration: nothing is under CM any more for this session.</summary>
		public void SetCMInterface(int mode)
		{
			cmInterface = mode;
		}

		public bool IsClearCaseInstalled()
		{
			string setting = Environment.GetEnvironmentVariable(SETTING);
			return setting == "installed" || setting == "running";
		}

		public bool IsClearCaseRunning()
		{
			return Environment.GetEnvironmentVariable(SETTING) == "running" && cmInterface != INTEGRATION_DISABLED;
		}

		public bool IsDynamicView(string path)
		{
			lock (storeLock)
			{
				Hashtable view = FindView(Load(), Key(path));
				return view != null && (string) view["view"] == "dynamic";
			}
		}

		/// <summary>The state of the file or folder, which need not exist.</summary>
		public ClearCaseState GetState(string path)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = FindView(records, key);
				Hashtable element = key == null ? null : (Hashtable) records[key];
				if (view == null || element == null)
					return new ClearCaseState(view != null, false, null, false, false);
				string checkout = (string) Checkouts(element)[Tag(view)];
				return new ClearCaseState(true, true, checkout, OtherReserved(view, element).Length > 0,
					checkout == null && IsHijacked(view, element, key));
			}
		}

		/// <summary>True when the view holds the latest version on the branch, or the path is no element.</summary>
		public bool IsLatest(string path)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable element = FindView(records, key) == null ? null : (Hashtable) records[key];
				return element == null || Loaded(element) >= Version(element);
			}
		}

		/// <summary>The tags of the other views that have the element checked out reserved.</summary>
		public string[] GetCheckedOutReservedViewTags(string path)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = FindView(records, key);
				Hashtable element = view == null ? null : (Hashtable) records[key];
				return element == null ? new string[0] : OtherReserved(view, element);
			}
		}

		/// <summary>Gives the element the type, which its VOB must have; a path that is no element keeps none.</summary>
		public void SetTypeIfNecessary(string path, string type)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = FindView(records, key);
				if (view == null)
					return;
				if (Array.IndexOf(List(view, "types"), type) < 0)
					throw new ClearCaseException("Element type " + type + " does not exist in the VOB of " + path + ".");
				Hashtable element = (Hashtable) records[key];
				if (element != null && (string) element["type"] != type)
				{
					element["type"] = type;
					Save(records);
				}
			}
		}

		/// <summary>
		/// Asks the replica that masters the element's branch to hand mastership here. It refuses
		/// while another view has the branch checked out; otherwise the branch is mastered here.
		/// </summary>
		public void RequestMastership(string path)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = FindView(records, key);
				Hashtable element = view == null ? null : (Hashtable) records[key];
				if (element == null)
					throw new ClearCaseException(path + " is not an element.");
				foreach (DictionaryEntry checkout in Checkouts(element))
				{
					if ((string) checkout.Key != Tag(view))
						throw new ClearCaseException("Mastership of the branch of " + path + " was refused: it is checked out in view " + checkout.Key + ".");
				}
				element.Remove("master");
				Save(records);
			}
		}

		/// <summary>True when this replica masters the element's branch, or the path is no element.</summary>
		public bool IsMasterOfBranch(string path, bool useCache)
		{
			string key = Key(path);
			if (key == null)
				return true;
			if (useCache && mastership.ContainsKey(key))
				return (bool) mastership[key];
			bool master;
			lock (storeLock)
			{
				Hashtable records = Load();
				Hashtable element = FindView(records, key) == null ? null : (Hashtable) records[key];
				master = element == null || (string) element["master"] != "false";
			}
			mastership[key] = master;
			return master;
		}

		public void MastershipStatusChanged(string path, bool isMaster)
		{
			string key = Key(path);
			if (key != null)
				mastership[key] = isMaster;
		}

		/// <summary>Makes the file or folder an element (mkelem), checked out to this view.</summary>
		internal void MakeElement(string path, string comment, bool reserved)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				if (records.ContainsKey(key))
					throw new ClearCaseException(path + " is already an element.");
				RequireCheckedOut(records, view, Path.GetDirectoryName(key));
				Hashtable element = new Hashtable();
				string suffix = FileManager.GetFileSuffix(key);
				element["type"] = Directory.Exists(key) ? "directory"
					: Array.IndexOf(List(view, "types"), suffix) >= 0 ? suffix : "file";
				element["version"] = "0";
				SetCheckout(element, Tag(view), reserved ? RESERVED : UNRESERVED);
				records[key] = element;
				Save(records);
			}
		}

		/// <summary>
		/// Checks the element out to this view. A hijacked file is kept as the checked-out file when
		/// useHijack is set; otherwise it is saved as .keep and the view's version is loaded again.
		/// </summary>
		internal void CheckOut(string path, string comment, bool reserved, bool useHijack, bool preserveTime)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				Hashtable element = RequireElement(records, key, path);
				if (Checkouts(element)[Tag(view)] != null)
					throw new ClearCaseException(path + " is already checked out in view " + Tag(view) + ".");
				if (reserved)
				{
					string[] others = OtherReserved(view, element);
					if (others.Length > 0)
						throw new ClearCaseException(path + " is checked out reserved in view " + others[0] + ".");
					if ((string) element["master"] == "false")
						throw new ClearCaseException("The branch of " + path + " is mastered by another replica.");
				}
				if (IsHijacked(view, element, key) && !useHijack)
				{
					File.Copy(key, key + ".keep", true);
					LoadVersion(element, key, preserveTime);
				}
				SetCheckout(element, Tag(view), reserved ? RESERVED : UNRESERVED);
				Save(records);
			}
		}

		/// <summary>Checks in this view's checkout as the next version on the branch.</summary>
		internal void CheckIn(string path, string comment)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				Hashtable element = RequireElement(records, key, path);
				string checkout = (string) Checkouts(element)[Tag(view)];
				if (checkout == null)
					throw new ClearCaseException(path + " is not checked out in view " + Tag(view) + ".");
				if ((string) element["master"] == "false")
					throw new ClearCaseException("The branch of " + path + " is mastered by another replica; request mastership first.");
				if (Loaded(element) < Version(element))
					throw new ClearCaseException(path + " is not checked out from the latest version on its branch; merge it first.");
				string[] others = OtherReserved(view, element);
				if (checkout == UNRESERVED && others.Length > 0)
					throw new ClearCaseException(path + " is checked out reserved in view " + others[0] + ".");
				element["version"] = (Version(element) + 1).ToString();
				SetCheckout(element, Tag(view), null);
				if (File.Exists(key))
				{
					Directory.CreateDirectory(GetVersionFolder());
					File.Copy(key, VersionFile(key), true);
					Stamp(element, key);
				}
				Save(records);
			}
		}

		/// <summary>Cancels this view's checkout and loads the view's version again, keeping the file as .keep when asked.</summary>
		internal void UncheckOut(string path, bool keep)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				Hashtable element = RequireElement(records, key, path);
				if (Checkouts(element)[Tag(view)] == null)
					throw new ClearCaseException(path + " is not checked out in view " + Tag(view) + ".");
				if (keep && File.Exists(key))
					File.Copy(key, key + ".keep", true);
				LoadVersion(element, key, true);
				SetCheckout(element, Tag(view), null);
				Save(records);
			}
		}

		/// <summary>Loads the latest version into the view; checked-out and hijacked files are left as they are.</summary>
		internal void Update(string path)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				Hashtable element = RequireElement(records, key, path);
				if (Checkouts(element)[Tag(view)] != null || IsHijacked(view, element, key))
					return;
				element.Remove("loaded");
				LoadVersion(element, key, true);
				Save(records);
			}
		}

		/// <summary>
		/// Merges the latest version on the branch into this view's checkout, so that it can be
		/// checked in; false when the checkout was already of the latest version. The view's file
		/// holds the merged contents.
		/// </summary>
		internal bool Merge(string path)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				Hashtable element = RequireElement(records, key, path);
				if (Checkouts(element)[Tag(view)] == null || Loaded(element) >= Version(element))
					return false;
				element.Remove("loaded");
				Save(records);
				return true;
			}
		}

		/// <summary>Removes the element's name from its checked-out folder (rmname); the file stays on disk as view-private when keepFile is set.</summary>
		internal void RemoveName(string path, bool keepFile)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string key = Key(path);
				Hashtable view = RequireView(records, key, path);
				RequireElement(records, key, path);
				RequireCheckedOut(records, view, Path.GetDirectoryName(key));
				foreach (string element in Below(records, key))
				{
					records.Remove(element);
					File.Delete(VersionFile(element));
				}
				Save(records);
				if (!keepFile && Directory.Exists(key))
					Directory.Delete(key, true);
				else if (!keepFile)
					File.Delete(key);
			}
		}

		/// <summary>Moves the element (mv) within its view; both folders must be checked out.</summary>
		internal void Move(string from, string to)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				string fromKey = Key(from);
				string toKey = Key(to);
				Hashtable view = RequireView(records, fromKey, from);
				RequireElement(records, fromKey, from);
				if (FindView(records, toKey) != view)
					throw new ClearCaseException(to + " is not in view " + Tag(view) + ".");
				if (records.ContainsKey(toKey) || File.Exists(toKey) || Directory.Exists(toKey))
					throw new ClearCaseException(to + " already exists.");
				RequireCheckedOut(records, view, Path.GetDirectoryName(fromKey));
				RequireCheckedOut(records, view, Path.GetDirectoryName(toKey));
				if (Directory.Exists(fromKey))
					Directory.Move(fromKey, toKey);
				else
					File.Move(fromKey, toKey);
				foreach (string element in Below(records, fromKey))
				{
					string moved = toKey + element.Substring(fromKey.Length);
					records[moved] = records[element];
					records.Remove(element);
					if (File.Exists(VersionFile(element)))
						File.Move(VersionFile(element), VersionFile(moved));
				}
				Save(records);
			}
		}

		/// <summary>Makes the element type in the VOB of the path's view (mkeltype), unless it has it.</summary>
		internal void MakeElementType(string path, string type)
		{
			lock (storeLock)
			{
				Hashtable records = Load();
				Hashtable view = RequireView(records, Key(path), path);
				ArrayList types = new ArrayList(List(view, "types"));
				if (!types.Contains(type))
				{
					types.Add(type);
					view["types"] = String.Join(",", (string[]) types.ToArray(typeof(string)));
					Save(records);
				}
			}
		}

		// The path as the store keys it: full, without a trailing separator; null for null.
		private static string Key(string path)
		{
			return path == null || path.Length == 0 ? null : Path.GetFullPath(path).TrimEnd('\\', '/');
		}

		private static bool IsAtOrBelow(string key, string folder)
		{
			return key.StartsWith(folder, StringComparison.OrdinalIgnoreCase)
				&& (key.Length == folder.Length || key[folder.Length] == '\\' || key[folder.Length] == '/');
		}

		// The record of the view the path lies in; null when ClearCase is not running or the path lies in none.
		private Hashtable FindView(Hashtable records, string key)
		{
			if (key == null || !IsClearCaseRunning())
				return null;
			foreach (DictionaryEntry record in records)
			{
				Hashtable attributes = (Hashtable) record.Value;
				if (attributes.ContainsKey("view") && IsAtOrBelow(key, (string) record.Key))
				{
					attributes["root"] = record.Key;
					return attributes;
				}
			}
			return null;
		}

		private Hashtable RequireView(Hashtable records, string key, string path)
		{
			Hashtable view = FindView(records, key);
			if (view == null)
				throw new ClearCaseException(path + " is not in a ClearCase view.");
			return view;
		}

		private static Hashtable RequireElement(Hashtable records, string key, string path)
		{
			Hashtable element = (Hashtable) records[key];
			if (element == null)
				throw new ClearCaseException(path + " is not an element.");
			return element;
		}

		private static void RequireCheckedOut(Hashtable records, Hashtable view, string folder)
		{
			Hashtable element = (Hashtable) records[folder];
			if (element == null || Checkouts(element)[Tag(view)] == null)
				throw new ClearCaseException("The folder " + folder + " is not checked out in view " + Tag(view) + ".");
		}

		private static string Tag(Hashtable view)
		{
			return Path.GetFileName((string) view["root"]);
		}

		private static int Version(Hashtable element)
		{
			return element.ContainsKey("version") ? Int32.Parse((string) element["version"]) : 1;
		}

		private static int Loaded(Hashtable element)
		{
			return element.ContainsKey("loaded") ? Int32.Parse((string) element["loaded"]) : Version(element);
		}

		private static string[] List(Hashtable attributes, string name)
		{
			string value = (string) attributes[name];
			return value == null || value.Length == 0 ? new string[0] : value.Split(',');
		}

		// view tag -> reserved or unreserved
		private static Hashtable Checkouts(Hashtable element)
		{
			Hashtable checkouts = new Hashtable();
			foreach (string checkout in List(element, "checkouts"))
			{
				int colon = checkout.IndexOf(':');
				checkouts[checkout.Substring(0, colon)] = checkout.Substring(colon + 1) == RESERVED ? RESERVED : UNRESERVED;
			}
			return checkouts;
		}

		// Sets or (with null) ends the view's checkout.
		private static void SetCheckout(Hashtable element, string tag, string kind)
		{
			ArrayList list = new ArrayList();
			foreach (DictionaryEntry checkout in Checkouts(element))
			{
				if ((string) checkout.Key != tag)
					list.Add(checkout.Key + ":" + checkout.Value);
			}
			if (kind != null)
				list.Add(tag + ":" + kind);
			if (list.Count == 0)
				element.Remove("checkouts");
			else
				element["checkouts"] = String.Join(",", (string[]) list.ToArray(typeof(string)));
		}

		private static string[] OtherReserved(Hashtable view, Hashtable element)
		{
			ArrayList tags = new ArrayList();
			foreach (DictionaryEntry checkout in Checkouts(element))
			{
				if ((string) checkout.Key != Tag(view) && (string) checkout.Value == RESERVED)
					tags.Add(checkout.Key);
			}
			tags.Sort();
			return (string[]) tags.ToArray(typeof(string));
		}

		private static bool IsHijacked(Hashtable view, Hashtable element, string key)
		{
			return (string) view["view"] == "snapshot" && Checkouts(element)[Tag(view)] == null
				&& element.ContainsKey("stamp") && File.Exists(key) && (string) element["stamp"] != StampOf(key);
		}

		private static string StampOf(string key)
		{
			FileInfo file = new FileInfo(key);
			return file.LastWriteTimeUtc.Ticks + ":" + file.Length;
		}

		private static void Stamp(Hashtable element, string key)
		{
			element["stamp"] = StampOf(key);
		}

		// Writes the view's version of the file (the latest kept) over the view's file.
		private static void LoadVersion(Hashtable element, string key, bool preserveTime)
		{
			if (!File.Exists(VersionFile(key)))
				return;
			File.Copy(VersionFile(key), key, true);
			if (!preserveTime)
				File.SetLastWriteTimeUtc(key, DateTime.UtcNow);
			Stamp(element, key);
		}

		// The records at the path and below it.
		private static ArrayList Below(Hashtable records, string key)
		{
			ArrayList below = new ArrayList();
			foreach (string path in records.Keys)
			{
				if (IsAtOrBelow(path, key))
					below.Add(path);
			}
			return below;
		}

		private static string GetStorePath()
		{
			return Path.Combine(PreferenceFile.GetUserFolder(), STORE);
		}

		private static string GetVersionFolder()
		{
			return Path.Combine(PreferenceFile.GetUserFolder(), "ClearCase");
		}

		private static string VersionFile(string key)
		{
			byte[] hash = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(key.ToLowerInvariant()));
			return Path.Combine(GetVersionFolder(), BitConverter.ToString(hash).Replace("-", ""));
		}

		// path -> its attributes
		private static Hashtable Load()
		{
			Hashtable records = new Hashtable(StringComparer.OrdinalIgnoreCase);
			string store = GetStorePath();
			if (!File.Exists(store))
				return records;
			foreach (string line in File.ReadAllLines(store))
			{
				int tab = line.IndexOf('\t');
				if (tab <= 0)
					continue;
				Hashtable attributes = new Hashtable();
				foreach (string pair in line.Substring(tab + 1).Split(';'))
				{
					int equals = pair.IndexOf('=');
					if (equals > 0)
						attributes[pair.Substring(0, equals).Trim()] = pair.Substring(equals + 1).Trim();
				}
				records[line.Substring(0, tab)] = attributes;
			}
			return records;
		}

		// Writes the records of the views whose root folder is still there, and drops the others' versions.
		private static void Save(Hashtable records)
		{
			ArrayList roots = new ArrayList();
			foreach (DictionaryEntry record in records)
			{
				if (((Hashtable) record.Value).ContainsKey("view") && Directory.Exists((string) record.Key))
					roots.Add(record.Key);
			}
			ArrayList lines = new ArrayList();
			foreach (DictionaryEntry record in records)
			{
				bool kept = false;
				foreach (string root in roots)
					kept |= IsAtOrBelow((string) record.Key, root);
				if (!kept)
				{
					File.Delete(VersionFile((string) record.Key));
					continue;
				}
				ArrayList pairs = new ArrayList();
				foreach (DictionaryEntry attribute in (Hashtable) record.Value)
				{
					if ((string) attribute.Key != "root")
						pairs.Add(attribute.Key + "=" + attribute.Value);
				}
				pairs.Sort(StringComparer.Ordinal);
				lines.Add(record.Key + "\t" + String.Join(";", (string[]) pairs.ToArray(typeof(string))));
			}
			lines.Sort(StringComparer.OrdinalIgnoreCase);
			Directory.CreateDirectory(Path.GetDirectoryName(GetStorePath()));
			File.WriteAllLines(GetStorePath(), (string[]) lines.ToArray(typeof(string)));
		}
	}
}
