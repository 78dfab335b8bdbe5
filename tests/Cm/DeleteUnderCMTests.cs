/*
 * Runs the IDE's two-step delete in a snapshot view. CanDeleteAction decides how a file may be
 * deleted, asking the user where it must, and DeleteAction then carries out the DeleteHow it
 * returned.
 */
using System.IO;
using Privaro.Test.Ft.Tests.Ui;
using Privaro.Test.Ft.VisualStudio;
using Privaro.Test.Ft.VisualStudio.Project;
using Xunit;

namespace Privaro.Test.Ft.Tests.Cm
{
	/// <summary>How the IDE deletes a file in a snapshot view: it asks first, then deletes as answered.</summary>
	[Collection("UI")]
	public class DeleteUnderCMTests : SnapshotView
	{
		[Fact]
		public void AFileUnderCMIsRemovedFromCMWhenTheUserSaysSoAndAFileOutsideIsDeletedWithoutAsking()
		{
			DeleteHow how;
			using (ModalDriver driver = new ModalDriver())
			{
				driver.Answer(box => ModalDriver.Click(box, "Yes"));
				how = new CanDeleteAction(notes).Run();
			}
			Assert.Equal(DeleteHow.DELETE_FROM_CM, how);
			Assert.True(new DeleteAction(notes, RationalType.UNKNOWN, how).Run());
			Assert.False(File.Exists(notes));
			Assert.False(State(notes).IsUnderCM());
			Assert.True(State(datastore).IsUnderCM());
			// Removing the file from CM leaves the datastore folder under CM and not checked out.
			Assert.False(State(datastore).IsCheckedOutSelf());

			string draft = Path.Combine(datastore, "draft.txt");
			File.WriteAllText(draft, "private");
			// With no answers queued, any box would fail the test, so a file outside CM is judged
			// without asking.
			using (new ModalDriver())
			{
				how = new CanDeleteAction(draft).Run();
			}
			Assert.Equal(DeleteHow.DELETE_FROM_FILE_SYSTEM, how);
			Assert.True(new DeleteAction(draft, RationalType.UNKNOWN, how).Run());
			Assert.False(File.Exists(draft));
		}
	}
}
