using System;
using System.Data;
using System.IO;

namespace Renridor.ServiceDesk.Infrastructure.Csv
{
    /// <summary>
    /// Writes a table as comma-separated values, one row a line.
    /// </summary>
    public static class CsvWriter
    {
        /// <summary>
        /// Writes the column names first when header is true; quoteall quotes every value, else
        /// only values holding a comma, quote or line break.
        /// </summary>
        public static void WriteToStream(TextWriter stream, DataTable table, bool header, bool quoteall)
        {
            if (header)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    WriteItem(stream, table.Columns[i].Caption, quoteall);
                    stream.Write(i < table.Columns.Count - 1 ? "," : "\r\n");
                }
            }
            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    WriteItem(stream, row[i], quoteall);
                    stream.Write(i < table.Columns.Count - 1 ? "," : "\r\n");
                }
            }
            stream.Flush();
        }

        private static void WriteItem(TextWriter stream, object item, bool quoteall)
        {
            if (item == null || item == DBNull.Value) return;
            string s = item.ToString();
            if (quoteall || s.IndexOfAny("\",\r\n".ToCharArray()) >= 0)
                stream.Write("\"" + s.Replace("\"", "\"\"") + "\"");
            else
                stream.Write(s);
        }
    }
}
