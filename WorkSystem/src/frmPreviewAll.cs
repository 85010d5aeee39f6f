/*
 * Shows a scaled preview of the owning work area's board, hoop and shapes, with a red rectangle
 * marking a region of it. InitShapeList copies the shapes from WA and computes the fit scale and
 * pan that paint and every coordinate mapping share; after it, a preview point equals data *
 * ZoomScale + _pan. Dragging on the picture draws or moves the rectangle, clamped to the board,
 * and on release it is mapped back and sent to WA.ZoomRect. SynRect works the other way: it maps
 * WA's screen rectangle into the preview, but only rebuilds when the shapes, data or zoom changed
 * or a sync is forced. Closing hides the window unless DisposeForm was called.
 */
#region 命名空間
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CommonLib;
#endregion

namespace WorkSystem
{
    public partial class frmPreviewAll : Form
    {
        #region Fields

        /// <summary>
        /// Design objects in reverse layer order followed by stitch objects, rebuilt by
        /// InitShapeList; shapes are painted in this order, and SynRect compares its count and
        /// contents with WA to detect changes.
        /// </summary>
        List<GraphicShape> _tempShapeList = new List<GraphicShape>();
        /// <summary>
        /// Preview pixels per data unit, the smaller of the horizontal and vertical fit factors.
        /// </summary>
        float ZoomScale;
        /// <summary>
        /// Data bounds filled by WA.GetDrawRange.
        /// </summary>
        float _minX, _maxX, _minY, _maxY;
        /// <summary>
        /// BoardRect is the data bounds padded by the margin, in data units; RealBoardRect is the
        /// same box in preview pixels and bounds every rectangle clamp. SelectedRect is the red
        /// rectangle in preview pixels; tmpSelectedRect is its snapshot from ResizeBegin.
        /// </summary>
        RectangleF BoardRect, RealBoardRect, SelectedRect, tmpSelectedRect;
        /// <summary>
        /// Top-left of the rectangle when a move starts; a move adds the mouse delta to it, so it
        /// is refreshed after every change to SelectedRect.
        /// </summary>
        PointF RectLeftTop;
        Point MouseDownPt;
        /// <summary>
        /// bDrawRect decides whether the red rectangle is painted; bMoveRect is set while an
        /// existing rectangle is dragged.
        /// </summary>
        bool bDrawRect, bMoveRect;
        /// <summary>
        /// When true, SynRect skips its change checks and always resyncs; it is cleared after a
        /// sync and on mouse release.
        /// </summary>
        public bool bForceSynRect = false;
        /// <summary>
        /// Pan and zoom at ResizeBegin, used to remap SelectedRect after the fit is recomputed.
        /// </summary>
        PointF _pan, tmpPan; float tmpZoomScale;
        /// <summary>
        /// WA.ZoomScale recorded at the last sync; a drift above 0.1 makes SynRect resync.
        /// </summary>
        float WAZoomScale;
        WorkArea WA = null;
        /// <summary>
        /// While false, FormClosing cancels the close and only hides the window.
        /// </summary>
        bool AllowClose = false;
        /// <summary>
        /// WA's screen rectangle at the last sync; emptied when the user picks a region with the
        /// mouse.
        /// </summary>
        public RectangleF WA_ScreenRect;

        #endregion

        #region Constructors
        public frmPreviewAll(WorkArea tWA)
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the controls to translate already exist.
            if (CommonLib.Settings.curLanguage != null)
            {
                CommonLib.Settings.curLanguage.ApplyControls(this);
            }
            // WA must be set before Load, since InitShapeList returns without doing anything while
            // it is null.
            this.WA = tWA;
        }
        #endregion

        //-----------------------------------------------------------------------------------------

        #region Events

