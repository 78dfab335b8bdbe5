using System;

namespace Privaro.Test.Ft.Script
{
	/// <summary>A state a toggle control can be clicked to, such as RationalTestScript.SELECTED.</summary>
	public class State
	{
		private readonly string name;

		internal State(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
