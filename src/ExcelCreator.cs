using System;
using SpreadsheetLight;
using System.Data;

namespace SpreadsheetLightWrap
{
    /// <summary>
    /// A class to handle creation of Excel spreadsheets
    /// </summary>
    public class ExcelCreator : IDisposable
    {
        private SLDocument workbook;
        public string filename;
        private string _temppath;

        /// <summary>
        /// Returns the full path of the newly created spreadsheet
        /// </summary>
        public string fullpath
        {
            get
            {
                return String.Format(@"{0}\{1}", _temppath, filename);
            }
        }

        /// <summary>
        /// Reads an Excel spreadsheet and returns a DataTable
        /// </summary>
        /// <param name="filename">Name of file to read</param>
        /// <returns></returns>
        public static DataTable ReadExcel(string filename)
        {
            SLDocument workbook = new SLDocument(filename);
            int col = 0; int row = 0;

            // Scans header row 1 rightward until the first empty cell; the column count stops at
            // the first blank header, so later columns are not read.
            while (workbook.GetCellValueAsString(1, ++col) != "")
                ;
            col--;  // decrement by one to ignore last increment

            // Row count is taken from column 1 only, so a data row whose first cell is empty ends
            // the table there.
            while (workbook.GetCellValueAsString(++row, 1) != "")
                ;
            row--;  // decrement by one to ignore last increment

            // create data table
            DataTable dt = new DataTable();
            dt.TableName = workbook.GetCurrentWorksheetName();

            // create columns
            for (int i = 1; i <= col; i++)
            {
                DataColumn dc = new DataColumn(workbook.GetCellValueAsString(1, i));
                dt.Columns.Add(dc);
            }

            // create rows
            for (int i = 2; i <= row; i++)
            {
                DataRow dr = dt.NewRow();

                for (int j = 1; j <= col; j++)
                {
                    dr[j - 1] = workbook.GetCellValueAsString(i, j);
                }

                dt.Rows.Add(dr);
            }

            workbook.Dispose();
            return dt;
        }

        /// <summary>
        /// If set to TRUE the Excel file is removed at Dispose
        /// </summary>
        public bool    deleteAtDispose = true;

        private ExcelCreator()
        {
        }

        /// <summary>
        /// Creates a new Excel spreadsheet
        /// </summary>
        /// <param name="fname">Filename to be saved as</param>
        /// <param name="temppath">Temporary working directory</param>
        /// <param name="makeUnique">Makes it unique by inserting a GUID to it</param>
        public ExcelCreator(string fname, string temppath, bool makeUnique = true, string metaUserName = "")
        {
            filename = fname;
            _temppath = temppath;

            if (!filename.EndsWith(".xlsx"))
                filename += ".xlsx";

            // The GUID goes in front of the name so the ".xlsx" extension added above stays last.
            if (makeUnique)
                filename = Guid.NewGuid().ToString() + "." + filename;

            // Removes any file left at the final path before a new workbook is built.
            Delete();

            workbook = new SLDocument();
            workbook.DocumentProperties.Creator = metaUserName;
        }

        /// <summary>
        /// Deletes the spreadsheet
        /// </summary>
        public void Delete()
        {
            try
            {
                if (System.IO.File.Exists(fullpath))
                    System.IO.File.Delete(fullpath);
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Add a DataTable as a page(worksheet) to the current Excel file
        /// </summary>
        /// <param name="table">DataTable to be added</param>
        public void AddDataTable(DataTable table)
        {
            int col = 1;
            SLStyle style = workbook.CreateStyle();
            style.Font.Bold = true;

            workbook.AddWorksheet(table.TableName);

            // add header names for columns
            foreach (DataColumn dc in table.Columns)
            {
                // A comment is only added when the caption differs from the column name, which is
                // the value written to the header cell.
                if (dc.Caption != dc.ColumnName)
                {
                    SLComment comment = workbook.CreateComment();
                    comment.SetText(dc.Caption);
                    workbook.InsertComment(1, col, comment);
                }

                workbook.SetCellStyle(1, col, style);
                workbook.SetCellValue(1, col++, dc.ColumnName);
            }

            // add the data
            int row = 1;
            foreach (DataRow dr in table.Rows)
            {
                row++;
                col = 1;

                foreach (DataColumn dc in table.Columns)
                {
                    // Only Int32 and Decimal columns are written as numeric cells; every other
                    // type, including other numeric types, is written as text.
                    switch (dc.DataType.ToString())
                    {
                        case "System.Int32":
                        case "System.Decimal":
                            workbook.SetCellValueNumeric(row, col++, dr[dc].ToString());
                            break;
                        default:
                            workbook.SetCellValue(row, col++, dr[dc].ToString());
                            break;
                    }
                }
            }

            workbook.AutoFitColumn(1, table.Columns.Count);
        }

        /// <summary>
        /// Save the Excel file to disk
        /// </summary>
        public void    Save()
        {
            // Removes the worksheet a new SLDocument starts with, leaving only the sheets added
            // from tables.
            workbook.DeleteWorksheet("Sheet1");
            workbook.SaveAs(fullpath);
            // The workbook is released here, and Dispose releases it again, so nothing should use
            // it after Save.
            workbook.Dispose();
        }

        /// <summary>
        /// Releases memory and deletes file if deleteAtDispose is TRUE
        /// </summary>
        public void Dispose()
        {
            // With deleteAtDispose left at its default of true, the saved file is removed, so copy
            // or read it before disposing.
            if (deleteAtDispose)
                Delete();

            workbook.Dispose();
        }
    }
}
