using System;
using Privaro.Test.Ft.Script.Impl;

namespace Privaro.Test.Ft.Runner
{
	internal static class Program
	{
		// single-threaded apartment, so that scripts can use the clipboard and message boxes
		[STAThread]
		private static int Main(string[] args)
		{
			return ScriptRunner.Run(args);
		}
	}
}
