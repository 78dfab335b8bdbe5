using System.IO;
using Privaro.Test.Ft.Tests.Cm;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio.Assets;
using Xunit;

namespace Privaro.Test.Ft.Tests.Assets
{
	/// <summary>Assets of a script under CM are deleted only once its file is checked out.</summary>
	[Collection("UI")]
	public class DeleteAssetUnderCMTests : SnapshotView
	{
		[Fact]
		public void NothingIsDeletedWhenTheUserKeepsTheScriptCheckedIn()
		{
			string definition = File.ReadAllText(script.GetScriptDefinitionFile().FullName);
			ScriptAssets assets = new ScriptAssets();
			assets.Update(null, datastore, "Script1");
			assets.AddSelectedVPName("Check");
			using (ModalDriver driver = new ModalDriver())
			{
				// the assets are confirmed, then the checkout of the script's file is refused
				driver.Answer(box => ModalDriver.Click(box, "Yes")).Answer(box => ModalDriver.Click(box, "No"));
				Assert.False(new DeleteAssetAction(assets).Run());
			}
			Assert.False(State(script.GetScriptFile().FullName).IsCheckedOutSelf());
			Assert.Equal(definition, File.ReadAllText(script.GetScriptDefinitionFile().FullName));
		}
	}
}
