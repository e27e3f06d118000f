/*
 * Writes a two-column DataTable with ToExcel to a temporary .xlsx and reads it back with
 * ClosedXML. It checks the sheet name, the header row, the data rows below it and the text format
 * of the chosen column. It also checks that the thread culture set by the caller is still in place
 * after both a successful and a failed export.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using ClosedXML.Excel;
using FileHandler.Excel;
using Xunit;

namespace FileHandler.Tests
{
    public class ExcelHandlerTests
    {
        [Fact]
        public void ToExcel_WritesHeaderAndRowsBelowIt()
        {
            DataTable data = new DataTable();
            data.Columns.Add("Id", typeof(int));
            data.Columns.Add("Code", typeof(string));
            // The codes keep leading zeros, which only survive when the column is formatted as
            // text.
            data.Rows.Add(1, "007");
            data.Rows.Add(2, "042");
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            // The caller's culture is saved so the finally block can put it back whatever the
            // assertions do.
            CultureInfo original = Thread.CurrentThread.CurrentCulture;
            CultureInfo culture = new CultureInfo("fr-FR");
            // A non-English culture is set so the test can see that ToExcel leaves it unchanged.
            Thread.CurrentThread.CurrentCulture = culture;

            try
            {
                // The list names column index 1, the Code column, which the test later expects to
                // have the "@" text format.
                Assert.True(data.ToExcel(path, "Export", new List<int> { 1 }));
                Assert.Same(culture, Thread.CurrentThread.CurrentCulture);

                using (XLWorkbook workbook = new XLWorkbook(path))
                {
                    IXLWorksheet sheet = workbook.Worksheet(1);
                    Assert.Equal("Export", sheet.Name);
                    Assert.Equal(new[] { "Id", "Code" }, new[] { sheet.Cell(1, 1).GetString(), sheet.Cell(1, 2).GetString() });
                    // Data starts on row 2 because row 1 holds the column names.
                    Assert.Equal(new[] { "1", "007" }, new[] { sheet.Cell(2, 1).GetString(), sheet.Cell(2, 2).GetString() });
                    Assert.Equal(new[] { "2", "042" }, new[] { sheet.Cell(3, 1).GetString(), sheet.Cell(3, 2).GetString() });
                    Assert.Equal("@", sheet.Cell(2, 2).Style.NumberFormat.Format);
                }

                // A sheet name Excel refuses turns into false, and the culture is restored.
                Assert.False(data.ToExcel(path, "Data/2026"));
                // The failed export must leave the culture as the caller set it, as the successful
                // one did.
                Assert.Same(culture, Thread.CurrentThread.CurrentCulture);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = original;
                File.Delete(path);
            }
        }
    }
}
