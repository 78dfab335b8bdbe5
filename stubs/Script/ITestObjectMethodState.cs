// Stand-in for the GUI automation engine's record of a call whose test object was not found: the
// engine hands it to the script's OnObjectNotFound, which may ask for one more search.
using Privaro.Test.Ft.Object.Interfaces;

namespace Privaro.Test.Ft.Script
{
	public interface ITestObjectMethodState
	{
		TestObject GetTestObject();

		void FindObjectAgain();
	}

	internal sealed class TestObjectMethodState : ITestObjectMethodState
	{
		private readonly TestObject testObject;
		internal bool findAgain;

		internal TestObjectMethodState(TestObject testObject)
		{
			this.testObject = testObject;
		}

		public TestObject GetTestObject()
		{
			return testObject;
		}

		public void FindObjectAgain()
		{
			findAgain = true;
		}
	}
}
