using System;
using Privaro.Test.Ft.VisualStudio;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	public class DatastoreTests
	{
		[Fact]
		public void TheDefaultMapIsKeptPerDatastoreAndCleared()
		{
			RftNet rftNet = new RftNet();
			string datastore = @"C:\Datastores\" + Guid.NewGuid().ToString("N");
			string map = datastore + @"\maps\Shared.rftmap";
			rftNet.SetMapDefault(datastore, map);
			Assert.True(rftNet.IsDefaultMap(datastore, map.ToUpper()));
			Assert.False(rftNet.IsDefaultMap(datastore, datastore + @"\maps\Other.rftmap"));
			// The datastore's path is part of the key as written: another spelling is another datastore.
			Assert.False(rftNet.IsDefaultMap(datastore + @"\", map));
			rftNet.ClearMapDefault(datastore);
			Assert.False(rftNet.IsDefaultMap(datastore, map));
		}
	}
}
