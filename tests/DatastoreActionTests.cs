/*
 * Creates a datastore with NewDatastoreAction and opens it with OpenDatastoreAction, in a
 * GUID-named temporary folder that Dispose removes if an action made it. A second test shows an
 * open failing on an empty folder once its message box is answered.
 */
using System;
using System.IO;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Project;
using Xunit;

namespace Privaro.Test.Ft.Tests
{
	/// <summary>Creating a datastore and opening one, as the IDE's commands do.</summary>
	[Collection("UI")]
	public class DatastoreActionTests : IDisposable
	{
		private readonly string folder = Path.Combine(Path.GetTempPath(), "ds" + Guid.NewGuid().ToString("N"));

		public void Dispose()
		{
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
		}

		[Fact]
		public void ADatastoreCreatedThroughNewDatastoreActionOpensThroughOpenDatastoreAction()
		{
			// The name carries the .rftvs extension, but the root namespace is written without it.
			Assert.True(new NewDatastoreAction(null, folder, "Orders.rftvs").Run());
			Assert.True(File.Exists(Path.Combine(folder, "Orders.rftvs")));
			Assert.Contains("<RootNamespace>Orders</RootNamespace>", File.ReadAllText(Path.Combine(folder, "Orders.rftvs")));
			Assert.True(new OpenDatastoreAction(null, folder, "Orders").Run());
			Assert.NotNull(DatastoreDefinition.Get(folder));
		}

		[Fact]
		public void OpeningAFolderThatHoldsNoDatastoreShowsWhyAndFails()
		{
			Directory.CreateDirectory(folder);
			using (ModalDriver driver = new ModalDriver())
			{
				// The handler clicks OK on the box that the failed open shows.
				driver.Answer(box => ModalDriver.Click(box, "OK"));
				Assert.False(new OpenDatastoreAction(null, folder, "Orders").Run());
			}
		}
	}
}
