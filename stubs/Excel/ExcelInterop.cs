// Stand-in for the Office/Excel interop that CommonLib.ExcelHandler drives (namespaces
// Microsoft.Office.Interop.Excel and Microsoft.Office.Core). Excel is a host program that does not
// run here, so this is a plain in-memory workbook with only the members ExcelHandler calls: sheets
// of cells (value and format per address), pictures added with AddPicture, and CopyPicture, which
// puts a picture on the clipboard as a bitmap. It cannot read the spreadsheet file format: Open
// checks that the file exists and gives a workbook with one empty sheet. SaveCopyAs writes the cell
// values as tab-separated text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoFalse = 0, msoTrue = -1, msoCTrue = 1 }
    public enum MsoScaleFrom { msoScaleFromTopLeft = 0 }
    public enum MsoLineStyle { }
}

namespace Microsoft.Office.Interop.Excel
{
    using Microsoft.Office.Core;

    /// <summary>
    /// Numbered from zero, unlike the interop, whose members carry Excel's own constant values.
    /// </summary>
    public enum XlBordersIndex { xlEdgeLeft, xlEdgeTop, xlEdgeBottom, xlEdgeRight }
    /// <summary>
    /// No named members, unlike the interop's weights such as xlThin.
    /// </summary>
    public enum XlBorderWeight { }
    public enum XlHAlign { xlHAlignGeneral, xlHAlignLeft, xlHAlignCenter, xlHAlignRight, xlHAlignFill }
    public enum XlVAlign { xlVAlignGeneral, xlVAlignTop, xlVAlignCenter, xlVAlignBottom }
    public enum XlPictureAppearance { xlScreen }
    public enum XlCopyPictureFormat { xlBitmap }

    public class Application
    {
        public Workbooks Workbooks;
        public object ActiveSheet { get; internal set; }

        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks : IEnumerable
    {
        private readonly Application _app;
        private readonly List<Workbook> _books = new List<Workbook>();

        internal Workbooks(Application app) { _app = app; }

        public Workbook Add(object Template)
        {
            Workbook book = new Workbook(_app, "");
            _books.Add(book);
            return book;
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            // A missing file throws FileNotFoundException here, where Excel raises a COMException.
            if (!File.Exists(Filename)) throw new FileNotFoundException("File not found.", Filename);
            Workbook book = new Workbook(_app, Filename);
            _books.Add(book);
            return book;
        }

        internal void Close() { _books.Clear(); }

        public IEnumerator GetEnumerator() { return _books.GetEnumerator(); }
    }

    public class _Workbook
    {
        public Sheets Sheets;
        public bool Saved = true;
        public List<Window> Windows = new List<Window> { null, new Window() }; // 1-based, as Windows[1]

        internal _Workbook(Application app, string path)
        {
            Sheets = new Sheets(app);
            Sheets.Add(null, null, null, null);
        }

        public Sheets Worksheets { get { return Sheets; } }

