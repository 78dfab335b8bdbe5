using System;
using System.IO;
using System.Text;
using System.Xml;
using Privaro.Test.Ft.Util;

namespace Privaro.Test.Ft.Script.Impl
{
	/// <summary>
	/// Reads and writes the XML files of a datastore (definitions, maps, baselines), so that each
	/// kind is read and written the same way: UTF-8, indented with tabs.
	/// </summary>
	internal sealed class DefinitionFile
	{
		private DefinitionFile()
		{
		}

		/// <summary>The file's root element; RationalTestException when it is missing or not the named kind.</summary>
		internal static XmlElement Read(FileInfo file, string rootName)
		{
			XmlDocument document = new XmlDocument();
			try
			{
				document.Load(file.FullName);
			}
			catch (Exception e)
			{
				throw new RationalTestException(Message.Fmt("definitionfile.unreadable", file.FullName), e);
			}
			if (document.DocumentElement == null || document.DocumentElement.Name != rootName)
				throw new RationalTestException(Message.Fmt("definitionfile.unreadable", file.FullName));
			return document.DocumentElement;
		}

		internal static XmlElement Create(string rootName)
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
			return (XmlElement) document.AppendChild(document.CreateElement(rootName));
		}

		internal static XmlElement Add(XmlElement parent, string name)
		{
			return (XmlElement) parent.AppendChild(parent.OwnerDocument.CreateElement(name));
		}

		internal static void Write(XmlElement root, FileInfo file)
		{
			try
			{
				Directory.CreateDirectory(file.DirectoryName);
				XmlWriterSettings settings = new XmlWriterSettings();
				settings.Indent = true;
				settings.IndentChars = "\t";
				settings.Encoding = new UTF8Encoding(false);
				using (XmlWriter writer = XmlWriter.Create(file.FullName, settings))
				{
					root.OwnerDocument.Save(writer);
				}
			}
			catch (Exception e)
			{
				throw new RationalTestException(Message.Fmt("definitionfile.unwritable", file.FullName), e);
			}
		}
	}
}
