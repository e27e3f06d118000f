// Stand-in for Microsoft Excel's interop assembly: Excel cannot run here and its interop assembly
// is not served, so these classes hold only the members that FileHandler.Excel.ExcelHandler calls
// and write the workbook with ClosedXML.
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    #region XlSaveAsAccessMode
    /// <summary>
    /// Access mode given to Workbook.SaveAs.
    /// </summary>
    public enum XlSaveAsAccessMode
    {
        xlNoChange
    }
    #endregion

    #region Application
    /// <summary>
    /// The Excel application, holding its open workbooks.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// The open workbooks
        /// </summary>
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>
        /// Quits the application; there is no process to end.
        /// </summary>
        public void Quit()
        {
        }
    }
    #endregion

    #region Workbooks
    /// <summary>
    /// The collection of workbooks of an application.
    /// </summary>
    public class Workbooks
    {
        /// <summary>
        /// Adds a new workbook holding one sheet, "Sheet1"; the template is not used.
        /// </summary>
        public Workbook Add(object template)
        {
            return new Workbook();
        }
    }
    #endregion

    #region Workbook
    /// <summary>
    /// A workbook, kept in a ClosedXML workbook until it is saved.
    /// </summary>
    public class Workbook
    {
        private readonly XLWorkbook _workbook = new XLWorkbook();

        /// <summary>
        /// Creates the workbook with its first sheet
        /// </summary>
        public Workbook()
        {
            _workbook.AddWorksheet("Sheet1");
        }

        /// <summary>
        /// The sheets of the workbook, 1-based
        /// </summary>
        public Sheets Sheets
        {
            get { return new Sheets(_workbook); }
        }

        /// <summary>
        /// Writes the workbook as .xlsx to the file named by the first parameter; the others are
        /// not used.
        /// </summary>
        public void SaveAs(object filename, object fileFormat, object password, object writeResPassword,
            object readOnlyRecommended, object createBackup, XlSaveAsAccessMode accessMode, object conflictResolution,
            object addToMru, object textCodepage, object textVisualLayout, object local)
        {
            _workbook.SaveAs((string)filename);
        }

        /// <summary>
        /// Closes the workbook; saveChanges is not used, as changes are written only by SaveAs.
        /// </summary>
        public void Close(object saveChanges = null)
        {
            _workbook.Dispose();
        }
    }
    #endregion

    #region Sheets
    /// <summary>
    /// The sheets of a workbook.
    /// </summary>
    public class Sheets
    {
        private readonly XLWorkbook _workbook;

        internal Sheets(XLWorkbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// The sheet at the given 1-based position, as a Worksheet
        /// </summary>
        public object this[object index]
        {
            get { return new Worksheet(_workbook.Worksheet((int)index)); }
        }
    }
    #endregion

    #region Worksheet
    /// <summary>
    /// A worksheet of a workbook.
    /// </summary>
    public class Worksheet
    {
        private readonly IXLWorksheet _worksheet;

        internal Worksheet(IXLWorksheet worksheet)
        {
            _worksheet = worksheet;
        }

        /// <summary>
        /// The sheet name; a name Excel refuses throws
        /// </summary>
        public string Name
        {
            get { return _worksheet.Name; }
            set { _worksheet.Name = value; }
        }

        /// <summary>
        /// All cells of the sheet
        /// </summary>
        public Range Cells
        {
            get { return new Range(_worksheet.Range(1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber)); }
        }
    }
    #endregion

    #region Range
    /// <summary>
    /// A range of cells of a worksheet.
    /// </summary>
    public class Range
    {
        private readonly IXLRangeBase _range;

        internal Range(IXLRangeBase range)
        {
            _range = range;
        }

        /// <summary>
        /// Gets the cell at the given 1-based row and column of the range as a Range, or stores a
        /// value in it.
        /// </summary>
        public object this[int row, int column]
        {
            get { return new Range(_range.AsRange().Cell(row, column).AsRange()); }
            set { _range.AsRange().Cell(row, column).Value = XLCellValue.FromObject(value); }
        }

        /// <summary>
        /// The whole worksheet column of the range's first cell
        /// </summary>
        public Range EntireColumn
        {
            get { return new Range(_range.FirstCell().WorksheetColumn()); }
        }

        /// <summary>
        /// The number format of the range; "@" is text
        /// </summary>
        public object NumberFormat
        {
            get { return _range.Style.NumberFormat.Format; }
            set { _range.Style.NumberFormat.Format = (string)value; }
        }

        /// <summary>
        /// Clears the values of the range and keeps its formats
        /// </summary>
        public void ClearContents()
        {
            _range.Clear(XLClearOptions.Contents);
        }
    }
    #endregion
}
