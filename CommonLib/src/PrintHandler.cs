/*
 * Carries layout state for drawing pages in a print-page handler. setParameter derives the start
 * point, the page size in pixels and the bottom limit from the Graphics DPI, and getIsChangePage
 * tests a y against that limit. NewPage and EndDoc set HasMorePages on the args passed in through
 * PrintPage, which must be assigned before either is called.
 */
using System.Drawing.Printing;
using System.Drawing;

namespace CommonLib
{
    public class PrintHandler
    {
        private Font _font = new Font("Times New Roman", (float)12.0, FontStyle.Regular);
        private Color _fontColor = Color.Black;
        private PrintPageEventArgs _printPage;
        private int _pageNo = 1;

        public Font PrinterFont
        {
            set { _font = value; }
            get { return _font; }
        }

        public Color FontColor
        {
            set { _fontColor = value; }
            get { return _fontColor; }
        }

        public System.Drawing.Printing.PrintPageEventArgs PrintPage
        {
            set { _printPage = value; }
        }

        public bool Landscape;

        public int PageNo
        {
            get { return _pageNo; }
        }

        public int FromPage = 1;
        public int ToPage = 2;

        public Point ptCurrentPosition;
        public Point ptStartPosition;
        public Font font = new Font("Arial", (float)12.0, FontStyle.Regular);
        public Font font_ = new Font("Arial", (float)12.0, FontStyle.Underline);
        public Brush brush = new SolidBrush(Color.Black);
        public int pageWidth;
        public int pageHeight;
        public int FontHeight;
        public string sGroupName = "";

        public int PrintOrderIdx;
        public bool bHasTruncatedData = false;
        public float Bottom;
        // 线进行打印动作前进行必要的设置.

        public void setParameter(Graphics g,PrintPageEventArgs e)
        {
            // Converts margins in centimetres to device units: 2.5 cm left and 1.0 cm top. At 600
            // dpi the left margin is (int)(2.5*600/2.54) = 590. Both margins use DpiY.
            ptStartPosition = new Point((int)(2.5 * g.DpiY / 2.54),(int)(1.0 * g.DpiY / 2.54));
            ptCurrentPosition = ptStartPosition;
            // PageBounds is in hundredths of an inch, so 850 at 600 dpi gives 5100 pixels.
            pageWidth = (int)(e.PageBounds.Width * g.DpiX / 100);
            pageHeight = (int)(e.PageBounds.Height * g.DpiY / 100);
            font = new Font("Arial", (float)12.0, FontStyle.Regular);
            font_ = new Font("Arial", (float)12.0, FontStyle.Underline);
            brush = new SolidBrush(Color.Black);
            FontHeight = (int)font.GetHeight(g.DpiY);
            Bottom = pageHeight - (float)(1.5 * g.DpiY / 2.54);
        }

        public bool getIsChangePage(int y)
        {
            // Past the bottom limit, the position returns to the top start and bHasTruncatedData
            // is set. Nothing in this class clears the flag again.
            if (y > Bottom) { ptCurrentPosition = ptStartPosition; bHasTruncatedData = true; return true; }
            return false;
        }

        public void NewPage()
        {
            _printPage.HasMorePages = true;
            _pageNo++;
        }

        // 文档结束时进行必要的设置

        public void EndDoc()
        {
            _printPage.HasMorePages = false;
            _pageNo = 1;
        }
    }
}