        private void frmSetThread_Load(object sender, EventArgs e)
        {
            try
            {
                InitShapeList();
                // Places the window near the bottom-right of the work area, converting its corner
                // to screen coordinates first.
                Point pt = new Point(WA.Right, WA.Bottom);
                Point scPt = WA.PointToScreen(pt);
                Location = new Point(scPt.X - Size.Width - WA.Left - 20, scPt.Y - Size.Height - 20);
                // Matches the track bar's initial value of 95.
                this.Opacity = 0.95;

                // Size limits are half and one sixth of the primary screen.
                MaximumSize = new Size(Screen.PrimaryScreen.Bounds.Width / 2, Screen.PrimaryScreen.Bounds.Height / 2);
                MinimumSize = new Size(Screen.PrimaryScreen.Bounds.Width / 6, Screen.PrimaryScreen.Bounds.Height / 6);
                // Run again because setting the size limits can resize the form, and the fit
                // depends on the final picture box size.
                InitShapeList();
            }
            catch (Exception eX)
            {
                MessageBox.Show("Exception:" + eX.Message, "frmSetThread_Load Error");
            }
        }

        private void frmPreviewAll_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set on the form, so these keys reach it even while a child control has
            // focus.
            if (e.Control && e.KeyCode == Keys.A)
            {
                SelectAll();
            }
            else if (e.KeyCode == Keys.F5)
            {
                // F5 forces a rebuild and resync, like the refresh button.
                SynRect(true);
            }
        }

        private void frmPreviewAll_ResizeBegin(object sender, EventArgs e)
        {
            // Snapshot taken so Resize and ResizeEnd can map the rectangle from the old fit to the
            // new one.
            tmpPan = _pan;
            tmpZoomScale = ZoomScale;
            tmpSelectedRect = SelectedRect;
        }

        private void frmPreviewAll_Resize(object sender, EventArgs e)
        {
            InitShapeList();
            // Old preview to data and back to new preview: with tmpPan.X 10, tmpZoomScale 2 and X
            // 50 the data X is 20; with a new zoom of 3 and pan of 5 it becomes 65.
            SelectedRect.Location = new PointF((tmpSelectedRect.X - tmpPan.X) / tmpZoomScale * ZoomScale + _pan.X, (tmpSelectedRect.Y - tmpPan.Y) / tmpZoomScale * ZoomScale + _pan.Y);
            SelectedRect.Width = tmpSelectedRect.Width / tmpZoomScale * ZoomScale;
            SelectedRect.Height = tmpSelectedRect.Height / tmpZoomScale * ZoomScale;
            RectLeftTop = SelectedRect.Location;
            Refresh();
        }

        private void frmPreviewAll_ResizeEnd(object sender, EventArgs e)
        {
            // Same remap as in Resize, applied once more with the final size.
            InitShapeList();
            SelectedRect.Location = new PointF((tmpSelectedRect.X - tmpPan.X) / tmpZoomScale * ZoomScale + _pan.X, (tmpSelectedRect.Y - tmpPan.Y) / tmpZoomScale * ZoomScale + _pan.Y);
            SelectedRect.Width = tmpSelectedRect.Width / tmpZoomScale * ZoomScale;
            SelectedRect.Height = tmpSelectedRect.Height / tmpZoomScale * ZoomScale;
            RectLeftTop = SelectedRect.Location;
            Refresh();
            // Returns keyboard focus to the owning window, as most handlers here do after acting.
            this.Owner.Focus();
        }

        private void frmPreviewAll_FormClosing(object sender, FormClosingEventArgs e)
        {

            // Hidden first so the window disappears whether or not the close is cancelled.
            this.Visible = false;
            if (!AllowClose)
            {
                //不關閉，只隱藏
                e.Cancel = true;
            }
        }

        public void DisposeForm()
        {
            // Lets the next FormClosing go through instead of just hiding.
            AllowClose = true;
            this.Close();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
            this.Owner.Focus();
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            SynRect(true);
            this.Owner.Focus();
        }

        private void trackBar_Transparent_ValueChanged(object sender, EventArgs e)
        {
            // The bar runs from 55 to 95, giving an opacity from 0.55 to 0.95.
            float v = (float)(trackBar_Transparent.Value) / (float)(100);
            this.Opacity = v;
            // The tooltip shows the raw bar value.
            toolTip.SetToolTip(trackBar_Transparent, trackBar_Transparent.Value.ToString());
            this.Owner.Focus();
        }

        public void picBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                MouseDownPt = e.Location;
                // A press inside the rectangle starts a move; anywhere else starts a new
                // rectangle.
                if (SelectedRect.Contains(MouseDownPt))
                {
                    Cursor.Current = Cursors.NoMove2D;
                    bMoveRect = true;
                }
                else
                {
                    // The new rectangle starts at zero size and stays hidden until the mouse moves
                    // with the button held.
                    bDrawRect = false;
                    bMoveRect = false;
                    Cursor.Current = Cursors.Cross;
                    SelectedRect.Location = e.Location;
                    SelectedRect.Width = SelectedRect.Height = 0;
                }
            }
        }

        public void picBox_MouseMove(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                // Any drag with the left button makes the rectangle visible.
                bDrawRect = true;
                if (bMoveRect)
                {
                    // The position is the start corner plus the mouse offset since the press, then
                    // pushed back inside the board one edge at a time.
                    SelectedRect.Location = new PointF(RectLeftTop.X + e.Location.X - MouseDownPt.X,
                                                      RectLeftTop.Y + e.Location.Y - MouseDownPt.Y);
                    if (SelectedRect.X < RealBoardRect.Left)
                    {
                        SelectedRect.X = RealBoardRect.Left;
                    }

                    if (SelectedRect.Right > RealBoardRect.Right)
                    {
                        SelectedRect.X = RealBoardRect.Right - SelectedRect.Width;
                    }

                    if (SelectedRect.Y < RealBoardRect.Top)
                    {
                        SelectedRect.Y = RealBoardRect.Top;
                    }

                    if (SelectedRect.Bottom > RealBoardRect.Bottom)
                    {
                        SelectedRect.Y = RealBoardRect.Bottom - SelectedRect.Height;
                    }
                }
                else
                {
                    // The top-left corner is the smaller of the press and current coordinates, so
                    // dragging up or left works: press (100,80) and current (60,90) give a corner
                    // of (60,80) and a size of 40 by 10.
                    RectLeftTop = e.Location;
                    if (RectLeftTop.X > MouseDownPt.X)
                    {
                        RectLeftTop.X = MouseDownPt.X;
                    }

                    if (RectLeftTop.Y > MouseDownPt.Y)
                    {
                        RectLeftTop.Y = MouseDownPt.Y;
                    }

                    SelectedRect.Location = RectLeftTop;
                    SelectedRect.Size = new Size(Math.Abs(MouseDownPt.X - e.X), Math.Abs(MouseDownPt.Y - e.Y));
                    if (SelectedRect.Location.X < RealBoardRect.Left)
                    {
                        // Clipping on the left or top keeps the opposite edge in place by
                        // shrinking the size before moving the corner.
                        SelectedRect.Width = SelectedRect.Right - RealBoardRect.Left;
                        SelectedRect.X = RealBoardRect.Left;
                    }

                    if (SelectedRect.Right > RealBoardRect.Right)
                    {
                        SelectedRect.Width = RealBoardRect.Right - SelectedRect.X;
                    }

                    if (SelectedRect.Location.Y < RealBoardRect.Top)
                    {
                        SelectedRect.Height = SelectedRect.Bottom - RealBoardRect.Top;
                        SelectedRect.Y = RealBoardRect.Top;
                    }
                    if (SelectedRect.Bottom > RealBoardRect.Bottom)
                    {
                        SelectedRect.Height = RealBoardRect.Bottom - SelectedRect.Y;
                    }
                }
                Refresh();
            }
            else
            {
                // With no left button held, only the cursor changes to show whether a move would
                // start.
                if (SelectedRect.Contains(e.Location))
                {
                    Cursor.Current = Cursors.NoMove2D;
                }
                else if (e.Button == MouseButtons.None)
                {
                    Cursor.Current = Cursors.Default;
                }
            }
        }

        public void picBox_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Cursor.Current = Cursors.Default;
                if (bMoveRect)
                {
                    // A click inside the rectangle without moving it ends here, so the work area
                    // is not zoomed.
                    if (MouseDownPt == e.Location)
                    {
                        return;
                    }
                    else
                    {
                        // Commits the moved position as the start corner for the next move.
                        RectLeftTop = SelectedRect.Location;
                        bMoveRect = false;
                    }
                }
                // A region chosen by mouse replaces the synced one, so the stored screen rectangle
                // and the force flag are cleared before WA is zoomed.
                WA_ScreenRect = new RectangleF();
                bForceSynRect = false;
                ZoomSelectedRect();
                Refresh();
            }
            this.Owner.Focus();
        }

        private void picBox_Paint(object sender, PaintEventArgs e)
        {
            // Drawn in layers: board, then hoop outline, then shapes, then the red rectangle on
            // top.
            DrawBoard(e.Graphics, ZoomScale, _pan);
            DrawHoop(e.Graphics, ZoomScale, _pan);
            Draw(e.Graphics);
            if (bDrawRect)
                e.Graphics.DrawRectangle(new Pen(new SolidBrush(Color.Red), 3), SelectedRect.X, SelectedRect.Y, SelectedRect.Width, SelectedRect.Height);
            this.Owner.Focus();
        }

        #endregion

        //-----------------------------------------------------------------------------------------

        #region Methods

        /// <summary>
        /// 設定語系
        /// </summary>
        public void SetControlsLang()
        {
            if (CommonLib.Settings.curLanguage != null)
            {
                CommonLib.Settings.curLanguage.ApplyControls(this);
                // Tooltips come from message keys and replace the English texts set in the
                // designer.
                string tip = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnSelectAll");
                toolTip.SetToolTip(btnSelectAll, tip);
                tip = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_btnRefresh");
                toolTip.SetToolTip(btnRefresh, tip);
                tip = CommonLib.Settings.curLanguage.ApplyMessage("Tooltip_panel_Transparent");
                toolTip.SetToolTip(panel_Transparent, tip);
            }
        }

        /// <summary>
        /// 初始化'圖框'的所有'本質物件'
        /// </summary>
        public void InitShapeList()
        {
            try
            {
                if (WA == null)
                {
                    return;
                }
                // The margin is 30 preview pixels in the fit, and the same 30 is added in data
                // units to pad BoardRect.
                float margin = 30;
                _tempShapeList.Clear();

                WA.GetDrawRange(out _minX, out _minY, out _maxX, out _maxY);
                for (int i = WA.GraphicsData.DesignLayerCount - 1; i >= 0; i--)
                {
                    GraphicShape shape = WA.GraphicsData.GetDesignObject(i);
                    _tempShapeList.Add(shape);
                }

                for (int i = 0; i < WA.GraphicsData.StitchLayerCount; i++)
                {
                    GraphicShape shape = WA.GraphicsData.GetStitchObject(i);
                    _tempShapeList.Add(shape);
                }
                // Fit factor per axis: with a 310 by 235 picture box and data 560 wide and 200
                // high, X gives (310-30)/560 = 0.5 and Y gives 205/200 = 1.025, so 0.5 is kept.
                ZoomScale = ((float)picBox.Width - margin) / (_maxX - _minX);
                float yZoom = ((float)picBox.Height - margin) / (_maxY - _minY);
                if (yZoom < ZoomScale)
                {
                    ZoomScale = yZoom; //對齊短邊
                }
                // Centers the data: with X bounds 0 to 560 and scale 0.5, pan.X is (310 - 280) / 2
                // = 15, so the data spans 15 to 295.
                _pan = new PointF(((float)picBox.Width - (_minX + _maxX) * ZoomScale) * 0.5f,
                                 ((float)picBox.Height - (_minY + _maxY) * ZoomScale) * 0.5f); //設定偏移值
                BoardRect = new RectangleF(_minX - margin * 0.5f, //依據比例初始化Board
                                           _minY - margin * 0.5f,
                                           _maxX - _minX + margin,
                                           _maxY - _minY + margin);
                // The padded board passed through the same data-to-preview mapping.
                RealBoardRect = new RectangleF(BoardRect.X * ZoomScale + _pan.X,
                                               BoardRect.Y * ZoomScale + _pan.Y,
                                               BoardRect.Size.Width * ZoomScale,
                                               BoardRect.Size.Height * ZoomScale);
            }
            catch (Exception eX)
            {
                MessageBox.Show("Exception:" + eX.Message, "InitShapeList Error");
            }
        }

        private void DrawBoard(Graphics g, float ZoomFactor, PointF Pan)
        {
            Pen pen = new Pen(Color.LightBlue);
            Brush brush = new SolidBrush(Color.White);
            GraphicsPath boardPath = new GraphicsPath();

            boardPath.AddRectangle(BoardRect);
            // Scale then translate, both appended, gives data * zoom + pan, the mapping used
            // everywhere else.
            Matrix drawMatrix = new Matrix();
            drawMatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
            drawMatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
            boardPath.Transform(drawMatrix);
            g.FillPath(brush, boardPath);
            g.DrawPath(pen, boardPath);
            boardPath.Dispose(); pen.Dispose();

        }

        private void DrawHoop(Graphics g, float ZoomFactor, PointF Pan)
        {
            if (WA.HoopVisible)
            {
                RectangleF hoopRect = WA.HoopRectangle;
                Pen pen = new Pen(Color.Black);
                // The Digitizer application draws the hoop dashed in light blue instead of solid
                // black.
                if (WA.AppName == AppType.Digitizer)
                {
                    pen.Color = Color.LightBlue;
                    pen.DashStyle = DashStyle.Dash;
                }
                GraphicsPath hoopPath = new GraphicsPath();

                if (WA.bRotateHoop)
                {
                    // A rotated hoop swaps width and height and is centered on the data origin; an
                    // unrotated hoop uses HoopRectangle as given.
                    RectangleF tmpRect = new RectangleF(-hoopRect.Height / 2, -hoopRect.Width / 2, hoopRect.Height, hoopRect.Width);
                    hoopPath.AddRectangle(tmpRect);
                }
                else
                {
                    hoopPath.AddRectangle(hoopRect);
                }
                Matrix drawMatrix = new Matrix();
                drawMatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                drawMatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                hoopPath.Transform(drawMatrix);
                g.DrawPath(pen, hoopPath); 
                hoopPath.Dispose(); pen.Dispose();
            }
        }

        private void Draw(Graphics g)
        {
            for (int i = 0; i < _tempShapeList.Count; i++)
            {
                // Each shape draws itself with the preview's own zoom and pan.
                _tempShapeList[i].Draw(g, ZoomScale, _pan);
            }
        }

        private void SelectAll()
        {
            bDrawRect = true;
            // Selects the whole padded board and zooms the work area to it straight away.
            SelectedRect = RealBoardRect;
            RectLeftTop = SelectedRect.Location;
            ZoomSelectedRect();
            Refresh();
            this.Owner.Focus();
        }

        /// <summary>
        /// bForceSynRect or bSynchronize 會強制同步選取框
        /// 注意：兩者不一樣，bForceSynRect會優先權最大，表示會同步選取框
        ///      bSynchronize表示會強制更新圖片
        /// </summary>
        /// <param name="bSynchronize"></param>
        public void SynRect(bool bSynchronize)
        {
            // The screen rectangle is read before the image-buffer check, which returns without
            // syncing.
            RectangleF tmpRect = WA.GetScreenRect();
            if (WA.bImageBuffer) return;
            if (!bForceSynRect)
            {
                // A different shape count means the set changed and a rebuild is needed.
                if (WA.GraphicsData.StitchLayerCount + WA.GraphicsData.DesignLayerCount != _tempShapeList.Count)
                {
                    bSynchronize = true;
                }
                else
                {
                    if (!bSynchronize)
                    {
                        // With equal counts, each WA shape is looked up in the list; any missing
                        // one triggers a rebuild.
                        for (int i = 0; i < WA.GraphicsData.DesignLayerCount; i++)
                        {
                            GraphicShape shape = WA.GraphicsData.GetDesignObject(i);
                            if (!_tempShapeList.Contains(shape))
                            {
                                bSynchronize = true;
                                break;
                            }
                        }
                    }
                    if (!bSynchronize)
                    {
                        for (int i = 0; i < WA.GraphicsData.StitchLayerCount; i++)
                        {
                            GraphicShape shape = WA.GraphicsData.GetStitchObject(i);
                            if (!_tempShapeList.Contains(shape))
                            {
                                bSynchronize = true; break;
                            }
                        }
                    }
                }
                if (!bSynchronize)
                {
                    // Changed data or a work area zoom that has drifted more than 0.1 since the
                    // last sync also triggers it.
                    if (WA.GraphicsData.DataIsChanged || Math.Abs(WA.ZoomScale - WAZoomScale) > 0.1f)
                    {
                        bSynchronize = true;
                    }
                }
            }
            if (!bSynchronize && !bForceSynRect)
            {
                return;
            }
            // The fit is recomputed before mapping so the rectangle uses the current board.
            InitShapeList();
            WA_ScreenRect = tmpRect;
            // WA screen to data by undoing WA's pan and zoom, then data to preview with this
            // form's zoom and pan.
            tmpRect.X = (tmpRect.X - WA.Pan.X) / WA.ZoomScale * ZoomScale + _pan.X;
            tmpRect.Y = (tmpRect.Y - WA.Pan.Y) / WA.ZoomScale * ZoomScale + _pan.Y;
            tmpRect.Width = tmpRect.Width / WA.ZoomScale * ZoomScale;
            tmpRect.Height = tmpRect.Height / WA.ZoomScale * ZoomScale;
            // Left and top clamps move the corner without shrinking the size, while right and
            // bottom clamps shrink it.
            if (tmpRect.X < RealBoardRect.Left)
            {
                tmpRect.X = RealBoardRect.Left;
            }
            if (tmpRect.Right > RealBoardRect.Right)
            {
                tmpRect.Width = RealBoardRect.Right - tmpRect.X;
            }
            if (tmpRect.Y < RealBoardRect.Top)
            {
                tmpRect.Y = RealBoardRect.Top;
            }
            if (tmpRect.Bottom > RealBoardRect.Bottom)
            {
                tmpRect.Height = RealBoardRect.Bottom - tmpRect.Y;
            }
            bDrawRect = true;
            bForceSynRect = false;
            SelectedRect = tmpRect;
            // Recorded so the next SynRect can compare zoom drift against it.
            WAZoomScale = WA.ZoomScale;
            RectLeftTop = SelectedRect.Location;
            Refresh();
        }

        private void ZoomSelectedRect()
        {
            // Acts only when both corners lie on the board; the far corner is tested one pixel in
            // so a rectangle touching the right or bottom edge still counts.
            if (RealBoardRect.Contains(SelectedRect.Location) &&
                RealBoardRect.Contains(new PointF(SelectedRect.Right - 1, SelectedRect.Bottom - 1)))
            {
                // Preview pixels back to data units by undoing this form's pan and zoom.
                RectangleF tmpRect = new RectangleF((SelectedRect.X - _pan.X) / (ZoomScale),
                                                    (SelectedRect.Y - _pan.Y) / (ZoomScale),
                                                     SelectedRect.Size.Width / ZoomScale,
                                                     SelectedRect.Size.Height / ZoomScale);
                // The location is passed through WA.ScreenPtToDataPt and then WA's zoom and pan
                // before WA.ZoomRect receives the rectangle.
                tmpRect.Location = WA.ScreenPtToDataPt(tmpRect.Location, false);
                tmpRect.X = tmpRect.X * WA.ZoomScale + WA.Pan.X;
                tmpRect.Y = tmpRect.Y * WA.ZoomScale + WA.Pan.Y;
                WA.ZoomRect(tmpRect);
            }
        }

        #endregion
    }
}
