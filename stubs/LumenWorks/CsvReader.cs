// Stand-in for LumenWorks.Framework.IO.Csv, which no registry here serves: the CsvReader members
// the program calls. The parsing is handed on to CsvHelper.
using System;
using System.Globalization;
using System.IO;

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
        private bool firstRecordPending;

        public CsvReader(TextReader reader, bool hasHeaders)
        {
            parser = new CsvHelper.CsvParser(reader, CultureInfo.InvariantCulture);
            if (parser.Read())
            {
                record = parser.Record;
                FieldCount = record.Length;
                headers = hasHeaders ? record : new string[FieldCount];
                firstRecordPending = !hasHeaders;
            }
        }

        public MissingFieldAction MissingFieldAction { get; set; }

        public int FieldCount { get; private set; }

        public string[] GetFieldHeaders()
        {
            return headers;
        }

        /// <summary>
        /// Moves to the next record; a record read to count the fields without headers comes first.
        /// </summary>
        public bool ReadNextRecord()
        {
            if (firstRecordPending)
            {
                firstRecordPending = false;
                return true;
            }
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
