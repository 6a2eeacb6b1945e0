/*
 * Builds a three-row stock table, saves it as a workbook in the folder given as the first
 * argument, and prints the file path. It then reads the first sheet back and prints each row
 * tab-separated.
 */
using System;
using System.Data;
using SpreadsheetLightWrap;

namespace Example
{
    /// <summary>
    /// Writes a small table into the folder named on the command line, then reads it back
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            DataTable table = new DataTable("Stock");
            table.Columns.Add("Item");
            table.Columns.Add("Count", typeof(int)).Caption = "Units on hand";
            table.Columns.Add("Price", typeof(decimal));
            table.Rows.Add("Bolt", 120, 0.25m);
            table.Rows.Add("Nut", 300, 0.10m);
            table.Rows.Add("Washer", 75, 0.05m);

            using (ExcelCreator excel = new ExcelCreator("stock", args[0]))
            {
                // Without this, disposing the creator at the end of the using block would remove
                // the file, as the tests expect of the default.
                excel.deleteAtDispose = false;
                excel.AddDataTable(table);
                excel.Save();
                Console.WriteLine(excel.fullpath);

                DataTable read = ExcelCreator.ReadExcel(excel.fullpath);
                foreach (DataRow row in read.Rows)
                    Console.WriteLine(String.Join("\t", row.ItemArray));
            }
        }
    }
}
