// Stand-in for the SpreadsheetLight library, which no package registry here serves: only the members
// that src/ExcelCreator.cs calls, each handing its work on to ClosedXML.
using System;
using ClosedXML.Excel;

namespace SpreadsheetLight
{
    /// <summary>
    /// A workbook with one selected worksheet, to which the cell members apply
    /// </summary>
    public class SLDocument : IDisposable
    {
        private XLWorkbook book;
        private IXLWorksheet sheet;

        public SLDocument()
        {
            book = new XLWorkbook();
            sheet = book.AddWorksheet("Sheet1");
        }

        public SLDocument(string path)
        {
            book = new XLWorkbook(path);
            sheet = book.Worksheet(1);
        }

        public SLDocumentProperties DocumentProperties
        {
            get { return new SLDocumentProperties(book.Properties); }
        }

        public bool AddWorksheet(string name)
        {
            if (String.IsNullOrEmpty(name) || book.Worksheets.Contains(name))
                return false;
            sheet = book.AddWorksheet(name);
            return true;
        }

        public bool DeleteWorksheet(string name)
        {
            if (name == sheet.Name || !book.Worksheets.Contains(name))
                return false;
            book.Worksheets.Delete(name);
            return true;
        }

        public string GetCurrentWorksheetName()
        {
            return sheet.Name;
        }

        public string GetCellValueAsString(int row, int col)
        {
            return sheet.Cell(row, col).GetString();
        }

        public SLStyle CreateStyle()
        {
            return new SLStyle();
        }

        public bool SetCellStyle(int row, int col, SLStyle style)
        {
            // Only the bold flag of the style reaches the cell in this stub, unlike
            // SpreadsheetLight, whose SetCellStyle applies the whole style to the cell; every
            // other setting on the style is dropped here.
            sheet.Cell(row, col).Style.Font.Bold = style.Font.Bold;
            return true;
        }

        public SLComment CreateComment()
        {
            return new SLComment();
        }

        public bool InsertComment(int row, int col, SLComment comment)
        {
            sheet.Cell(row, col).CreateComment().AddText(comment.Text);
            return true;
        }

        public bool SetCellValue(int row, int col, string value)
        {
            sheet.Cell(row, col).Value = value;
            return true;
        }

        /// <summary>
        /// Writes the number that the text gives; text that is no number leaves the cell as it was
        /// </summary>
        public bool SetCellValueNumeric(int row, int col, string value)
        {
            double number;
            if (!Double.TryParse(value, out number))
                return false;
            sheet.Cell(row, col).Value = number;
            return true;
        }

        public bool AutoFitColumn(int firstCol, int lastCol)
        {
            sheet.Columns(firstCol, lastCol).AdjustToContents();
            return true;
        }

        public void SaveAs(string path)
        {
            book.SaveAs(path);
        }

        public void Dispose()
        {
            book.Dispose();
        }
    }

    public class SLDocumentProperties
    {
        private readonly XLWorkbookProperties properties;

        internal SLDocumentProperties(XLWorkbookProperties properties)
        {
            this.properties = properties;
        }

        public string Creator
        {
            get { return properties.Author; }
            set { properties.Author = value; }
        }
    }

    public class SLStyle
    {
        public SLFont Font { get; } = new SLFont();
    }

    public class SLFont
    {
        public bool Bold { get; set; }
    }

    public class SLComment
    {
        internal string Text { get; private set; }

        public void SetText(string text)
        {
            Text = text;
        }
    }
}
