using System;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Project;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	public class DatastoreTests
	{
		[Fact]
		public void DefaultMapIsKeptPerDatastorePathAndCleared()
		{
			string path = @"C:\Datastores\" + Guid.NewGuid().ToString("N");
			Datastore.SetDefaultMapName(path, "Shared.rftmap");
			Assert.Equal("Shared.rftmap", Datastore.GetDefaultMapName(path));
			// The path is part of the key as written: another spelling is another datastore.
			Assert.Equal("", Datastore.GetDefaultMapName(path + @"\"));
			Datastore.ClearDefaultMapName(path);
			Assert.Equal("", Datastore.GetDefaultMapName(path));
		}

		[Fact]
		public void PreferenceStoreReadsBooleansAsIntsAndWrongTypesAsAbsent()
		{
			PreferenceStore store = PreferenceStore.GetPreferenceStore();
			string key = "test." + Guid.NewGuid().ToString("N");
			store.SetValue(key, true);
			Assert.Equal(1, store.GetInt(key));
			Assert.True(store.GetBoolean(key));
			Assert.Equal("", store.GetString(key));
			store.SetValue(key, "text");
			Assert.Equal(0, store.GetInt(key));
			Assert.False(store.GetBoolean(key));
		}
	}
}
