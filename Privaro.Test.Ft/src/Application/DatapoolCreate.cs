using System;
using System.Collections;
using System.IO;
using System.Text;

using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool;
using Privaro.Test.Ft.Datapool.Impl;

namespace Privaro.Test.Ft.Application
{
	/// <summary>
	/// Creates a datapool file in a datastore: empty (one equivalence class, no variables), or
	/// imported from a CSV file or from another datapool file (.rftdp or .rftxdp).
	/// </summary>
	public class DatapoolCreate
	{
		private string datastore;
		private string datapoolFile;
		private string importFile;
		private string separator;
		private bool firstRowHeader;
		private bool secondRowTypes;

		/// <param name="datastore">The datastore folder.</param>
		/// <param name="datapoolFile">The new datapool's path in the datastore, with or without a
		/// leading separator.</param>
		/// <param name="importFile">The file to import, or null for an empty datapool.</param>
		/// <param name="separator">What separates a CSV file's fields; "," when null or empty.</param>
		/// <param name="firstRowHeader">The CSV file's first row holds the variable names;
		/// otherwise they are Column1, Column2 and so on.</param>
		/// <param name="secondRowTypes">The CSV row after the names holds each variable's type, as
		/// the datapool editor names the types; otherwise every variable is a String.</param>
		/// <param name="reserved">No caller sets it; nothing depends on it.</param>
		public DatapoolCreate(string datastore, string datapoolFile, string importFile, string separator,
			bool firstRowHeader, bool secondRowTypes, bool reserved)
		{
			this.datastore = datastore;
			this.datapoolFile = datapoolFile;
			this.importFile = importFile;
			this.separator = separator == null || separator.Length == 0 ? "," : separator;
			this.firstRowHeader = firstRowHeader;
			this.secondRowTypes = secondRowTypes;
		}

		public void Run()
		{
			DatapoolFactory factory = DatapoolFactory.Get();
			IDatapool datapool;
			if (importFile == null)
			{
				datapool = factory.ConstructDatapool();
				datapool.AppendEquivalenceClass(datapool.ConstructEquivalenceClass());
			}
			else if (String.Compare(Path.GetExtension(importFile), ".csv", true) == 0)
			{
				datapool = ImportCsv(ReadCsv(importFile, separator));
			}
			else
			{
				datapool = factory.Load(new FileInfo(importFile), false);
			}
			factory.SaveAs(datapool, new FileInfo(datastore.TrimEnd('\\', '/') + Path.DirectorySeparatorChar
				+ datapoolFile.TrimStart('\\', '/')));
		}

		private IDatapool ImportCsv(ArrayList rows)
		{
			IDatapool datapool = DatapoolFactory.Get().ConstructDatapool();
			IDatapoolEquivalenceClass ec = datapool.ConstructEquivalenceClass();
			datapool.AppendEquivalenceClass(ec);
			int columns = 0;
			foreach (string[] row in rows)
				columns = Math.Max(columns, row.Length);
			int first = 0;
			string[] names = firstRowHeader && rows.Count > 0 ? (string[]) rows[first++] : new string[0];
			string[] types = secondRowTypes && rows.Count > first ? (string[]) rows[first++] : new string[0];
			for (int i = 0; i < columns; i++)
			{
				IDatapoolVariable variable = datapool.ConstructVariable();
				variable.SetName(i < names.Length ? names[i] : "Column" + (i + 1));
				if (i < types.Length)
					((FtDatapoolSuggestedType) variable.GetSuggestedType()).SetSuggestedType(
						FtDatapoolSuggestedType.GetTypeIndex(types[i]));
				datapool.AppendVariable(variable);
			}
			for (int r = first; r < rows.Count; r++)
			{
				string[] fields = (string[]) rows[r];
				object[] cells = new object[fields.Length];
				for (int i = 0; i < fields.Length; i++)
					cells[i] = ((FtDatapoolVariable) datapool.GetVariable(i)).FromText(fields[i]);
				ec.AppendRecord(ec.ConstructRecord(cells));
			}
			return datapool;
		}

		/// <summary>
		/// The file's rows, each an array of its fields. A field in double quotes may hold the
		/// separator, line breaks and doubled quotes ("" for "); empty lines are skipped.
		/// </summary>
		internal static ArrayList ReadCsv(string file, string separator)
		{
			string text;
			using (StreamReader reader = new StreamReader(file, Encoding.UTF8, true))
			{
				text = reader.ReadToEnd();
			}
			ArrayList rows = new ArrayList();
			ArrayList fields = new ArrayList();
			StringBuilder field = new StringBuilder();
			bool quoted = false;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (quoted)
				{
					if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						i += 2;
						continue;
					}
					if (c == '"')
						quoted = false;
					else
						field.Append(c);
					i++;
				}
				else if (c == '"' && field.Length == 0)
				{
					quoted = true;
					i++;
				}
				else if (String.CompareOrdinal(text, i, separator, 0, separator.Length) == 0)
				{
					fields.Add(field.ToString());
					field.Length = 0;
					i += separator.Length;
				}
				else if (c == '\r' || c == '\n')
				{
					EndRow(rows, fields, field);
					i += c == '\r' && i + 1 < text.Length && text[i + 1] == '\n' ? 2 : 1;
				}
				else
				{
					field.Append(c);
					i++;
				}
			}
			EndRow(rows, fields, field);
			return rows;
		}

		private static void EndRow(ArrayList rows, ArrayList fields, StringBuilder field)
		{
			if (fields.Count > 0 || field.Length > 0)
			{
				fields.Add(field.ToString());
				rows.Add(fields.ToArray(typeof(string)));
			}
			fields.Clear();
			field.Length = 0;
		}
	}
}
