/*
 * Checks ExcelCreator against real files in a temporary folder that Dispose deletes with all its
 * contents. Saved workbooks are opened directly with ClosedXML, and input workbooks are built with
 * ClosedXML before ReadExcel reads them. The three facts cover the written sheet layout and cell
 * types, where reading stops, and how the file is named, replaced and removed.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using SpreadsheetLightWrap;
using Xunit;

public class ExcelCreatorTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own empty folder named by
    /// a new GUID.
    /// </summary>
    private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    public void Dispose()
    {
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SaveWritesOneSheetPerTable()
    {
        DataTable stock = new DataTable("Stock");
        stock.Columns.Add("Item");
        stock.Columns.Add("Count", typeof(int)).Caption = "Units on hand";
        stock.Columns.Add("Price", typeof(decimal));
        stock.Columns.Add("Weight", typeof(double));
        stock.Rows.Add("A rather long item name", 12, 2.5m, 1.5);
        // DBNull in the int column is expected to leave that cell empty, as sheet row 3 shows
        // below.
        stock.Rows.Add("Nut", DBNull.Value, 0.1m, 2.0);

        // False as the third argument is expected to give a plain file name, and the fourth
        // argument becomes the workbook author.
        using (ExcelCreator excel = new ExcelCreator("book", dir, false, "jdoe"))
        {
            excel.AddDataTable(stock);
            excel.AddDataTable(new DataTable("Empty"));
            excel.Save();

            using (XLWorkbook book = new XLWorkbook(excel.fullpath))
            {
                // Sheets keep the order in which tables were added, and an empty table still gets
                // its sheet. No default sheet remains beside them.
                Assert.Equal(new[] { "Stock", "Empty" }, book.Worksheets.Select(s => s.Name));
                Assert.Equal("jdoe", book.Properties.Author);
                IXLWorksheet sheet = book.Worksheet("Stock");
                Assert.Equal("Count", sheet.Cell(1, 2).GetString());
                Assert.True(sheet.Cell(1, 2).Style.Font.Bold);
                // Only Count has a caption that differs from its name, so only its header gets a
                // comment; Item keeps the default caption, which equals the column name.
                Assert.Equal("Units on hand", sheet.Cell(1, 2).GetComment().Text);
                Assert.False(sheet.Cell(1, 1).HasComment);
                // Int and decimal values are expected to be stored as numbers, but the double 1.5
                // is expected as text, which GetText reads.
                Assert.Equal(12, sheet.Cell(2, 2).GetDouble());
                Assert.Equal(2.5, sheet.Cell(2, 3).GetDouble());
                Assert.Equal("1.5", sheet.Cell(2, 4).GetText());
                Assert.True(sheet.Cell(3, 2).IsEmpty());
                // Autofit should make column 1 wider to hold the long item name.
                Assert.True(sheet.Column(1).Width > sheet.Column(2).Width);
            }
        }
    }

    [Fact]
    public void ReadExcelStopsAtFirstBlankHeaderAndFirstBlankRow()
    {
        string path = Path.Combine(dir, "in.xlsx");
        using (XLWorkbook book = new XLWorkbook())
        {
            IXLWorksheet sheet = book.AddWorksheet("Data");
            sheet.Cell("A1").Value = "Name";
            sheet.Cell("B1").Value = "Age";
            // C1 stays blank, so the header ends at B and D1 is never taken as a column.
            sheet.Cell("D1").Value = "Hidden";
            sheet.Cell("A2").Value = "Ann";
            sheet.Cell("B2").Value = 7;
            // Row 3 has a blank first cell, which ends reading even though B3 is filled, so Bob in
            // row 4 is not read either.
            sheet.Cell("B3").Value = "lost";
            sheet.Cell("A4").Value = "Bob";
            book.AddWorksheet("Other").Cell("A1").Value = "X";
            book.SaveAs(path);
        }

        DataTable table = ExcelCreator.ReadExcel(path);

        Assert.Equal("Data", table.TableName);
        Assert.Equal(new[] { "Name", "Age" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        // Only the first sheet is read, and values come back as strings, so the number 7 arrives
        // as "7".
        Assert.Equal(new object[] { "Ann", "7" }, Assert.Single(table.Rows.Cast<DataRow>()).ItemArray);
    }

    [Fact]
    public void FileIsNamedReplacedAndRemoved()
    {
        File.WriteAllText(Path.Combine(dir, "left.xlsx"), "stale");
        ExcelCreator plain = new ExcelCreator("left", dir, false);
        // The constructor with false is expected to remove an existing file of the same name at
        // once, before any Save.
        Assert.Empty(Directory.GetFiles(dir));
        plain.AddDataTable(new DataTable());
        plain.Save();
        Assert.Equal(new[] { "left.xlsx" }, Directory.GetFiles(dir).Select(Path.GetFileName));
        plain.Delete();
        Assert.Empty(Directory.GetFiles(dir));

        ExcelCreator removed = new ExcelCreator("report.xlsx", dir);
        // Without false, the name gets a 36-character GUID prefix, and an .xlsx extension already
        // given is not added a second time.
        Assert.Matches(@"^[0-9a-f\-]{36}\.report\.xlsx$", removed.filename);
        removed.AddDataTable(new DataTable("T"));
        removed.Save();
        removed.Dispose();
        // Disposing with the default setting deletes the saved file.
        Assert.Empty(Directory.GetFiles(dir));

        ExcelCreator kept = new ExcelCreator("kept", dir) { deleteAtDispose = false };
        kept.AddDataTable(new DataTable("T"));
        kept.Save();
        kept.Dispose();
        Assert.Equal(kept.filename, Path.GetFileName(Assert.Single(Directory.GetFiles(dir))));
    }
}
