using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;

namespace FileHandler.Excel
{
    using Excel = Microsoft.Office.Interop.Excel;

    /// <summary>
    /// Excel export helpers; using them needs Microsoft Excel installed, because the work goes
    /// through Office Interop.
    /// </summary>
    public static class ExcelHandler
    {
    #region ToExcel
    /// <summary>
    /// Exports given DataTable as Excel file.
    /// </summary>
    /// <param name="data">DataTable</param>
    /// <param name="filePath">File path (f.ex. C:\Temp\ExcelFile.xlsx)</param>
    /// <param name="worksheetName">Excel Worksheet name</param>
    /// <param name="columnsAsString">Selected columns to be formated as text</param>
    /// <returns>True if the file was written, false on error</returns>
    public static bool ToExcel(this DataTable data, string filePath, string worksheetName, List<int> columnsAsString = null)
        {
            // Saved so the finally block can restore the caller's culture whether the export
            // succeeds or fails.
            var culture = Thread.CurrentThread.CurrentCulture;
            Excel.Application excelApplication = null;
            Excel.Workbook workbook = null;

            try
            {
                //delete existing file
                if (File.Exists(filePath))
                {
                    // Any existing file is deleted first, so it is lost even if the export fails
                    // later.
                    File.Delete(filePath);
                }

                // The culture is switched to de-DE while Excel is being driven, so any formatting
                // during the export uses German conventions.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");

                excelApplication = new Excel.Application();//interop
                workbook = excelApplication.Workbooks.Add(Type.Missing);
                // Excel sheets and cells are 1-based: Sheets[1] is the first sheet.
                var excelSheet = (Excel.Worksheet)workbook.Sheets[1];
                excelSheet.Cells.ClearContents();
                excelSheet.Name = worksheetName;

                int cc;
                for (cc = 1; cc <= data.Columns.Count; cc += 1)
                {
                    // Row 1 holds the column names; DataTable columns are 0-based, so cc - 1 maps
                    // Excel column cc to DataTable column cc - 1.
                    excelSheet.Cells[1, cc] = data.Columns[cc - 1].ColumnName;
                }
         
                if (columnsAsString != null)
                {
                    foreach (var selectedColumn in columnsAsString)
                    {
                        // The given indexes are 0-based DataTable column indexes; adding 1 gives
                        // the Excel column, so index 0 formats column A.
                        var range = (Excel.Range)excelSheet.Cells[1, selectedColumn + 1];
                        // The "@" format makes Excel store the values in that column as text,
                        // which keeps leading zeros, for example.
                        range.EntireColumn.NumberFormat = "@";//String
                    }
                }


                int rr;
                for (rr = 0; rr < data.Rows.Count; rr += 1)
                {
                    for (cc = 0; cc < data.Columns.Count; cc += 1)
                    {
                        // Data rows start right below the header at Excel row 2 (rr + 2), so with 3
                        // rows they fill rows 2 to 4; every value is written as its ToString() text.
                        excelSheet.Cells[rr + 2, cc + 1] = data.Rows[rr].ItemArray[cc].ToString();
                    }
                }

                workbook.SaveAs(filePath,
                    Type.Missing,
                    Type.Missing, 
                    Type.Missing, 
                    Type.Missing, 
                    Type.Missing,
                    Excel.XlSaveAsAccessMode.xlNoChange, 
                    Type.Missing,
                    Type.Missing, 
                    Type.Missing, 
                    Type.Missing, 
                    Type.Missing);

                workbook.Close();
                excelApplication.Quit();

                return true;

            }
            catch
            {
                // Every error is turned into false, and the exception itself is discarded; the
                // workbook is closed unsaved and Excel quit, so no Excel process is left running.
                if (workbook != null)
                {
                    workbook.Close(false);
                }
                if (excelApplication != null)
                {
                    excelApplication.Quit();
                }
                return false;
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
        #endregion
    }
}
