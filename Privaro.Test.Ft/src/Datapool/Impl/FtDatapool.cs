using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using Eclipse.Hyades.Edit.Datapool;

namespace Privaro.Test.Ft.Datapool.Impl
{
	/// <summary>
	/// A datapool: its variables (columns) and its equivalence classes, whose records hold one cell
	/// a variable. It is read from and written to its file (.rftdp shared, .rftxdp private; one
	/// format), an XML document:
	/// &lt;Datapool&gt; &lt;Variable name="" type="" class=""/&gt;... &lt;EquivalenceClass&gt;
	/// &lt;Record&gt; &lt;Cell&gt;text&lt;/Cell&gt;... with each cell's value as its text; an empty
	/// &lt;Cell/&gt; is no value.
	/// </summary>
	public class FtDatapool : IDatapool
	{
		private ArrayList variables = new ArrayList();
		private ArrayList equivalenceClasses = new ArrayList();
		private FileInfo file;
		private bool changed = false;

		public FileInfo GetFile()
		{
			return file;
		}

		/// <summary>
		/// True once anything has changed since the datapool was last read or written.
		/// </summary>
		public bool IsChanged()
		{
			return changed;
		}

		internal void SetChanged()
		{
			changed = true;
		}

		public int GetVariableCount()
		{
			return variables.Count;
		}

		public Eclipse.Hyades.Execution.Runtime.Datapool.IDatapoolVariable GetVariable(int index)
		{
			return (FtDatapoolVariable) variables[index];
		}

		public int GetVariableIndex(string name)
		{
			for (int i = 0; i < variables.Count; i++)
			{
				if (((FtDatapoolVariable) variables[i]).GetName() == name)
					return i;
			}
			return -1;
		}

		public IDatapoolVariable ConstructVariable()
		{
			return new FtDatapoolVariable(this);
		}

		/// <summary>
		/// Every record gets an empty cell at the same place.
		/// </summary>
		public void InsertVariable(IDatapoolVariable variable, int index)
		{
			variables.Insert(index, variable);
			foreach (FtDatapoolEquivalenceClass ec in equivalenceClasses)
			{
				for (int i = 0; i < ec.GetRecordCount(); i++)
					((FtDatapoolRecord) ec.GetRecord(i)).InsertCell(index, null);
			}
			changed = true;
		}

		public void AppendVariable(IDatapoolVariable variable)
		{
			InsertVariable(variable, variables.Count);
		}

		public void RemoveVariable(int index)
		{
			variables.RemoveAt(index);
			foreach (FtDatapoolEquivalenceClass ec in equivalenceClasses)
			{
				for (int i = 0; i < ec.GetRecordCount(); i++)
					((FtDatapoolRecord) ec.GetRecord(i)).RemoveCell(index);
			}
			changed = true;
		}

		/// <summary>
		/// The variable and its cell in every record move to index to.
		/// </summary>
		public void MoveVariable(int from, int to)
		{
			object variable = variables[from];
			variables.RemoveAt(from);
			variables.Insert(to, variable);
			foreach (FtDatapoolEquivalenceClass ec in equivalenceClasses)
			{
				for (int i = 0; i < ec.GetRecordCount(); i++)
					((FtDatapoolRecord) ec.GetRecord(i)).MoveCell(from, to);
			}
			changed = true;
		}

		public int GetEquivalenceClassCount()
		{
			return equivalenceClasses.Count;
		}

		public IDatapoolEquivalenceClass ConstructEquivalenceClass()
		{
			return new FtDatapoolEquivalenceClass(this);
		}

		public void AppendEquivalenceClass(IDatapoolEquivalenceClass equivalenceClass)
		{
			equivalenceClasses.Add(equivalenceClass);
			changed = true;
		}

		/// <summary>
		/// The first equivalence class is the default one.
		/// </summary>
		public int GetDefaultEquivalenceClassIndex()
		{
			return equivalenceClasses.Count > 0 ? 0 : -1;
		}

		public IDatapoolEquivalenceClass GetEquivalenceClass(int index)
		{
			return (FtDatapoolEquivalenceClass) equivalenceClasses[index];
		}

		/// <summary>
		/// Replaces the whole content with the file's; the datapool then belongs to that file.
		/// </summary>
		public void Read(FileInfo file)
		{
			XmlDocument document = new XmlDocument();
			document.PreserveWhitespace = true;
			document.Load(file.FullName);
			variables.Clear();
			equivalenceClasses.Clear();
			foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("Variable"))
			{
				FtDatapoolVariable variable = new FtDatapoolVariable(this);
				variable.SetName(element.GetAttribute("name"));
				FtDatapoolSuggestedType type = (FtDatapoolSuggestedType) variable.GetSuggestedType();
				type.SetSuggestedType(FtDatapoolSuggestedType.GetTypeIndex(element.GetAttribute("type")));
				type.SetSuggestedClassName(element.GetAttribute("class"));
				variables.Add(variable);
			}
			foreach (XmlElement ecElement in document.DocumentElement.GetElementsByTagName("EquivalenceClass"))
			{
				FtDatapoolEquivalenceClass ec = new FtDatapoolEquivalenceClass(this);
				foreach (XmlElement recordElement in ecElement.GetElementsByTagName("Record"))
				{
					XmlNodeList cellElements = recordElement.GetElementsByTagName("Cell");
					object[] cells = new object[variables.Count];
					for (int i = 0; i < cells.Length && i < cellElements.Count; i++)
					{
						XmlElement cell = (XmlElement) cellElements[i];
						if (!cell.IsEmpty)
							cells[i] = ((FtDatapoolVariable) variables[i]).FromText(cell.InnerText);
					}
					ec.AppendRecord(ec.ConstructRecord(cells));
				}
				equivalenceClasses.Add(ec);
			}
			this.file = file;
			changed = false;
		}

		/// <summary>
		/// Writes the whole content to the file, which the datapool then belongs to.
		/// </summary>
		public void Write(FileInfo file)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("Datapool");
			document.AppendChild(root);
			foreach (FtDatapoolVariable variable in variables)
			{
				FtDatapoolSuggestedType type = (FtDatapoolSuggestedType) variable.GetSuggestedType();
				XmlElement element = document.CreateElement("Variable");
				element.SetAttribute("name", variable.GetName());
				element.SetAttribute("type", FtDatapoolSuggestedType.GetTypeText(type.GetSuggestedType()));
				element.SetAttribute("class", type.GetSuggestedClassName());
				root.AppendChild(element);
			}
			foreach (FtDatapoolEquivalenceClass ec in equivalenceClasses)
			{
				XmlElement ecElement = document.CreateElement("EquivalenceClass");
				root.AppendChild(ecElement);
				for (int r = 0; r < ec.GetRecordCount(); r++)
				{
					IDatapoolRecord record = ec.GetRecord(r);
					XmlElement recordElement = document.CreateElement("Record");
					ecElement.AppendChild(recordElement);
					for (int c = 0; c < record.GetCellCount(); c++)
					{
						XmlElement cell = document.CreateElement("Cell");
						string text = RegisteredConverters.ToText(record.GetCell(c).GetCellValue());
						if (text != null)
							cell.InnerText = text;
						recordElement.AppendChild(cell);
					}
				}
			}
			if (!file.Directory.Exists)
				file.Directory.Create();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			settings.Encoding = new UTF8Encoding(false);
			using (XmlWriter writer = XmlWriter.Create(file.FullName, settings))
			{
				document.Save(writer);
			}
			this.file = file;
			changed = false;
		}
	}
}
