using System;
using System.IO;
using System.Text;

using Eclipse.Hyades.Edit.Datapool;
using Privaro.Test.Ft.Datapool;

namespace Privaro.Test.Ft.Services.Ide
{
	/// <summary>
	/// Writes a datapool to a CSV file: a row of the variable names, then a row a record of the
	/// default equivalence class, fields in the separator given. A field that holds the separator,
	/// a quote or a line break is put in double quotes, its quotes doubled.
	/// </summary>
	public class ExportDatapoolService
	{
		private string datapoolFile;
		private string csvFile;
		private string separator;

		public ExportDatapoolService(string datapoolFile, string csvFile, string separator)
		{
			this.datapoolFile = datapoolFile;
			this.csvFile = csvFile;
			this.separator = separator == null || separator.Length == 0 ? "," : separator;
		}

		/// <summary>
		/// A datapool that is open is written as it stands, unsaved changes too.
		/// </summary>
		public void ExecuteExport()
		{
			DatapoolFactory factory = DatapoolFactory.Get();
			IDatapool datapool = factory.Load(new FileInfo(datapoolFile), true);
			try
			{
				using (StreamWriter writer = new StreamWriter(csvFile, false, new UTF8Encoding(false)))
				{
					writer.NewLine = "\r\n";
					string[] fields = new string[datapool.GetVariableCount()];
					for (int i = 0; i < fields.Length; i++)
						fields[i] = datapool.GetVariable(i).GetName();
					WriteRow(writer, fields);
					int ecIndex = datapool.GetDefaultEquivalenceClassIndex();
					IDatapoolEquivalenceClass ec = ecIndex == -1 ? null : datapool.GetEquivalenceClass(ecIndex);
					for (int r = 0; ec != null && r < ec.GetRecordCount(); r++)
					{
						IDatapoolRecord record = ec.GetRecord(r);
						for (int i = 0; i < fields.Length; i++)
							fields[i] = RegisteredConverters.ToText(record.GetCell(i).GetCellValue());
						WriteRow(writer, fields);
					}
				}
			}
			finally
			{
				factory.Unload(datapool);
			}
		}

		private void WriteRow(StreamWriter writer, string[] fields)
		{
			for (int i = 0; i < fields.Length; i++)
			{
				string field = fields[i] == null ? "" : fields[i];
				if (field.IndexOf(separator) != -1 || field.IndexOfAny(new char[] { '"', '\r', '\n' }) != -1)
					field = "\"" + field.Replace("\"", "\"\"") + "\"";
				writer.Write(i == 0 ? field : separator + field);
			}
			writer.WriteLine();
		}
	}
}
