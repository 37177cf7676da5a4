/*
 * Parses CSV text one character at a time, with one flag marking whether it is inside quotes. It
 * collects values into a row until an unquoted line break ends the row. The line a,"b,""c""" gives
 * the two values a and b,"c".
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Renridor.ServiceDesk.Infrastructure.Csv
{
    /// <summary>
    /// Reads comma-separated values as CsvWriter writes them: quoted values may hold commas,
    /// doubled quotes and line breaks.
    /// </summary>
    public static class CsvReader
    {
        public static List<string[]> ReadAll(TextReader reader)
        {
            List<string[]> rows = new List<string[]>();
            List<string> row = new List<string>();
            StringBuilder value = new StringBuilder();
            bool quoted = false;
            int c;
            while ((c = reader.Read()) != -1)
            {
                char ch = (char)c;
                if (quoted)
                {
                    // Inside quotes, a doubled quote gives one quote character, and a single quote
                    // closes the quoting; characters after it join the same value.
                    if (ch != '"') value.Append(ch);
                    else if (reader.Peek() == '"') value.Append((char)reader.Read());
                    else quoted = false;
                }
                else if (ch == '"') quoted = true;
                else if (ch == ',')
                {
                    row.Add(value.ToString());
                    value.Length = 0;
                }
                else if (ch == '\r' || ch == '\n')
                {
                    // A CR followed by LF ends one line, not two.
                    if (ch == '\r' && reader.Peek() == '\n') reader.Read();
                    row.Add(value.ToString());
                    value.Length = 0;
                    // A line holding one empty value is blank and is dropped; a line like ",,"
                    // still gives three empty values.
                    if (row.Count > 1 || row[0].Length > 0) rows.Add(row.ToArray());
                    row.Clear();
                }
                else value.Append(ch);
            }
            // Keeps a last row with no line break after it; text ending in a line break leaves
            // nothing to add here.
            if (value.Length > 0 || row.Count > 0)
            {
                row.Add(value.ToString());
                rows.Add(row.ToArray());
            }
            return rows;
        }
    }
}
