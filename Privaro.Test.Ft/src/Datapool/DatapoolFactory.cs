using System;
using System.Collections;
using System.IO;

using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Datapool
{
	/// <summary>
	/// Makes, reads and writes datapools, and keeps the datapools that are loaded shared: each file
	/// is read once, and every Load of it returns the same datapool until as many Unloads have
	/// released it.
	/// </summary>
	public class DatapoolFactory
	{
		/// <summary>
		/// A way of walking a datapool's records during a run: the class that does it and the text
		/// that the user chooses it by.
		/// </summary>
		public class IteratorClassName
		{
			private string name;
			private string description;

			internal IteratorClassName(string name, string description)
			{
				this.name = name;
				this.description = description;
			}

			public string GetName()
			{
				return name;
			}

			public string GetDescription()
			{
				return description;
			}
		}

		private class CacheEntry
		{
			public FtDatapool datapool;
			public int loads;
		}

		private static DatapoolFactory factory = new DatapoolFactory();
		private Hashtable cache = new Hashtable(StringComparer.OrdinalIgnoreCase);

		private DatapoolFactory()
		{
		}

		public static DatapoolFactory Get()
		{
			return factory;
		}

		/// <summary>
		/// The record iterators, the first being the default: records in order, and records in
		/// random order.
		/// </summary>
		public IteratorClassName[] GetIteratorClassNames()
		{
			return new IteratorClassName[] {
				new IteratorClassName("Privaro.Test.Ft.Datapool.SequentialIterator",
					Message.Fmt("datapool.iterator.sequential")),
				new IteratorClassName("Privaro.Test.Ft.Datapool.RandomIterator",
					Message.Fmt("datapool.iterator.random")) };
		}

		/// <summary>
		/// A new datapool with nothing in it and no file.
		/// </summary>
		public IDatapool ConstructDatapool()
		{
			return new FtDatapool();
		}

		/// <summary>
		/// The datapool in the file. Shared, it is the one datapool of that file that every shared
		/// Load returns until it is unloaded; otherwise it is a copy of its own that is not kept.
		/// </summary>
		public IDatapool Load(FileInfo file, bool shared)
		{
			lock (cache)
			{
				CacheEntry entry = (CacheEntry) cache[file.FullName];
				if (shared && entry != null)
				{
					entry.loads++;
					return entry.datapool;
				}
				FtDatapool datapool = new FtDatapool();
				datapool.Read(file);
				if (shared)
				{
					entry = new CacheEntry();
					entry.datapool = datapool;
					entry.loads = 1;
					cache[file.FullName] = entry;
				}
				return datapool;
			}
		}

		/// <summary>
		/// Releases one shared Load of the datapool; the last release drops it, unsaved changes
		/// and all.
		/// </summary>
		public void Unload(IDatapool datapool)
		{
			lock (cache)
			{
				string key = GetKey(datapool);
				if (key == null)
					return;
				CacheEntry entry = (CacheEntry) cache[key];
				if (--entry.loads == 0)
					cache.Remove(key);
			}
		}

		public void Save(IDatapool datapool)
		{
			FtDatapool ftDatapool = (FtDatapool) datapool;
			ftDatapool.Write(ftDatapool.GetFile());
		}

		/// <summary>
		/// Writes the datapool to the file, which it belongs to from then on.
		/// </summary>
		public void SaveAs(IDatapool datapool, FileInfo file)
		{
			lock (cache)
			{
				string key = GetKey(datapool);
				((FtDatapool) datapool).Write(file);
				if (key != null)
				{
					object entry = cache[key];
					cache.Remove(key);
					cache[file.FullName] = entry;
				}
			}
		}

		/// <summary>
		/// True while a shared Load of the file has not been released.
		/// </summary>
		public bool IsDatapoolInCache(string datapoolFile)
		{
			lock (cache)
			{
				return cache.ContainsKey(new FileInfo(datapoolFile).FullName);
			}
		}

		/// <summary>
		/// The cache key under which this very datapool is loaded, or null.
		/// </summary>
		private string GetKey(IDatapool datapool)
		{
			FileInfo file = ((FtDatapool) datapool).GetFile();
			if (file == null)
				return null;
			CacheEntry entry = (CacheEntry) cache[file.FullName];
			return entry != null && entry.datapool == datapool ? file.FullName : null;
		}
	}
}
