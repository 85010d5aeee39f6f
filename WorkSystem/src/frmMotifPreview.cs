/*
 * Renders a preview of a motif path repeated side by side on a fabric-coloured bitmap. The caller
 * fills PathList, MotifWidth, PenColor and FabricColor before showing the form. DrawPath
 * normalises the points to their bounding box, scales them by the zoom factor, lays out _drawTimes
 * copies left to right with a gap, and shows the resulting bitmap in picPath inside a scrolling
 * panel. Each toolbar change to zoom, spacing or repeat count updates its field and calls
 * DrawPath(false) to redraw. Only the Load handler passes true, so only the first render resizes
 * the form to fit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.ComponentModel;


namespace WorkSystem
{
    /// <summary>
    /// Summary description for frmMotifPreview.
    /// </summary>
    public class frmMotifPreview : Form
    {        
        /// <summary>
        /// Colour of the motif lines; FabricColor fills the bitmap and the panel behind it.
        /// </summary>
        public Color PenColor ;
        public Color FabricColor ;

        /// <summary>
        /// Points are scaled only by _zoomScale, so at 100% one unit is one pixel; the list must
        /// hold at least one point before the form loads.
        /// </summary>
        public List<PointF> PathList = new List<PointF>();

        /// <summary>
        /// Horizontal step between copies, before the gap is added; half of it also places each
        /// copy's vertical dashed line.
        /// </summary>
        public float MotifWidth ;

        /// <summary>
        /// Pixels per millimetre, used only to convert _space from millimetres to pixels.
        /// </summary>
        private float _realScaleX ; // Millimeter
        private float _realScaleY ; // Millimeter

        /// <summary>
        /// Starts at 20 and the constructor adds every toolbar item's width; the result is the
        /// minimum form width.
        /// </summary>
        private int _toolLength = 20 ;

        /// <summary>
        /// 1 means 100%; the buttons and typed entries keep it between 0.5 and 5.
        /// </summary>
        private float _zoomScale = 1 ;

        /// <summary>
        /// Gap in millimetres from numSpace (0 to 10); _drawTimes is the copy count from
        /// numDrawTime (1 to 10, default 5).
        /// </summary>
        private int _space = 0 ;
        private int _drawTimes = 5 ;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox picPath;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolBtn_ZoomOriginal;
        private System.Windows.Forms.ToolStripButton toolBtn_ZoomIn;
        private System.Windows.Forms.ToolStripButton toolBtn_ZoomOut;
        private System.Windows.Forms.ToolStripComboBox toolCbo_Zoom;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripLabel toolLabel1;
        private System.Windows.Forms.NumericUpDown numSpace;
        private System.Windows.Forms.ToolStripLabel toolLabel2;
        private System.Windows.Forms.NumericUpDown numDrawTime;
        private System.Windows.Forms.ToolStripLabel toolStripLabel3;
        
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;

        public frmMotifPreview()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // 取得畫布解析度 (dpi)
            Graphics g = this.CreateGraphics();
            // At 96 dpi this gives 96 / 25.4 ≈ 3.78 pixels per millimetre.
            _realScaleX = g.DpiX / 25.4F ;
            _realScaleY = g.DpiY / 25.4F ;
            g.Dispose();

            // Panel Position
            panel1.Top = this.ClientRectangle.Top + toolStrip1.Height ;
            // The panel fills the client area below the toolbar.
            panel1.Height = this.ClientRectangle.Height - toolStrip1.Height ;
            panel1.Width = this.ClientRectangle.Width ;
            // DrawPath later sizes picPath to the bitmap, so panel1's AutoScroll adds scrollbars
            // when the bitmap is larger.
            picPath.Size = panel1.Size ;

            // Tool Length
            for (int i = 0; i < toolStrip1.Items.Count; i++)
            {
                // numSpace and numDrawTime are children of the form, not toolbar items, so their
                // widths are not summed here.
                _toolLength += toolStrip1.Items[i].Width ;
            }

            toolCbo_Zoom.Text = _zoomScale.ToString("P0") ;
        }        

        private void frmPathPreview_Load(object sender, System.EventArgs e)
        {
            // Indexing here throws on an empty PathList, so the list must be filled before the
            // form is shown.
            PointF ptPathStart = this.PathList[0] ;
            PointF ptPathEnd = this.PathList[this.PathList.Count-1] ;

            this.MinimumSize = new Size(_toolLength, 0) ;

            // true makes this first render also set the client size to the bitmap.
            DrawPath(true) ;
        }

        private void frmPathPreview_Resize(object sender, System.EventArgs e)
        {
            // Only the panel is resized; picPath keeps the bitmap size and the panel scrolls.
            panel1.Top = this.ClientRectangle.Top + toolStrip1.Height ;
            panel1.Height = this.ClientRectangle.Height - toolStrip1.Height ;
            panel1.Width = this.ClientRectangle.Width ;
        }              

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMotifPreview));
            this.picPath = new System.Windows.Forms.PictureBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolBtn_ZoomOriginal = new System.Windows.Forms.ToolStripButton();
            this.toolBtn_ZoomIn = new System.Windows.Forms.ToolStripButton();
            this.toolBtn_ZoomOut = new System.Windows.Forms.ToolStripButton();
            this.toolCbo_Zoom = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.numSpace = new System.Windows.Forms.NumericUpDown();
            this.numDrawTime = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.picPath)).BeginInit();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSpace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDrawTime)).BeginInit();
            this.SuspendLayout();
            // 
            // picPath
            // 
            this.picPath.BackColor = System.Drawing.Color.White;
            this.picPath.Location = new System.Drawing.Point(0, 0);
            this.picPath.Name = "picPath";
            this.picPath.Size = new System.Drawing.Size(150, 44);
            this.picPath.TabIndex = 0;
            this.picPath.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.picPath);
            this.panel1.Location = new System.Drawing.Point(0, 34);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(457, 60);
            this.panel1.TabIndex = 1;
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolBtn_ZoomOriginal,
            this.toolBtn_ZoomIn,
            this.toolBtn_ZoomOut,
            this.toolCbo_Zoom,
            this.toolStripLabel1,
            this.toolLabel1,
            this.toolStripLabel2,
            this.toolLabel2,
            this.toolStripLabel3});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(477, 31);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolBtn_ZoomOriginal
            // 
            this.toolBtn_ZoomOriginal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomOriginal.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomOriginal.Image")));
            this.toolBtn_ZoomOriginal.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomOriginal.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomOriginal.Name = "toolBtn_ZoomOriginal";
            this.toolBtn_ZoomOriginal.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomOriginal.Text = "Zoom Original";
            this.toolBtn_ZoomOriginal.Click += new System.EventHandler(this.toolBtn_ZoomOriginal_Click);
            // 
            // toolBtn_ZoomIn
            // 
            this.toolBtn_ZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomIn.Image")));
            this.toolBtn_ZoomIn.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomIn.Name = "toolBtn_ZoomIn";
            this.toolBtn_ZoomIn.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomIn.Text = "Zoom In";
            this.toolBtn_ZoomIn.Click += new System.EventHandler(this.toolBtn_ZoomIn_Click);
            // 
            // toolBtn_ZoomOut
            // 
            this.toolBtn_ZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolBtn_ZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("toolBtn_ZoomOut.Image")));
            this.toolBtn_ZoomOut.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.toolBtn_ZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolBtn_ZoomOut.Name = "toolBtn_ZoomOut";
            this.toolBtn_ZoomOut.Size = new System.Drawing.Size(28, 28);
            this.toolBtn_ZoomOut.Text = "Zoom Out";
            this.toolBtn_ZoomOut.Click += new System.EventHandler(this.toolBtn_ZoomOut_Click);
            // 
            // toolCbo_Zoom
            // 
            this.toolCbo_Zoom.AutoSize = false;
            this.toolCbo_Zoom.FlatStyle = FlatStyle.Standard ;
            this.toolCbo_Zoom.Items.AddRange(new object[] {
            "500%",
            "300%",
            "200%",
            "150%",
            "100%",
            "75%",
            "50%"});
            this.toolCbo_Zoom.Name = "toolCbo_Zoom";
            this.toolCbo_Zoom.Size = new System.Drawing.Size(61, 20);
            this.toolCbo_Zoom.ToolTipText = "Zoom Scale";
            this.toolCbo_Zoom.SelectedIndexChanged += new System.EventHandler(this.toolCbo_Zoom_SelectedIndexChanged);
            this.toolCbo_Zoom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolCbo_Zoom_KeyDown);
            this.toolCbo_Zoom.Leave += new System.EventHandler(this.toolCbo_Zoom_Leave);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.AutoSize = false;
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(10, 28);
            // 
            // toolLabel1
            // 
            this.toolLabel1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolLabel1.Name = "toolLabel1";
            this.toolLabel1.Size = new System.Drawing.Size(86, 28);
            this.toolLabel1.Text = "Space (mm)：";
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.AutoSize = false;
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.toolStripLabel2.Size = new System.Drawing.Size(70, 28);
            // 
            // toolLabel2
            // 
            this.toolLabel2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.toolLabel2.Name = "toolLabel2";
            this.toolLabel2.Size = new System.Drawing.Size(62, 28);
            this.toolLabel2.Text = "Number：";
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.AutoSize = false;
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.toolStripLabel3.Size = new System.Drawing.Size(70, 28);
            // 
            // numSpace
            // 
            this.numSpace.BackColor = System.Drawing.Color.White;
            this.numSpace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numSpace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numSpace.Location = new System.Drawing.Point(254, 6);
            this.numSpace.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numSpace.Name = "numSpace";
            this.numSpace.ReadOnly = true;
            this.numSpace.Size = new System.Drawing.Size(46, 20);
            this.numSpace.TabIndex = 0;
            this.numSpace.TabStop = false;
            this.numSpace.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numSpace.ValueChanged += new System.EventHandler(this.numSpace_ValueChanged);
            // 
            // numDrawTime
            // 
            this.numDrawTime.BackColor = System.Drawing.Color.White;
            this.numDrawTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.numDrawTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.numDrawTime.Location = new System.Drawing.Point(377, 6);
            this.numDrawTime.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numDrawTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numDrawTime.Name = "numDrawTime";
            this.numDrawTime.ReadOnly = true;
            this.numDrawTime.Size = new System.Drawing.Size(43, 20);
            this.numDrawTime.TabIndex = 3;
            this.numDrawTime.TabStop = false;
            this.numDrawTime.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.numDrawTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numDrawTime.ValueChanged += new System.EventHandler(this.numDrawTime_ValueChanged);
            // 
            // frmMotifPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(477, 104);
            this.Controls.Add(this.numDrawTime);
            this.Controls.Add(this.numSpace);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMotifPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Preview";
            this.Load += new System.EventHandler(this.frmPathPreview_Load);
            this.Resize += new System.EventHandler(this.frmPathPreview_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picPath)).EndInit();
            this.panel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numSpace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numDrawTime)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion       

        /// <summary>
        /// Both numeric boxes are read-only, so only their arrows change the values.
        /// </summary>
        private void numSpace_ValueChanged(object sender, System.EventArgs e)
        {
            _space = (int)numSpace.Value ;
            DrawPath(false) ;
        }

        private void numDrawTime_ValueChanged(object sender, System.EventArgs e)
        {
            _drawTimes = (int)numDrawTime.Value ;
            DrawPath(false) ;
        }

        /// <summary>
        /// Works in two passes: the first builds a GraphicsPath only to measure the bounds of all
        /// copies, and the second draws onto a bitmap of that size. The empty catch swallows any
        /// failure, which leaves the previous image in place.
        /// </summary>
        internal void DrawPath(bool bLoad)
        {
            try 
            {
                // Bounding box of the raw points; the else-if is enough because all four values
                // start from the first point.
                float pathMinX = PathList[0].X;
                float pathMaxX = PathList[0].X;
                float pathMinY = PathList[0].Y;
                float pathMaxY = PathList[0].Y;

                for (int i = 1; i < PathList.Count; i++)
                {
                    if (PathList[i].X < pathMinX)
                    {
                        pathMinX = PathList[i].X;
                    }
                    else if (PathList[i].X > pathMaxX)
                    {
                        pathMaxX = PathList[i].X;
                    }

                    if (PathList[i].Y < pathMinY)
                    {
                        pathMinY = PathList[i].Y;
                    }
                    else if (PathList[i].Y > pathMaxY)
                    {
                        pathMaxY = PathList[i].Y;
                    }
                }

                float pathMinMapX = pathMinX * _zoomScale;

                float motifWidth = MotifWidth;

                float posX = 10;
                float posY = 10;

                // Gap added to MotifWidth between copies. With pathMinX 2, zoom 1, space 3 mm and
                // 96 dpi it is 2 + 3 × 3.78 ≈ 13.34.
                float offsetY = pathMinMapX + (_space * _realScaleX);

                GraphicsPath canvasPath = new GraphicsPath();
                PointF startPoint = new PointF(0, 0);
                PointF endPoint = new PointF(0, 0);
                PointF tempPoint = new PointF(0, 0);

                // Calculate Canvas Size
                for (int i = 0; i < _drawTimes; i++)
                {
                    // Left edge of copy i. With MotifWidth 50, offsetY 13.34 and zoom 1, copy 2
                    // starts at 10 + 2 × 63.34 = 136.68.
                    posX = 10 + (i * (motifWidth+offsetY) * _zoomScale);

                    for (int j = 0; j < PathList.Count; j++)
                    {
                        // Subtracting the minimum puts each copy's bounding box at (posX, posY),
                        // leaving a 10-pixel margin.
                        tempPoint.X = posX + (PathList[j].X - pathMinX) * _zoomScale;
                        tempPoint.Y = posY + (PathList[j].Y - pathMinY) * _zoomScale;

                        if (j == 0)
                        {
                            startPoint = tempPoint;
                        }
                        else
                        {
                            endPoint = tempPoint;
                            canvasPath.AddLine(startPoint, endPoint);
                            startPoint = endPoint;
                        }
                    }                    
                }

                // The bounds start at the 10-pixel offset, so adding 20 leaves a 10-pixel margin
                // on the far side too.
                int canvasWidth = (int)canvasPath.GetBounds().Width + 20;
                int canvasHeight = (int)canvasPath.GetBounds().Height + 20;


                // The panel matches the fabric so the area outside the bitmap blends in.
                panel1.BackColor = FabricColor ;

                // Create Bitmap                
                Bitmap pathBitmap = new Bitmap(canvasWidth, canvasHeight);
                Graphics pathGraphics = System.Drawing.Graphics.FromImage(pathBitmap);
                pathGraphics.Clear(FabricColor);
                pathGraphics.SmoothingMode = SmoothingMode.AntiAlias ; 

                Pen pathPen = new Pen(PenColor);
                pathPen.EndCap = LineCap.Round;

                Pen tempPen = new Pen(Color.Gray);
                // Dashed grey pen for the horizontal line where the path's Y = 0 falls and for
                // each copy's vertical centre line.
                tempPen.DashStyle = DashStyle.Dash;

                // Start Point Line
                pathGraphics.DrawLine(tempPen, 0, posY - (pathMinY * _zoomScale), canvasWidth, posY - (pathMinY * _zoomScale));
                // Holds the last point of the previous copy.
                PointF oldPoint = new PointF();

                for (int i = 0; i < _drawTimes; i++)
                {
                    posX = 10 + (i * (motifWidth + offsetY) * _zoomScale);

                    PointF posPoint = new PointF(0, 0);

                    // Drawing Path
                    for (int j = 0; j < PathList.Count; j++)
                    {
                        tempPoint.X = posX + (PathList[j].X - pathMinX) * _zoomScale;
                        tempPoint.Y = posY + (PathList[j].Y - pathMinY) * _zoomScale;                        

                        if (j == 0)
                        {
                            startPoint = tempPoint;
                            // The first mapped point of this copy, joined below to the previous
                            // copy's end.
                            posPoint = tempPoint;
                        }
                        else
                        {
                            endPoint = tempPoint;

                            pathGraphics.DrawLine(pathPen, startPoint, endPoint);

                            startPoint = endPoint;
                        }
                    }

                    if (i > 0)
                    {
                        // Joins consecutive copies into one continuous line.
                        pathGraphics.DrawLine(pathPen, oldPoint, posPoint);
                    }

                    // After the inner loop startPoint is this copy's last point.
                    oldPoint = startPoint;

                    // Draw Dotter Line
                    float tempX = posX + motifWidth * 0.5F * _zoomScale;
                    // The vertical line sits at half of MotifWidth from the copy's left edge.
                    pathGraphics.DrawLine(tempPen, tempX, 0, tempX, canvasHeight);
                }
                

                // The new bitmap is assigned before the old one is disposed, so picPath never
                // shows a disposed image.
                Image oldImage = picPath.BackgroundImage;
                picPath.BackgroundImage = pathBitmap;
                if (oldImage != null)
                    oldImage.Dispose();
                picPath.Width = canvasWidth;
                picPath.Height = canvasHeight;                

                int frmWidth = canvasWidth ;
                // The form is never made narrower than the toolbar.
                if (frmWidth < _toolLength)
                {
                    frmWidth = _toolLength;
                }

                if (bLoad)
                {
                    // Later redraws keep the user's window size and rely on scrolling.
                    ClientSize = new Size(frmWidth, canvasHeight + toolStrip1.Height);
                }                

                pathGraphics.Dispose() ;
                pathPen.Dispose();
            }
            catch 
            {
            }
        }

        private void toolBtn_ZoomOriginal_Click(object sender, System.EventArgs e)
        {
            // Absolute reset to 100%.
            Zoom(1, false);
        }

        private void toolBtn_ZoomIn_Click(object sender, System.EventArgs e)
        {
            // Steps of 25% each way, clamped in Zoom.
            Zoom(0.25f, true);
        }

        private void toolBtn_ZoomOut_Click(object sender, System.EventArgs e)
        {
            Zoom(-0.25f, true);
        }

        /// <summary>
        /// On Enter, strips a trailing '%' and accepts integers from 50 to 500; for example "150 %"
        /// becomes 1.5. Rejected text is replaced by the current scale. Empty text makes the index
        /// throw, and the catch reports it.
        /// </summary>
        private void toolCbo_Zoom_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    string percentStr = toolCbo_Zoom.Text;
                    if (percentStr[percentStr.Length - 1] == '%')
                    {
                        percentStr = percentStr.Substring(0, percentStr.Length - 1).Trim();
                    }
                    int percent;
                    if (!int.TryParse(percentStr, out percent))
                    {
                        MessageBox.Show("This is not a integer !!", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        toolCbo_Zoom.Text = _zoomScale.ToString("P0");
                        return;
                    }

                    if (percent < 50 || percent > 500)
                    {
                        MessageBox.Show("ZoomScale must between 50 and 500 !!", "Invalid Value", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        toolCbo_Zoom.Text = _zoomScale.ToString("P0");
                        return;
                    }

                    // Normalises the text to the form "150%".
                    toolCbo_Zoom.Text = percentStr + "%";

                    float scale = percent * 0.01f;
                    Zoom(scale, false);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolCbo_Zoom_Leave(object sender, System.EventArgs e)
        {
            // Leaving the box discards typed text that was not confirmed with Enter.
            toolCbo_Zoom.Text = _zoomScale.ToString("P0");
        }

        private void toolCbo_Zoom_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (toolCbo_Zoom.SelectedIndex >= 0)
            {
                // Drops the trailing '%' of the item text, so "75%" gives 0.75.
                float scale = float.Parse(toolCbo_Zoom.Text.Substring(0, toolCbo_Zoom.Text.Length - 1)) * 0.01f;
                Zoom(scale, false);
            }
        }

        /// <summary>
        /// A delta is added and clamped to 0.5 to 5; for example 4.9 + 0.25 = 5.15 becomes 5.
        /// Absolute values are stored as given, since the reset, the list items and typed entries
        /// already fall within that range.
        /// </summary>
        private void Zoom(float zoomValue, bool byDelta)
        {
            if (byDelta)
            {
                _zoomScale += zoomValue;

                if (_zoomScale < 0.5f) { _zoomScale = 0.5f; }
                if (_zoomScale > 5) { _zoomScale = 5; }
            }
            else
            {
                _zoomScale = zoomValue;
            }

            // The buttons are disabled at the limits, so a further step can't be requested.
            toolBtn_ZoomIn.Enabled = (_zoomScale < 5);
            toolBtn_ZoomOut.Enabled = (_zoomScale > 0.5f);
            toolCbo_Zoom.Text = _zoomScale.ToString("P0");

            DrawPath(false);
        }
    }
}
