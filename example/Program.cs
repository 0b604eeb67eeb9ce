// Example: reads a recipe workbook and packs text into PLC words through CUtility_Engine, as the
// larger program does. Usage: Example.exe <file.xlsx> [text]
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace BRINELIA.Example
{
    internal static class Program
    {
        private static int Main(string[] _arrArgs)
        {
            // With no workbook path the program prints its usage line to standard error and exits
            // with code 1, as it does for a missing file below.
            if (_arrArgs.Length < 1)
            {
                Console.Error.WriteLine("usage: Example.exe <file.xlsx> [text]");
                return 1;
            }
            if (!File.Exists(_arrArgs[0]))
            {
                Console.Error.WriteLine("file not found: " + _arrArgs[0]);
                return 1;
            }

            // Each sheet comes back as its own table; its name and column names are printed, then
            // each row's cells joined with bars.
            foreach (DataTable table in CUtility_Engine.Load_Excel_To_DataTable(_arrArgs[0]))
            {
                Console.WriteLine("Sheet " + table.TableName + ": " + string.Join(" | ", table.Columns.Cast<DataColumn>().Select(_column => _column.ColumnName)));

                foreach (DataRow row in table.Rows)
                {
                    Console.WriteLine("  " + string.Join(" | ", row.ItemArray));
                }
            }

            if (_arrArgs.Length > 1)
            {
                // Two characters fit in one word, so the count rounds up: "ABC" has length 3, and
                // (3 + 1) / 2 gives 2 words.
                short[] arrWord = CUtility_Engine.String_To_Word(_arrArgs[1], (uint)(_arrArgs[1].Length + 1) / 2);

                Console.WriteLine("PLC words: " + string.Join(" ", arrWord.Select(_nWord => _nWord.ToString("X4"))));
                // Decoding the words again shows whether the text survived packing.
                Console.WriteLine("Read back: " + CUtility_Engine.Word_To_String(arrWord));
            }

            return 0;
        }
    }
}
