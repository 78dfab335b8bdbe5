using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Privaro.Test.Ft.Util
{
	/// <summary>
	/// The message catalogue: every user-visible text by its key, read once from the Messages.txt
	/// resource (one "key=text" a line), with {0}-style arguments filled in by Fmt.
	/// </summary>
	public sealed class Message
	{
		private static Hashtable catalogue;

		private Message()
		{
		}

		/// <summary>
		/// The text of the key with the arguments filled in; a key the catalogue lacks comes back
		/// as the key itself, so a missing text shows where it is used instead of failing there.
		/// </summary>
		public static string Fmt(string key, params object[] args)
		{
			string text = (string) GetCatalogue()[key];
			if (text == null)
				return key;
			if (args == null || args.Length == 0)
				return text;
			return String.Format(CultureInfo.CurrentCulture, text, args);
		}

		private static Hashtable GetCatalogue()
		{
			lock (typeof(Message))
			{
				if (catalogue == null)
				{
					Hashtable table = new Hashtable();
					Stream stream = typeof(Message).Assembly.GetManifestResourceStream("Privaro.Test.Ft.Util.Messages.txt");
					using (StreamReader reader = new StreamReader(stream))
					{
						string line;
						while ((line = reader.ReadLine()) != null)
						{
							int eq = line.IndexOf('=');
							if (eq <= 0 || line.StartsWith("#"))
								continue;
							table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Replace("\\n", "\n");
						}
					}
					catalogue = table;
				}
				return catalogue;
			}
		}
	}
}
