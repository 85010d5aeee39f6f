/*
 * Renders a tiled preview of a mark: closed outlines are filled as regions with holes, polylines
 * are drawn over them, and the whole tile is repeated in a 7 by 7 grid into one bitmap. That
 * bitmap becomes the background of a picture box inside the scrolling panel. Load draws from
 * whatever the public lists, sizeRect and colours hold at that moment, so they need to be set
 * before the form is shown. The zoom buttons, the zoom combo box and the spacing control each
 * change _zoomScale or _space, then call DrawMark(false) to rebuild the bitmap, which replaces and
 * disposes the previous one.
 */
#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace WorkSystem
{
    public partial class frmMarkPreview : Form
    {
        /// <summary>
        /// Each inner list is one polyline whose consecutive points are joined by lines;
        /// coordinates share sizeRect's units and are shifted by its X and Y.
        /// </summary>
        public List<List<PointF>> AllPointList = new List<List<PointF>>();
        /// <summary>
        /// Each entry is one filled region made of closed outlines: the first outline is the filled
        /// area and every later outline is cut out of it as a hole.
        /// </summary>
        public List<List<List<PointF>>> AllRegionList = new List<List<List<PointF>>>();
        /// <summary>
        /// Fill colour per region, matched by index into AllRegionList; a region with no matching
        /// colour is filled white.
        /// </summary>
        public List<Color> RegionColorList = new List<Color>();
        /// <summary>
        /// Bounding box of the mark. X and Y are subtracted so the mark starts at its tile's
        /// corner, and Width and Height set the step between tiles, scaled only by _zoomScale.
        /// </summary>
        public RectangleF sizeRect;
        /// <summary>
        /// Both sizes are captured in the constructor from the designer layout: minSize becomes
        /// MinimumSize at Load, and minClientSize is the lower bound for the client size chosen on
        /// the first draw.
        /// </summary>
        private Size minSize;
        private Size minClientSize;
        public Color PenColor = Color.Blue;
        public Color FabricColor = Color.White;
        /// <summary>
        /// Screen pixels per millimetre, from DPI divided by 25.4; at 96 dpi that is about 3.78.
        /// The X value converts the spacing in millimetres to pixels.
        /// </summary>
        private float _realScaleX;
        private float _realScaleY;
        /// <summary>
        /// 1.0 means 100%; delta zooming keeps it between 0.5 and 5.
        /// </summary>
        private float _zoomScale = 1.0f;
        /// <summary>
        /// Rows and columns of tiles, so 7 gives 49 copies of the mark.
        /// </summary>
        private int _drawTimes = 7;
        private int _space; //横向 间距，单位：mm

        public frmMarkPreview()
        {
            InitializeComponent();

            // A temporary Graphics is created only to read the screen DPI and is released at once.
            Graphics g = CreateGraphics();
            _realScaleX = g.DpiX / 25.4f;
            _realScaleY = g.DpiY / 25.4f;
            g.Dispose();

            // The panel sits under the tool strip and fills the rest of the client area, and the
            // picture box starts at the panel's size.
            panel1.Top = ClientRectangle.Top + toolStrip1.Height;
            panel1.Height = ClientRectangle.Height - toolStrip1.Height;
            panel1.Width = ClientRectangle.Width;
            picPath.Size = panel1.Size;
            minSize = new Size(Size.Width, Size.Height);
            minClientSize = new Size(ClientSize.Width, ClientSize.Height);

            // "P0" shows the scale as a whole percentage, so 1.0 appears as 100%.
            toolCbo_Zoom.Text = _zoomScale.ToString("P0");
        }

        private void frmMarkPreview_Load(object sender, EventArgs e)
        {
            MinimumSize = minSize;
            // Passing true lets the first draw also resize the client area to fit the bitmap.
            DrawMark(true);
        }

        private void frmMarkPreview_Resize(object sender, EventArgs e)
        {
            // Only the panel follows the window; the picture box keeps the bitmap's size, and the
            // panel scrolls over it.
            panel1.Top = ClientRectangle.Top + toolStrip1.Height;
            panel1.Height = ClientRectangle.Height - toolStrip1.Height;
            panel1.Width = ClientRectangle.Width;
        }

        private void toolBtn_ZoomOriginal_Click(object sender, EventArgs e)
        {
            Zoom(1.0f, false);
        }

        private void toolBtn_ZoomIn_Click(object sender, EventArgs e)
        {
            // Steps of 0.25 are added to the current scale and clamped in Zoom.
            Zoom(0.25f, true);
        }

        private void toolBtn_ZoomOut_Click(object sender, EventArgs e)
        {
            Zoom(-0.25f, true);
        }

        private void toolCbo_Zoom_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter applies typed text. A trailing percent sign is optional, and the
                // number must be a whole value from 50 to 500; for example "150%" becomes 150 and
                // a scale of 1.5. Bad input restores the current scale's text, and any exception,
                // including one from indexing empty text, is reported by the catch.
                if (e.KeyCode == Keys.Enter)
                {
                    string value = toolCbo_Zoom.Text;
                    if (value[value.Length - 1] == '%')
                        value = value.Substring(0, value.Length - 1).Trim();
                    int n;
                    if (!int.TryParse(value, out n))
                    {
                        MessageBox.Show("This is not a integer !!", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        toolCbo_Zoom.Text = _zoomScale.ToString("P0");
                        return;
                    }
                    if (n < 50 || n > 500)
                    {
                        MessageBox.Show("ZoomScale must between 50 and 500 !!", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        toolCbo_Zoom.Text = _zoomScale.ToString("P0");
                        return;
                    }
                    toolCbo_Zoom.Text = value + "%";
                    Zoom(n * 0.01f, false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolCbo_Zoom_Leave(object sender, EventArgs e)
        {
            // Leaving the box throws away unconfirmed typing by showing the scale that is actually
            // in effect.
            toolCbo_Zoom.Text = _zoomScale.ToString("P0");
        }

        private void toolCbo_Zoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The index is -1 while text is being typed, so only picking a list item zooms. Every
            // list item ends in a percent sign, which is cut off before parsing; "75%" gives 0.75.
            if (toolCbo_Zoom.SelectedIndex >= 0)
            {
                float zoomValue = float.Parse(toolCbo_Zoom.Text.Substring(0, toolCbo_Zoom.Text.Length - 1)) * 0.01f;
                Zoom(zoomValue, false);
            }
        }

        private void numSpace_ValueChanged(object sender, EventArgs e)
        {
            // ReadOnly only blocks typing, so the arrows still change the value, which is limited
            // to the designer's Maximum of 10.
            this._space = (int)numSpace.Value;
            DrawMark(false);
        }

        internal void DrawMark(bool bLoad)
        {
            try
            {
                // With no polylines the preview is cleared and the picture box is fitted to the
                // panel, even when regions exist.
                if (AllPointList.Count == 0)
                {
                    picPath.BackgroundImage = null;
                    picPath.Width = panel1.Width;
                    picPath.Height = panel1.Height;
                    return;
                }

                //横向间隔距离，单位：PIXEL
                float space = _space * _realScaleX;

                // The bitmap holds seven tiles each way plus a 10 pixel margin on every side. For
                // example, a width of 100, _space 2 at 96 dpi (about 7.56 pixels) and zoom 1 give
                // (107.56 × 7) = 752, plus 20, so 772 pixels.
                int imagewidth = (int)((sizeRect.Width + space) * _zoomScale * _drawTimes) + 20;
                int imageheight = (int)(sizeRect.Height * _zoomScale * _drawTimes) + 20;

                float startLeft = 10;
                float startTop = 10;

                panel1.BackColor = FabricColor;

                Bitmap newbitmap = new Bitmap(imagewidth, imageheight);
                using (Graphics newgr = Graphics.FromImage(newbitmap))
                {
                    newgr.Clear(FabricColor);
                    newgr.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    using (var pen = new Pen(PenColor))
                    {
                        pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;

                        PointF sp = new PointF(0, 0);
                        PointF ep = new PointF(0, 0);
                        PointF drawPoint1 = new PointF(0, 0);
                        for (int i = 0; i < _drawTimes; i++)//多行
                        {
                            startLeft = 10;
                            // Rows are stacked with no vertical gap; only columns get the extra
                            // space.
                            startTop = 10 + (i * sizeRect.Height * _zoomScale);

                            for (int m = 0; m < _drawTimes; m++)//多列
                            {
                                //Fill Region
                                for (int i1 = 0; i1 < AllRegionList.Count; i1++)
                                {
                                    List<List<PointF>> regionPointList = AllRegionList[i1];

                                    // One path is reused for each outline of the region. The first
                                    // outline creates the region, and each later outline is
                                    // excluded from it.
                                    GraphicsPath regionPath = new System.Drawing.Drawing2D.GraphicsPath();
                                    Region mergeRegion = new Region();

                                    for (int j = 0; j < regionPointList.Count; j++)
                                    {
                                        regionPath.Reset();
                                        List<PointF> linePointList = regionPointList[j];
                                        for (int i2 = 0; i2 < linePointList.Count; i2++)
                                        {
                                            // Mark coordinates move to the tile origin by
                                            // subtracting sizeRect's corner, are scaled, and are
                                            // then offset to this tile's start.
                                            drawPoint1.X = startLeft + (linePointList[i2].X - sizeRect.X) * _zoomScale;
                                            drawPoint1.Y = startTop + (linePointList[i2].Y - sizeRect.Y) * _zoomScale;

                                            if (i2 == 0)
                                            {
                                                sp = drawPoint1;
                                            }
                                            else
                                            {
                                                ep = drawPoint1;
                                                regionPath.AddLine(sp, ep);
                                                sp = ep;
                                            }
                                        }

                                        regionPath.CloseFigure();

                                        //Merge Region
                                        if (j == 0)
                                        {
                                            mergeRegion = new Region(regionPath);
                                        }
                                        else
                                        {
                                            Region curRegion = new Region(regionPath);
                                            mergeRegion.Exclude(curRegion);
                                        }
                                    }

                                    // The colour is chosen by the region's index.
                                    Brush brush = new SolidBrush(Color.White);
                                    if (i1 < RegionColorList.Count)
                                        brush = new SolidBrush(RegionColorList[i1]);

                                    newgr.FillRegion(brush, mergeRegion);

                                    mergeRegion.Dispose();
                                    regionPath.Dispose();
                                }

                                //Draw Marker Point
                                for (int i1 = 0; i1 < AllPointList.Count; i1++)
                                {
                                    List<PointF> pt = AllPointList[i1];

                                    for (int j = 0; j < pt.Count; j++)
                                    {
                                        drawPoint1.X = startLeft + (pt[j].X - sizeRect.X) * _zoomScale;
                                        drawPoint1.Y = startTop + (pt[j].Y - sizeRect.Y) * _zoomScale;

                                        if (j == 0)
                                        {
                                            sp = drawPoint1;
                                        }
                                        else
                                        {
                                            ep = drawPoint1;

                                            //draw line
                                            newgr.DrawLine(pen, sp, ep);

                                            sp = ep;
                                        }
                                    }
                                }

                                //横向移动空间间隔
                                startLeft = startLeft + (sizeRect.Width + space) * _zoomScale;
                            }
                        }
                    }
                }

                // The new bitmap is attached before the old one is disposed, so the picture box
                // never shows a disposed image.
                Image oldImage = picPath.BackgroundImage;
                picPath.BackgroundImage = newbitmap;
                if (oldImage != null)
                    oldImage.Dispose();
                // Giving the picture box the bitmap's size lets the panel's AutoScroll supply
                // scrollbars.
                picPath.Width = imagewidth;
                picPath.Height = imageheight;

                int iWidth = imagewidth;
                if (iWidth < minClientSize.Width)
                    iWidth = minClientSize.Width;
                int iHeight = imageheight;
                if (iHeight < minClientSize.Height)
                    iHeight = minClientSize.Height;

                // The client size is only changed on the first draw, never below the designer's
                // client size, so later zooms never resize the window.
                if (bLoad)
                    ClientSize = new Size(iWidth, iHeight);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// With byDelta the value is added and the result clamped to 0.5 through 5; otherwise it
        /// replaces the scale directly, relying on callers to have checked its range. Either way
        /// the buttons are enabled to match the limits, the combo text is refreshed, and the
        /// preview is redrawn.
        /// </summary>
        private void Zoom(float zoomValue, bool byDelta)
        {
            if (byDelta)
            {
                _zoomScale = _zoomScale + zoomValue;
                if (_zoomScale < 0.5)
                    _zoomScale = 0.5f;
                if (_zoomScale > 5)
                    _zoomScale = 5;
            }
            else
            {
                this._zoomScale = zoomValue;
            }
            this.toolBtn_ZoomIn.Enabled = !(this._zoomScale >= 5);
            this.toolBtn_ZoomOut.Enabled = !(this._zoomScale <= 0.5);
            toolCbo_Zoom.Text = _zoomScale.ToString("P0");

            DrawMark(false);
        }
    }
}
