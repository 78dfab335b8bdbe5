using System;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The product's own failure: its message is meant for the user as it stands.
	/// </summary>
	public class RationalTestException : Exception
	{
		public RationalTestException(string message) : base(message)
		{
		}

		public RationalTestException(string message, Exception inner) : base(message, inner)
		{
		}
	}

	/// <summary>
	/// An exception that carries another one raised on the far side of a process boundary, by its
	/// class name and message.
	/// </summary>
	public interface NestedException
	{
		string GetNestedExceptionName();
		string GetNestedExceptionMessage();
	}

	/// <summary>
	/// A failure raised in the tool's separate client process and handed back to the IDE.
	/// </summary>
	public class RationalTestRemoteException : RationalTestException, NestedException
	{
		private readonly string nestedName;
		private readonly string nestedMessage;

		public RationalTestRemoteException(string nestedName, string nestedMessage)
			: base(nestedMessage == null || nestedMessage.Length == 0 ? nestedName : nestedMessage)
		{
			this.nestedName = nestedName;
			this.nestedMessage = nestedMessage;
		}

		public string GetNestedExceptionName()
		{
			return nestedName;
		}

		public string GetNestedExceptionMessage()
		{
			return nestedMessage;
		}
	}
}
