using System;
using Privaro.Test.Ft.Application;
using Privaro.Test.Ft.Object.Interfaces;
using Privaro.Test.Ft.Script.Impl;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Shows the IDE's help on the interface of a script's test object: the help index entry of
	/// the test-object class its map gives it.
	/// </summary>
	public class InterfaceSummaryHelpService
	{
		private readonly IRational_ide ide;
		private readonly IMessageDialog messages;

		public InterfaceSummaryHelpService(IRational_ide ide, IMessageDialog messages)
		{
			this.ide = ide;
			this.messages = messages;
		}

		/// <summary>A failure, such as a test object the map no longer holds, is shown through the messages.</summary>
		public void ShowHelp(string script, string testObject, string datastore)
		{
			try
			{
				MappedTestObject mapped = ScriptDefinition.Load(datastore, script).GetMappedTestObject(testObject);
				if (mapped == null)
					throw new RationalTestException(Message.Fmt("script.test_object_not_mapped", testObject, script));
				string testObjectClass = mapped.GetTestObjectClass();
				ide.OpenHelpIndex(testObjectClass.IndexOf('.') < 0 ? typeof(TestObject).Namespace + "." + testObjectClass : testObjectClass);
			}
			catch (Exception e)
			{
				messages.ShowThrowableAsError(e);
			}
		}
	}
}