        public void SaveCopyAs(object Filename)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 1; i <= Sheets.Count; i++)
            {
                _Worksheet sheet = (_Worksheet)Sheets[i];
                sb.AppendLine(sheet.Name);
                foreach (KeyValuePair<string, object> cell in sheet.CellValues)
                    sb.AppendLine(cell.Key + "\t" + cell.Value);
            }
            File.WriteAllText(Filename.ToString(), sb.ToString());
        }
    }

    public class Workbook : _Workbook
    {
        internal Workbook(Application app, string path) : base(app, path) { }
    }

    public class Window
    {
        public object Zoom = 100;
    }

    public class Sheets
    {
        private readonly Application _app;
        private readonly List<_Worksheet> _sheets = new List<_Worksheet>();

        internal Sheets(Application app) { _app = app; }

        public int Count { get { return _sheets.Count; } }

        /// <summary>1-based, as in the interop.</summary>
        public object this[object Index] { get { return _sheets[Convert.ToInt32(Index) - 1]; } }

        /// <summary>
        /// Count and Type are ignored; with no Before or After the sheet goes last, where Excel
        /// puts it before the active sheet.
        /// </summary>
        public object Add(object Before, object After, object Count, object Type)
        {
            _Worksheet sheet = new _Worksheet(_app, "Sheet" + (_sheets.Count + 1));
            int idx = _sheets.Count;
            if (Before is _Worksheet) idx = _sheets.IndexOf((_Worksheet)Before);
            else if (After is _Worksheet) idx = _sheets.IndexOf((_Worksheet)After) + 1;
            _sheets.Insert(idx, sheet);
            if (_app.ActiveSheet == null) _app.ActiveSheet = sheet;
            return sheet;
        }
    }

    public class _Worksheet
    {
        internal const float ColumnPoints = 48f, RowPoints = 15f;
        private readonly Application _app;
        public string Name;
        public Shapes Shapes = new Shapes();
        internal SortedDictionary<string, object> CellValues = new SortedDictionary<string, object>();
        internal Dictionary<string, Range> Formats = new Dictionary<string, Range>();
        internal Dictionary<int, float> ColumnWidths = new Dictionary<int, float>();
        internal Dictionary<int, float> RowHeights = new Dictionary<int, float>();

        internal _Worksheet(Application app, string name) { _app = app; Name = name; }

        /// <summary>
        /// A "A1:B2" string in Cell1 is not split: ParseAddress joins its letters and digits,
        /// giving the single cell AB12, where Excel takes the block.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2)
        {
            string key = Cell1.ToString().ToUpper();
            if (Cell2 != null && Cell2 != Type.Missing) key += ":" + Cell2.ToString().ToUpper();
            Range range;
            if (!Formats.TryGetValue(key, out range))
            {
                range = new Range(this, Cell1.ToString(), (Cell2 == null || Cell2 == Type.Missing) ? Cell1.ToString() : Cell2.ToString());
                Formats[key] = range;
            }
            return range;
        }

        /// <summary>From A1 to the last cell holding a value (A1 alone on an empty sheet).</summary>
        public Range UsedRange
        {
            get
            {
                int maxRow = 1, maxCol = 1;
                foreach (string address in CellValues.Keys)
                {
                    int col, row;
                    Range.ParseAddress(address, out col, out row);
                    maxRow = Math.Max(maxRow, row);
                    maxCol = Math.Max(maxCol, col);
                }
                // Always starts at A1, where Excel's used range starts at the first used cell.
                return new Range(this, "A1", Range.MakeAddress(maxCol, maxRow));
            }
        }

        public void Activate() { _app.ActiveSheet = this; }
    }

    public class Range
    {
        private readonly _Worksheet _sheet;
        private readonly int _col1, _row1, _col2, _row2;
        public Font Font = new Font();
        public Interior Interior = new Interior();
        public Borders Borders = new Borders();
        public object HorizontalAlignment, VerticalAlignment, MergeCells = false, WrapText = false;
        public object NumberFormat = "General", NumberFormatLocal = "General";

        internal Range(_Worksheet sheet, string cell1, string cell2)
        {
            _sheet = sheet;
            ParseAddress(cell1, out _col1, out _row1);
            ParseAddress(cell2, out _col2, out _row2);
        }

        internal static void ParseAddress(string address, out int col, out int row)
        {
            col = 0; row = 0;
            foreach (char c in address.ToUpper())
            {
                if (c >= 'A' && c <= 'Z') col = col * 26 + (c - 'A' + 1);
                else if (c >= '0' && c <= '9') row = row * 10 + (c - '0');
            }
        }

        internal static string MakeAddress(int col, int row)
        {
            string letters = "";
            for (; col > 0; col = (col - 1) / 26) letters = (char)('A' + (col - 1) % 26) + letters;
            return letters + row;
        }

        private string FirstAddress { get { return MakeAddress(_col1, _row1); } }

        /// <summary>The value of the first cell of the range.</summary>
        public object Value2
        {
            // Only the first cell, where Excel gives a two-dimensional array for a multi-cell
            // range and sets every cell.
            get { object v; return _sheet.CellValues.TryGetValue(FirstAddress, out v) ? v : null; }
            set { if (value == null) _sheet.CellValues.Remove(FirstAddress); else _sheet.CellValues[FirstAddress] = value; }
        }

        /// <summary>
        /// These return this same range, where EntireRow and EntireColumn in Excel widen it.
        /// </summary>
        public Range Cells { get { return this; } }
        public Range Rows { get { return this; } }
        /// <summary>
        /// Counts rows, where Excel counts cells: A1:C2 gives 2 here, 6 in Excel.
        /// </summary>
        public int Count { get { return _row2 - _row1 + 1; } }
        public Range EntireRow { get { return this; } }
        public Range EntireColumn { get { return this; } }
        public CharactersIndexer Characters { get { return new CharactersIndexer(); } }

        public object AutoFit() { return true; }

        private float ColumnWidthOf(int col) { float w; return _sheet.ColumnWidths.TryGetValue(col, out w) ? w : _Worksheet.ColumnPoints; }
        private float RowHeightOf(int row) { float h; return _sheet.RowHeights.TryGetValue(row, out h) ? h : _Worksheet.RowPoints; }

        /// <summary>Width in points (each column 48 points unless set).</summary>
        public object Width
        {
            get { float w = 0; for (int c = _col1; c <= _col2; c++) w += ColumnWidthOf(c); return (double)w; }
        }

        public object Left
        {
            get { float x = 0; for (int c = 1; c < _col1; c++) x += ColumnWidthOf(c); return (double)x; }
        }

        public object Top
        {
            get { float y = 0; for (int r = 1; r < _row1; r++) y += RowHeightOf(r); return (double)y; }
        }

        public object ColumnWidth
        {
            get { return (double)ColumnWidthOf(_col1); }
            // Kept in the table that Width reads as points, whereas Excel's ColumnWidth is in
            // character widths.
            set { for (int c = _col1; c <= _col2; c++) _sheet.ColumnWidths[c] = Convert.ToSingle(value); }
        }

        public object RowHeight
        {
            get { return (double)RowHeightOf(_row1); }
            set { for (int r = _row1; r <= _row2; r++) _sheet.RowHeights[r] = Convert.ToSingle(value); }
        }
    }

    public class CharactersIndexer
    {
        /// <summary>
        /// A new Characters each time, so font changes to part of a cell's text are lost, unlike in
        /// Excel.
        /// </summary>
        public Characters this[object Start, object Length] { get { return new Characters(); } }
    }

    public class Characters
    {
        public Font Font = new Font();
    }

    public class Font
    {
        public object Name = "Calibri";
        public object Bold = false;
        public object Size = 11;
        public object Color = 0;
    }

    public class Interior
    {
        public object Color = 0xFFFFFF;
    }

    public class Borders
    {
        private readonly Dictionary<XlBordersIndex, Border> _borders = new Dictionary<XlBordersIndex, Border>();

        public Border this[XlBordersIndex Index]
        {
            get
            {
                Border b;
                if (!_borders.TryGetValue(Index, out b)) { b = new Border(); _borders[Index] = b; }
                return b;
            }
        }
    }

    public class Border
    {
        public object Weight;
        public object LineStyle;
    }

    public class Shapes
    {
        private readonly List<Shape> _shapes = new List<Shape>();

        public int Count { get { return _shapes.Count; } }

        /// <summary>1-based.</summary>
        public Shape Item(object Index) { return _shapes[Convert.ToInt32(Index) - 1]; }

        public Shape AddPicture(string Filename, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width, float Height)
        {
            Shape shape = new Shape();
            using (Image img = Image.FromFile(Filename)) shape.Picture = new Bitmap(img);
            shape.Name = "Picture " + (_shapes.Count + 1);
            shape.Left = Left; shape.Top = Top; shape.Width = Width; shape.Height = Height;
            _shapes.Add(shape);
            return shape;
        }
    }

    public class Shape
    {
        public string Name;
        public float Left, Top, Width, Height;
        internal Bitmap Picture;

        /// <summary>RelativeToOriginalSize msoTrue scales from the picture's own size.</summary>
        public void ScaleHeight(float Factor, MsoTriState RelativeToOriginalSize, object Scale)
        {
            float baseHeight = (RelativeToOriginalSize == MsoTriState.msoTrue && Picture != null) ? Picture.Height : Height;
            Height = baseHeight * Factor;
        }

        public void ScaleWidth(float Factor, MsoTriState RelativeToOriginalSize, object Scale)
        {
            float baseWidth = (RelativeToOriginalSize == MsoTriState.msoTrue && Picture != null) ? Picture.Width : Width;
            Width = baseWidth * Factor;
        }

        /// <summary>Puts the picture, at its current size, on the clipboard as a bitmap.</summary>
        public void CopyPicture(object Appearance, object Format)
        {
            if (Picture == null) return;
            // Width and Height, points in Excel, serve as pixel sizes here; Appearance and Format
            // are ignored.
            using (Bitmap bmp = new Bitmap(Picture, Math.Max(1, (int)Width), Math.Max(1, (int)Height)))
                Clipboard.SetImage(bmp);
        }
    }
}
