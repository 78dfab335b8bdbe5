using System;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// What the script's helper class and the runner set on a script: its name in the datastore,
	/// by which its map and verification points are found.
	/// </summary>
	public interface IScriptInternal
	{
		void SetScriptName(string name);

		string GetScriptName();
	}
}
