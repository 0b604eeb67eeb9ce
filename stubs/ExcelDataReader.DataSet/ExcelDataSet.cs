// Replacement for the DataSet part of ExcelDataReader (the package ExcelDataReader.DataSet), which
// no registry here serves: only the members that CUtility_Engine.Load_Excel_To_DataTable calls,
// written from that caller and reading through the served ExcelDataReader.
using System;
using System.Data;

namespace ExcelDataReader
{
    public class ExcelDataTableConfiguration
    {
        /// <summary>
        /// The first row's cells name the columns instead of becoming a row.
        /// </summary>
        public bool UseHeaderRow { get; set; }
    }

    public class ExcelDataSetConfiguration
    {
        /// <summary>
        /// Asked once per sheet, with the reader on that sheet.
        /// </summary>
        public Func<IExcelDataReader, ExcelDataTableConfiguration> ConfigureDataTable { get; set; }
    }

    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// One DataTable per sheet, named after the sheet, in sheet order. An empty cell is DBNull.
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader _reader, ExcelDataSetConfiguration _configuration)
        {
            DataSet ds = new DataSet();

            do
            {
                ExcelDataTableConfiguration tableConfiguration = _configuration.ConfigureDataTable(_reader);
                DataTable table = new DataTable(_reader.Name);
                bool bHeaderPending = tableConfiguration.UseHeaderRow;

                while (_reader.Read())
                {
                    if (bHeaderPending)
                    {
                        for (int i = 0; i < _reader.FieldCount; ++i)
                        {
                            Add_Column(table, Convert.ToString(_reader.GetValue(i)));
                        }
                        bHeaderPending = false;

                        continue;
                    }

                    for (int i = table.Columns.Count; i < _reader.FieldCount; ++i)
                    {
                        Add_Column(table, "");
                    }

                    DataRow row = table.NewRow();

                    for (int i = 0; i < _reader.FieldCount; ++i)
                    {
                        row[i] = _reader.GetValue(i) ?? DBNull.Value;
                    }

                    table.Rows.Add(row);
                }

                ds.Tables.Add(table);
            }
            while (_reader.NextResult());

            return ds;
        }

        /// <summary>
        /// A blank or repeated name is left to the DataTable, which gives the next free "ColumnN".
        /// </summary>
        private static void Add_Column(DataTable _table, string _strName)
        {
            if (string.IsNullOrWhiteSpace(_strName) || _table.Columns.Contains(_strName))
            {
                _strName = "";
            }

            _table.Columns.Add(_strName, typeof(object));
        }
    }
}
