/*
 * Wraps a single Excel automation session in which one workbook is either created empty or opened
 * from disk, and exposes helpers to read, format, fill and export its sheets. A constructor starts
 * the Excel process and caches the application, the workbook and its sheet collection in three
 * fields, and every later call goes through that cached collection by 1-based sheet index. Most
 * setters catch their own exceptions and report failure through the returned string, while
 * GetCellValue and the sheet lookup in GetSheetImage(int) let exceptions escape. Dispose must be
 * called when done, because it is the only place that quits the Excel process.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using XlBorderWeight = Microsoft.Office.Interop.Excel.XlBorderWeight;
using XlBordersIndex = Microsoft.Office.Interop.Excel.XlBordersIndex;
using XlCopyPictureFormat = Microsoft.Office.Interop.Excel.XlCopyPictureFormat;
using XlHAlign = Microsoft.Office.Interop.Excel.XlHAlign;
using XlVAlign = Microsoft.Office.Interop.Excel.XlVAlign;

namespace CommonLib
{
    /// <summary>
    /// Holds one Excel process and one workbook for its lifetime. String-returning methods return
    /// an empty string on success and the exception message on failure, so callers must check for a
    /// non-empty result instead of catching exceptions.
    /// </summary>
    public class ExcelHandler
    {
        /// <summary>
        /// The three COM references below are set together by a constructor and cleared together by
        /// Dispose; after Dispose every method that touches them fails into its catch block.
        /// </summary>
        private Microsoft.Office.Interop.Excel.Application excelApp = null;
        private _Workbook excelBook = null;
        private Sheets excelSheets = null;
        /// <summary>
        /// Keeps the path passed to the opening constructor; it stays empty when the handler was
        /// built around a new blank workbook.
        /// </summary>
        public string ReadFilePath = "";

        /// <summary>
        /// Starts a new Excel process and adds one blank workbook; Type.Missing lets Excel use its
        /// default template, so the sheet count depends on the local Excel settings.
        /// </summary>
        public ExcelHandler()
        {
            try
            {
                excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelBook = excelApp.Workbooks.Add(Type.Missing);
                excelSheets = excelBook.Sheets;
            }
            catch(Exception ex)
            {
                // If Excel started but the workbook step failed, Dispose quits that process so no
                // hidden Excel instance is left running before the exception is rethrown.
                Dispose();
                throw ex;
            }
        }

        /// <summary>
        /// Opens an existing workbook, passing Type.Missing for every optional Open argument so
        /// Excel applies its defaults for format, password and read-only mode.
        /// </summary>
        public ExcelHandler(string FilePath)
        {
            try
            {
                ReadFilePath = FilePath;
                excelApp = new Microsoft.Office.Interop.Excel.Application();
                excelBook = excelApp.Workbooks.Open(FilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                // Uses the Worksheets collection here, while the blank-workbook constructor uses
                // Sheets; with the opened file, indices therefore count worksheets only and chart
                // sheets are skipped.
                excelSheets = excelBook.Worksheets;
            }
            catch (Exception ex)
            {
                Dispose();
                throw ex;
            }

        }

        /// <summary>
        /// Quits Excel and drops the cached references; all errors are swallowed, so calling it
        /// twice or after a failed constructor is harmless.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (excelApp != null)
                {
                    // Marking each open workbook as saved stops Quit from showing a save prompt,
                    // so unsaved edits are discarded unless SaveCopyAs was called first.
                    foreach (Workbook aWorkbook in excelApp.Workbooks)
                    {
                        aWorkbook.Saved = true;
                    }
                    excelApp.Quit();
                    excelApp = null;
                    excelBook = null;
                    excelSheets = null;

                    // Collecting after the references are set to null lets the runtime callable
                    // wrappers release the COM objects so the spreadsheet process can exit.
                    System.GC.Collect();
                }
            }
            catch
            {

            }
            
        }

        /// <summary>
        /// Renames the sheet at the 1-based index; Excel rejects duplicate or invalid names, and
        /// that rejection comes back as the returned message.
        /// </summary>
        public string SetSheetName(int SheetId, string Name)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).Name = Name;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        public string GetSheetName(int SheetId)
        {
            try
            {
                // Returns an empty string both for a bad index and after Dispose, so an empty
                // result cannot tell those cases apart.
                return ((_Worksheet)excelSheets[SheetId]).Name;
            }
            catch
            {
                return "";
            }
        }

        public int GetSheetCount()
        {
            try
            {
                // Returns 0 when the collection is unavailable, which lets loops over 1..Count do
                // nothing after Dispose.
                return excelSheets.Count;
            }
            catch
            {
                return 0;
            }
        }

        //获取默认字体名称
        public string GetFontName()
        {
            try
            {
                return ((_Worksheet)excelSheets[1]).get_Range("A1", Type.Missing).Font.Name.ToString();
            }
            catch
            {
                return "";
            }
        }

        //获取Cell字宽大小
        public int GetCellPixelWidth(int SheetId, object Cell)
        {
            try
            {
                // Range.Width is in points, and Convert.ToInt32 rounds it to the nearest integer
                // with ties going to even, so 48.5 becomes 48 and 49.5 becomes 50.
                return Convert.ToInt32(((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing).Width);
            }
            catch 
            {
                return 0;
            }
        }

        //获取单元格的值
        public string GetCellValue(int SheetId, string Cell)
        {
            // Has no try block, so a bad sheet index or cell address throws to the caller. Value2
            // returns the raw stored value, so a date cell yields its serial number as text, not
            // the formatted date.
            Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Cell);
            if (aRange.Cells.Value2 != null)
            {
                return aRange.Cells.Value2.ToString();
            }

            return "";
        }

        /// <summary>
        /// Searches all sheets in order and returns the first shape that Excel can copy to the
        /// clipboard as a bitmap, or null if none does. For each sheet it walks row numbers 1 to
        /// the used-range row count and treats row r as shape index r, so only as many shapes as
        /// there are used rows are tried.
        /// </summary>
        public Image GetSheetImage()
        {
            _Worksheet aSheet = null;

            try
            {
                for (int i = 0; i < excelSheets.Count; i++)
                {
                    // Excel collections are 1-based, so loop index i maps to sheet i+1.
                    aSheet = (_Worksheet)excelSheets[i+1];

                    int StartRow = 1;

                    for (int r = StartRow; r <= aSheet.UsedRange.Rows.Count; r++)
                    {
                        // With StartRow 1, the shape index is r; the guard skips rows that have no
                        // matching shape, e.g. with 2 shapes and 5 used rows only r = 1 and 2 copy
                        // a shape.
                        if (aSheet.Shapes.Count > r - StartRow)
                        {
                            Microsoft.Office.Interop.Excel.Shape shp = aSheet.Shapes.Item(r - StartRow + 1);
                            string temp = aSheet.Shapes.Item(r - StartRow + 1).Name;

                            // Scaling by 1 relative to the original size (msoTrue) resets any
                            // resizing, so the bitmap is taken at the picture's native size.
                            shp.ScaleHeight(1, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
                            shp.ScaleWidth(1, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
                            // CopyPicture puts the image on the Windows clipboard, which is the
                            // only channel used to bring the pixels back into .NET; this also
                            // overwrites whatever the user had copied.
                            shp.CopyPicture(Microsoft.Office.Interop.Excel.XlPictureAppearance.xlScreen, XlCopyPictureFormat.xlBitmap);

                            IDataObject data = Clipboard.GetDataObject();

                            // When the clipboard holds no bitmap format, the loop moves on to the
                            // next shape instead of failing.
                            if (data.GetDataPresent(DataFormats.Bitmap))
                            {
                                Image ret = (Bitmap)data.GetData(DataFormats.Bitmap);
                                Clipboard.Clear();

                                return ret;
                            }
                        }
                    }
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Copies shapes from one sheet and returns the last bitmap obtained, not the first; the
        /// sheet lookup is outside the try, so a bad index throws instead of returning null.
        /// </summary>
        public Image GetSheetImage(int SheetId)
        {
            _Worksheet aSheet = (_Worksheet)excelSheets[SheetId];

            Image ret = null;

            try
            {
                // StartRow is 2, so row r maps to shape index r - 1; with 4 used rows, rows 2..4
                // try shapes 1..3, one fewer shape than used rows.
                int StartRow = 1 + 1;

                for (int r = StartRow; r <= aSheet.UsedRange.Rows.Count; r++)
                {
                    if (aSheet.Shapes.Count > r - StartRow)
                    {
                        Microsoft.Office.Interop.Excel.Shape shp = aSheet.Shapes.Item(r - StartRow + 1);
                        string temp = aSheet.Shapes.Item(r - StartRow + 1).Name;

                        shp.ScaleHeight(1, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
                        shp.ScaleWidth(1, Microsoft.Office.Core.MsoTriState.msoTrue, Microsoft.Office.Core.MsoScaleFrom.msoScaleFromTopLeft);
                        shp.CopyPicture(Microsoft.Office.Interop.Excel.XlPictureAppearance.xlScreen, XlCopyPictureFormat.xlBitmap);

                        IDataObject data = Clipboard.GetDataObject();

                        if (data.GetDataPresent(DataFormats.Bitmap))
                        {
                            ret = (Bitmap)data.GetData(DataFormats.Bitmap);
                        }

                        // The clipboard is cleared after every copy, so a shape that produced no
                        // bitmap cannot leave an earlier image behind for the next check.
                        Clipboard.Clear();
                    }
                }

                // Holds null when no shape produced a bitmap, and also when the sheet has fewer
                // than two used rows.
                return ret;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Window zoom applies to whichever sheet is active, so each sheet is activated in turn
        /// before the zoom is set on the workbook's first window.
        /// </summary>
        public string SetAllSheetZoom(int Percent)
        {
            _Worksheet aActiveSheet;

            try
            {
                aActiveSheet = (_Worksheet)excelApp.ActiveSheet;

                for (int i=1;i<= excelSheets.Count;i++)
                {
                    ((_Worksheet)excelSheets[i]).Activate();
                    // Excel accepts zoom values from 10 to 400; an out-of-range Percent throws and
                    // its message is returned, and the sheets already changed keep the new zoom.
                    excelBook.Windows[1].Zoom = Percent;
                }

                // Re-activates the sheet that was active on entry so the loop leaves the user's
                // view where it was.
                aActiveSheet.Activate();

                return "";
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Same activate, zoom and restore sequence as SetAllSheetZoom, applied to a single 1-based
        /// sheet index.
        /// </summary>
        public string SetSheetZoom(int SheetId, int Percent)
        {
            _Worksheet aActiveSheet;

            try
            {
                aActiveSheet = (_Worksheet)excelApp.ActiveSheet;

                ((_Worksheet)excelSheets[SheetId]).Activate();
                excelBook.Windows[1].Zoom = Percent;

                aActiveSheet.Activate();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Appends one new worksheet after the current last sheet. Count is used as the last
        /// 1-based index and passed as the After argument, so an empty Before argument places the
        /// sheet at the end.
        /// </summary>
        public string AddSheet()
        {
            try
            {
                int SheetId = excelSheets.Count;
                excelSheets.Add(Type.Missing, ((_Worksheet)excelSheets[SheetId]), Type.Missing, Type.Missing);

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Converts a 1-based column number to its letter name using one or two letters. For ranks
        /// up to 26, 64 + rank gives the ASCII letter, e.g. 1 gives 'A' and 26 gives 'Z'.
        /// </summary>
        public static string GetCellByColumnRank(int ColumnRank)
        {
            if (ColumnRank <= 26)
            {
                return Convert.ToChar(65 - 1 + ColumnRank).ToString();
            }
            else
            {
                // Splits the rank into a first letter (Div26) and a second letter (Mod26); 28
                // gives Div26 1 and Mod26 2, so the result is "AB".
                int Div26 = ColumnRank / 26;
                int Mod26 = ColumnRank % 26;
                // There is no letter for remainder 0, so a multiple of 26 borrows one from the
                // first letter: 52 gives Div26 2 and Mod26 0, which becomes 1 and 26, so the
                // result is "AZ".
                if (Mod26 == 0)
                {
                    Div26--;
                    Mod26 = 26;
                }

                // Adding a char to a string concatenates, so the first letter is joined to the
                // second instead of being summed as a number.
                return Convert.ToChar(65 - 1 + Div26) + Convert.ToChar(65 - 1 + Mod26).ToString();
            }
        }

        /// <summary>
        /// Measures how wide Str renders in font on a screen graphics context, in pixels, and
        /// scales the result by the fixed divisor below; it needs a Windows Forms environment
        /// because it creates a Form to get a Graphics.
        /// </summary>
        public static float GetTextCellWidth(string Str, System.Drawing.Font font)
        {
            Form aForm = new Form();
            System.Drawing.Graphics graphics;
            graphics = aForm.CreateGraphics();
            
            SizeF sizeF = graphics.MeasureString(Str, font);
            return sizeF.Width/8;
        }

        /// <summary>
        /// Applies bold on or off to every cell from StartCell through EndCell; either argument can
        /// be an address string such as "A1".
        /// </summary>
        public string SetRangeFontBold(int SheetId, object StartCell, object EndCell, bool Bold)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).Font.Bold = Bold;
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Font size is in points and is passed through unchecked; Excel's rejection of a bad size
        /// comes back as the message.
        /// </summary>
        public string SetRangeFontSize(int SheetId, object StartCell, object EndCell, int FontSize)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).Font.Size = FontSize;
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Sets the font color of the whole range, converting the .NET color to the integer layout
        /// Excel expects.
        /// </summary>
        public string SetRangeFontColor(int SheetId, object StartCell, object EndCell, System.Drawing.Color FontColor)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);
                // Excel stores colors with red in the lowest byte, while ToArgb puts blue there,
                // so red and blue are swapped first: pure red (255,0,0) becomes FromArgb(0,0,255),
                // whose low byte 0xFF Excel reads as red.
                System.Drawing.Color aColor = System.Drawing.Color.FromArgb(FontColor.B, FontColor.G, FontColor.R);
                aRange.Font.Color = aColor.ToArgb();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Applies name, bold, size and color in one call; an empty FontName or a size of 0 or less
        /// leaves that attribute unchanged, while bold and color are always written.
        /// </summary>
        public string SetRangeFont(int SheetId, object StartCell, object EndCell, string FontName, bool Bold, int FontSize, System.Drawing.Color FontColor)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);
                // A null FontName throws here and the message is returned without any of the
                // attributes being applied.
                if (FontName.Length > 0)
                {
                    aRange.Font.Name = FontName;
                }
                aRange.Font.Bold = Bold;
                if (FontSize > 0)
                {
                    aRange.Font.Size = FontSize;
                }
                // Uses the same red/blue swap as SetRangeFontColor so Excel shows the requested
                // color.
                System.Drawing.Color aColor = System.Drawing.Color.FromArgb(FontColor.B, FontColor.G, FontColor.R);
                aRange.Font.Color = aColor.ToArgb();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Colors part of the text in a single cell; Start is 1-based, so Start 3 with Length 2
        /// recolors the third and fourth characters and leaves the rest as they are.
        /// </summary>
        public string SetPartTextColor(int SheetId, object Cell,int Start,int Length, System.Drawing.Color FontColor)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Cell);
                System.Drawing.Color aColor = System.Drawing.Color.FromArgb(FontColor.B, FontColor.G, FontColor.R);
                // Character-level formatting only works on constant text; a formula cell makes
                // this call fail and its message is returned.
                aRange.Characters[Start, Length].Font.Color = aColor.ToArgb();

                return "";
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Maps the enum to Excel's horizontal alignment constants; the value 0 means left, and any
        /// value other than the listed ones falls back to General alignment.
        /// </summary>
        public string SetRangeHAlign(int SheetId, object StartCell, object EndCell, HAlignType alignType)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);
                if (alignType == 0)
                {
                    aRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                }
                else if (alignType == HAlignType.Middle)
                {
                    aRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                }
                else if (alignType == HAlignType.Right)
                {
                    aRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                }
                else if (alignType == HAlignType.Fill)
                {
                    aRange.HorizontalAlignment = XlHAlign.xlHAlignFill;
                }
                else
                {
                    aRange.HorizontalAlignment = XlHAlign.xlHAlignGeneral;
                }

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Maps the enum to Excel's vertical alignment; the value 0 means top, Middle and Bottom
        /// map to center and bottom, and anything else becomes General.
        /// </summary>
        public string SetRangeVAlign(int SheetId, object StartCell, object EndCell, VAlignType alignType)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);
                if (alignType == 0)
                {
                    aRange.VerticalAlignment = XlVAlign.xlVAlignTop;
                }
                else if (alignType == VAlignType.Middle)
                {
                    aRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                }
                else if (alignType == VAlignType.Bottom)
                {
                    aRange.VerticalAlignment = XlVAlign.xlVAlignBottom;
                }
                else
                {
                    aRange.VerticalAlignment = XlVAlign.xlVAlignGeneral;
                }

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Sets the weight of the four outer edges of the range only; lines between cells inside a
        /// multi-cell range are left as they were.
        /// </summary>
        public string SetRangeBorder(int SheetId, object StartCell, object EndCell, XlBorderWeight WeightType)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);

                aRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = WeightType;//左边框
                aRange.Borders[XlBordersIndex.xlEdgeTop].Weight = WeightType;//上边框
                aRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = WeightType;//下边框
                aRange.Borders[XlBordersIndex.xlEdgeRight].Weight = WeightType;//右边框

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Like the four-edge overload but lets each outer edge be chosen; edges whose flag is
        /// false keep their current weight.
        /// </summary>
        public string SetRangeBorder(int SheetId, object StartCell, object EndCell, bool LeftBorder,bool TopBorder, bool RightBorder, bool BottomBorder, XlBorderWeight WeightType)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);

                if (LeftBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = WeightType;//左边框
                }

                if (TopBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeTop].Weight = WeightType;//上边框
                }

                if (RightBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeRight].Weight = WeightType;//右边框
                }

                if (BottomBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = WeightType;//下边框
                }

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Sets the line style of the four outer edges of the range; inner grid lines are not
        /// touched.
        /// </summary>
        public string SetRangeBorderLineStyle(int SheetId, object StartCell, object EndCell, Microsoft.Office.Core.MsoLineStyle LineStyle)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);

                aRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = LineStyle;//左边框
                aRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = LineStyle;//上边框
                aRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = LineStyle;//下边框
                aRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = LineStyle;//右边框

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Applies the line style only to the outer edges whose flag is true.
        /// </summary>
        public string SetRangeBorderLineStyle(int SheetId, object StartCell, object EndCell, bool LeftBorder, bool TopBorder, bool RightBorder, bool BottomBorder,  Microsoft.Office.Core.MsoLineStyle LineStyle)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);

                if (LeftBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeLeft].LineStyle = LineStyle;//左边框
                }

                if (TopBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeTop].LineStyle = LineStyle;//上边框
                }

                if (RightBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeRight].LineStyle = LineStyle;//右边框
                }

                if (BottomBorder)
                {
                    aRange.Borders[XlBordersIndex.xlEdgeBottom].LineStyle = LineStyle;//下边框
                }

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Merges the range into one cell; Excel keeps only the upper-left value when several cells
        /// hold data.
        /// </summary>
        public string SetRangeMerge(int SheetId, object StartCell, object EndCell)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).MergeCells = true;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Unmerges every merged area within the range; the kept value stays in the upper-left
        /// cell.
        /// </summary>
        public string SetRangeUnMerge(int SheetId, object StartCell, object EndCell)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).MergeCells = false;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        
        /// <summary>
        /// Turns text wrapping on or off, so long text either breaks onto new lines within the cell
        /// or runs past its edge.
        /// </summary>
        public string SetRangeAutoLineFeed(int SheetId, object StartCell, object EndCell, bool bLineFeed)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).WrapText = bLineFeed;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Writes the string as the cell's value, and Excel may convert text that looks like a
        /// number or date, e.g. "007" is stored as the number 7.
        /// </summary>
        public string SetCell(int SheetId, object Cell, string Value)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing).Value2 = Value;

                return "";
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// When bText is true, the cell is given the text format "@" before the value is written,
        /// so "007" stays "007"; the format must be set first to take effect on the write.
        /// </summary>
        public string SetCell(int SheetId, object Cell, string Value,bool bText)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing);
                if (bText)
                {
                    aRange.Cells.NumberFormatLocal = "@";
                }
                aRange.Value2 = Value;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Applies the given number format before writing the value so Excel interprets the string
        /// under that format.
        /// </summary>
        public string SetCell(int SheetId, object Cell, string Value, string NumberFormat)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing);
                aRange.Cells.NumberFormat = NumberFormat;
                aRange.Value2 = Value;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Formats the cell as text and then writes the integer, so the number is shown as given
        /// with the cell's text format applied.
        /// </summary>
        public string SetCell(int SheetId, object Cell, int iValue)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing);
                aRange.Cells.NumberFormat ="@";
                aRange.Value2 = iValue;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        //设置单元格的背景色
        public string SetCellBackColor(int SheetId, object Cell, System.Drawing.Color color)
        {
            // Fills a single cell's background, using the same red/blue swap as the font color
            // methods because Excel reads red from the lowest byte.
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing).Interior.Color = System.Drawing.Color.FromArgb(color.B, color.G, color.R).ToArgb();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Autofits the height of every whole row the range touches, not only the cells in the
        /// range.
        /// </summary>
        public string SetRangeEntireRow(int SheetId, object StartCell, object EndCell)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).EntireRow.AutoFit();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Autofits the width of every whole column the range touches, based on the content of
        /// those columns.
        /// </summary>
        public string SetRangeEntireColumn(int SheetId, object StartCell, object EndCell)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell).EntireColumn.AutoFit();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Fills the whole range's background with the red/blue-swapped color.
        /// </summary>
        public string SetRangeBackColor(int SheetId, object StartCell, object EndCell, System.Drawing.Color color)
        {
            try
            {
                Range aRange = ((_Worksheet)excelSheets[SheetId]).get_Range(StartCell, EndCell);
                System.Drawing.Color aColor = System.Drawing.Color.FromArgb(color.B, color.G, color.R);
                aRange.Interior.Color = aColor.ToArgb();

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// ColumnWidth is measured in characters of the standard font, and setting it through one
        /// cell changes the width of that entire column.
        /// </summary>
        public string SetCellWidth(int SheetId,object Cell, object Width)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing).ColumnWidth = Width;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// RowHeight is in points and applies to the entire row containing the cell.
        /// </summary>
        public string SetCellHeight(int SheetId,object Cell, object Height)
        {
            try
            {
                ((_Worksheet)excelSheets[SheetId]).get_Range(Cell, Type.Missing).RowHeight = Height;

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Inserts the image file with its top-left corner at the cell's top-left corner and the
        /// given size in points; the picture is embedded, not linked to the file.
        /// </summary>
        public string AddPicture(int SheetId, object Cell, string ImageFile, int ImageWidth, int ImageHeight)
        {
            try
            {
                _Worksheet aSheet = (_Worksheet)excelSheets[SheetId];

                // Left and Top are read in points and rounded to whole points, so a cell at Left
                // 48.75 places the image at 49.
                int llx = Convert.ToInt32(aSheet.get_Range(Cell, Type.Missing).Left);
                int lly = Convert.ToInt32(aSheet.get_Range(Cell, Type.Missing).Top);

                // LinkToFile false and SaveWithDocument true store the image inside the workbook,
                // so the workbook does not depend on the file path afterwards.
                aSheet.Shapes.AddPicture(ImageFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue,
                                        llx, lly, ImageWidth, ImageHeight);

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Same as the cell-anchored overload but shifts the image by OffsetX and OffsetY points
        /// after the corner is rounded, e.g. Left 48.75 with OffsetX 5 gives 54.
        /// </summary>
        public string AddPicture(int SheetId, object Cell, string ImageFile, int ImageWidth, int ImageHeight,int OffsetX,int OffsetY)
        {
            try
            {
                _Worksheet aSheet = (_Worksheet)excelSheets[SheetId];

                int llx = Convert.ToInt32(aSheet.get_Range(Cell, Type.Missing).Left) + OffsetX;
                int lly = Convert.ToInt32(aSheet.get_Range(Cell, Type.Missing).Top) + OffsetY;

                aSheet.Shapes.AddPicture(ImageFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue,
                                        llx, lly, ImageWidth, ImageHeight);

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Float overload that keeps fractional points for position, size and offset, so Left 48.75
        /// with OffsetX 1.5 places the image at 50.25.
        /// </summary>
        public string AddPicture(int SheetId, object Cell, string ImageFile, float ImageWidth, float ImageHeight, float OffsetX, float OffsetY)
        {
            try
            {
                _Worksheet aSheet = (_Worksheet)excelSheets[SheetId];

                float llx = Convert.ToSingle(aSheet.get_Range(Cell, Type.Missing).Left) + OffsetX;
                float lly = Convert.ToSingle(aSheet.get_Range(Cell, Type.Missing).Top) + OffsetY;

                aSheet.Shapes.AddPicture(ImageFile, Microsoft.Office.Core.MsoTriState.msoFalse, Microsoft.Office.Core.MsoTriState.msoCTrue,
                                        llx, lly, ImageWidth, ImageHeight);

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Writes the workbook's current state to FileName without changing the open workbook's own
        /// path or saved state; this is the only save path here, since Dispose discards unsaved
        /// changes.
        /// </summary>
        public string SaveCopyAs(string FileName)
        {
            try
            {
                excelBook.SaveCopyAs(FileName);

                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
