// Stand-in for LumenWorks.Framework.IO.Csv, which no registry here serves: the CsvReader members
// the program calls. The parsing is handed on to CsvHelper.
using System;
using System.Globalization;
using System.IO;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    public enum MissingFieldAction
    {
        ParseError,
        ReplaceByNull
    }

    public class CsvReader : IDisposable
    {
        private readonly CsvHelper.CsvParser parser;
        private readonly string[] headers = new string[0];
        private string[] record;

        /// <summary>
        /// Reads the header record; unquoted fields are trimmed, as the package does.
        /// </summary>
        public CsvReader(TextReader reader, bool hasHeaders)
        {
            parser = new CsvHelper.CsvParser(reader, new CsvConfiguration(CultureInfo.InvariantCulture) { TrimOptions = TrimOptions.Trim });
            if (parser.Read())
            {
                headers = parser.Record;
                FieldCount = headers.Length;
            }
        }

        public MissingFieldAction MissingFieldAction { get; set; }

        public int FieldCount { get; private set; }

        public string[] GetFieldHeaders()
        {
            return headers;
        }

        public bool ReadNextRecord()
        {
            if (!parser.Read())
            {
                record = null;
                return false;
            }
            record = parser.Record;
            return true;
        }

        /// <summary>
        /// A field past the end of a short record is null with ReplaceByNull, else an error.
        /// </summary>
        public string this[int field]
        {
            get
            {
                if (field < record.Length)
                {
                    return record[field];
                }
                if (MissingFieldAction == MissingFieldAction.ReplaceByNull)
                {
                    return null;
                }
                throw new IndexOutOfRangeException("The record has no field " + field + ".");
            }
        }

        public void Dispose()
        {
            parser.Dispose();
        }
    }
}
