/*
 * Shows a color picker made of a None button, a grid of 40 preset color swatches and a Custom
 * Color button that opens a ColorDialog. A click on any of the three sets the shared
 * _selectedColor, raises ColorSelected with it, and then calls SetSelectColor. SetSelectColor
 * finds the color's palette index by ARGB value and moves a Bisque frame label behind the matching
 * swatch. A color outside the palette is kept in panelCustom and marks the Custom button instead,
 * while Color.Empty marks None. Hover and press feedback is painted directly onto and around
 * swatches with CreateGraphics, so any repaint clears it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace CommonLib
{
    /// <summary>
    /// Hosts its swatches as child Panels created at run time; only the two buttons and panelCustom
    /// are set up in InitializeComponent.
    /// </summary>
    public class ColorsControl : UserControl
    {
        /// <summary>
        /// Number of swatches; _colorArray and colorName must each hold at least this many entries,
        /// since CreatePalette indexes both up to it.
        /// </summary>
        private const int ColorNum = 40;

        /// <summary>
        /// Swatch size and gap in pixels; with btnNone.Left at 7 they give a 22-pixel step and a
        /// row wrap after 8 swatches (see CreatePalette).
        /// </summary>
        private int _panelWidth = 16;
        private int _panelHeight = 16;
        private int _panelSpace = 6;
        /// <summary>
        /// Current choice, where Color.Empty stands for None; every click handler writes it before
        /// calling SetSelectColor.
        /// </summary>
        public Color _selectedColor;

        /// <summary>
        /// Filled by CreatePalette; DrawPanel uses selectedIdx to pick the selected swatch out of
        /// it.
        /// </summary>
        Panel[] _panelArray = new Panel[ColorNum];
        /// <summary>
        /// Swatch colors in grid order, eight per row, matched against a selection by ToArgb.
        /// </summary>
        Color[] _colorArray = new Color[]
            {   Color.Black, 
                Color.FromArgb(153, 51, 0), 
                Color.FromArgb(51, 51, 0), 
                Color.FromArgb(0, 51, 0), 
                Color.FromArgb(0, 51, 102), 
                Color.FromArgb(0, 0, 128), 
                Color.FromArgb(51, 51, 153), 
                Color.FromArgb(51, 51, 51), 

                Color.FromArgb(128, 0, 0), 
                Color.FromArgb(255, 102, 0), 
                Color.FromArgb(128, 128, 0), 
                Color.FromArgb(0, 128, 0), 
                Color.FromArgb(0, 128, 128), 
                Color.FromArgb(0, 0, 255), 
                Color.FromArgb(102, 102, 153), 
                Color.FromArgb(128, 128, 128), 
                
                Color.FromArgb(255, 0, 0), 
                Color.FromArgb(255, 153, 0), 
                Color.FromArgb(153, 204, 0), 
                Color.FromArgb(51, 153, 102), 
                Color.FromArgb(51, 204, 204), 
                Color.FromArgb(51, 102, 255), 
                Color.FromArgb(128, 0, 128), 
                Color.FromArgb(153, 153, 153), 
                
                Color.FromArgb(255, 0, 255), 
                Color.FromArgb(255, 204, 0),
                Color.FromArgb(255, 255, 0), 
                Color.FromArgb(0, 255, 0), 
                Color.FromArgb(0, 255, 255), 
                Color.FromArgb(0, 204, 255), 
                Color.FromArgb(153, 51, 102), 
                Color.FromArgb(192, 192, 192), 

                Color.FromArgb(255, 153, 204), 
                Color.FromArgb(255, 204, 153), 
                Color.FromArgb(255, 255, 153), 
                Color.FromArgb(204, 255, 204), 
                Color.FromArgb(204, 255, 255), 
                Color.FromArgb(153, 204, 255), 
                Color.FromArgb(204, 153, 255), 
                Color.White
            };
        /// <summary>
        /// Tooltip text for each swatch, parallel to _colorArray by index.
        /// </summary>
        string[] colorName = new string[]{
                                "Black",
                                "Brown",
                                "Olive Green",
                                "Dark Green",
                                "Dark Teal",
                                "Dark Blue",
                                "Indigo",
                                "Gray-80%",
                                "Dark Red",
                                "Orange",
                                "Dark Yellow",
                                "Green",
                                "Teal",
                                "Blue",
                                "Blue-Gray",
                                "Gray-50%",
                                "Red",
                                "Light Orange",
                                "Lime",
                                "Sea Green",
                                "Aqua",
                                "Light Blue",
                                "Violet",
                                "Gray-40%",
                                "Pink",
                                "Gold",
                                "Yellow",
                                "Bright Green",
                                "Turquoise",
                                "Sky Blue",
                                "Plum",
                                "Gray-25%",
                                "Rose",
                                "Tan",
                                "Light Yellow",
                                "Light Green",
                                "Light Turquoise",
                                "Pale Blue",
                                "Lavender",
                                "White"};
        /// <summary>
        /// Index into _colorArray of the selected swatch, or -1 when the selection is None or a
        /// custom color.
        /// </summary>
        public int selectedIdx = -1;
        /// <summary>
        /// Raised on every click of None, Custom or a swatch, before SetSelectColor moves the
        /// frame.
        /// </summary>
        public event ColorSelectedEventHandler ColorSelected;
        public event EventHandler SelectionCancelled;
        /// <summary>
        /// Starts with no selection: None is highlighted and no frame is placed because selectedIdx
        /// stays -1.
        /// </summary>
        public ColorsControl()
        {
            InitializeComponent();

            // Skipped when Settings.curLanguage is null.
            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }

            this.DoubleBuffered = true; // Eliminates flickering
            // Repaints the whole control on resize rather than only the newly exposed area.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            _selectedColor = Color.Empty;
            this.btnNone.BackColor = Color.Bisque;
            CreatePalette();
        }

        /// <summary>
        /// Starts with a given color; the index search must run before CreatePalette, because
        /// CreatePalette places the frame only at selectedIdx.
        /// </summary>
        public ColorsControl(Color selectColor)
        {
            InitializeComponent();

            if (Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(this);
            }

            this.DoubleBuffered = true; // Eliminates flickering
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            _selectedColor = selectColor;
            if (_selectedColor != Color.Empty)
            {
                for (int i=0; i<ColorNum; i++)
                {
                    // Compares ARGB values so a named color such as Color.Black matches an equal
                    // one built with FromArgb; the Color == operator would treat them as
                    // different.
                    if (_colorArray[i].ToArgb() == _selectedColor.ToArgb())
                    {
                        selectedIdx = i;
                        break;
                    }
                }
                
                // No palette match: show the color in panelCustom and highlight the Custom button
                // instead of a swatch.
                if (selectedIdx == -1)
                {
                    this.panelCustom.BackColor = _selectedColor;
                    this.btnCustom.BackColor = Color.Bisque;
                }
            }
            else
            {
                this.btnNone.BackColor = Color.Bisque;
            }
            CreatePalette();
        }

        /// <summary>
        /// Adopts the dialog's color only on OK; on cancel _selectedColor keeps its value, and
        /// ColorSelected is still raised with it.
        /// </summary>
        private void btnCustom_Click(object sender, EventArgs e)
        {
            ColorDialog dlg = new ColorDialog();
            dlg.FullOpen = true;
            // Seeds the dialog with the current palette color, the last custom color held in
            // panelCustom, or black when nothing is selected.
            if (_selectedColor != Color.Empty)
            {
                if (selectedIdx != -1)
                {
                    dlg.Color = _selectedColor;
                } else
                {
                    dlg.Color = panelCustom.BackColor;
                }
            }
            else
            {
                dlg.Color = Color.Black;
            }
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _selectedColor = dlg.Color;
            }

            dlg.Dispose();

            OnColorSelected(new ColorEventArgs(_selectedColor));
            SetSelectColor(_selectedColor);
        }

        /// <summary>
        /// SetSelectColor then sets selectedIdx to -1, and UpdatePalette removes the frame.
        /// </summary>
        private void btnNone_Click(object sender, EventArgs e)
        {
            _selectedColor = Color.Empty;
            OnColorSelected(new ColorEventArgs(_selectedColor));
            SetSelectColor(_selectedColor);
        }

        /// <summary>
        /// Undoes the LightCyan hover color from OnMouseEnterButton: Bisque if None is the current
        /// choice, otherwise the plain background.
        /// </summary>
        private void btnNone_MouseLeave(object sender, EventArgs e)
        {
            if (_selectedColor == Color.Empty)
            {
                btnNone.BackColor = Color.Bisque;
            }
            else
            {
                btnNone.BackColor = SystemColors.ControlLightLight;
            }
        }

        /// <summary>
        /// Custom stays Bisque only for a non-empty color with no palette match.
        /// </summary>
        private void btnCustom_MouseLeave(object sender, EventArgs e)
        {
            if (_selectedColor == Color.Empty || selectedIdx != -1)
            {
                btnCustom.BackColor = SystemColors.ControlLightLight;
            }
            else
            {
                btnCustom.BackColor = Color.Bisque;
            }
        }

        /// <summary>
        /// Resets selectedIdx first so a color outside the palette ends at -1 rather than a stale
        /// index. Example: Color.FromArgb(255, 0, 0) matches index 16, the first swatch of the
        /// third row.
        /// </summary>
        public void SetSelectColor(Color selectColor)
        {
            _selectedColor = selectColor;
            selectedIdx = -1;
            if (_selectedColor != Color.Empty)
            {
                for (int i = 0; i < ColorNum; i++)
                {
                    if (_colorArray[i].ToArgb() == _selectedColor.ToArgb())
                    {
                        selectedIdx = i;
                        break;
                    }
                }

                if (selectedIdx == -1)
                {
                    this.panelCustom.BackColor = _selectedColor;
                    this.btnCustom.BackColor = Color.Bisque;
                }
            }
            else
            {
                this.btnNone.BackColor = Color.Bisque;
            }
            // Only moves or removes the frame; the swatches themselves are not rebuilt.
            UpdatePalette();
        }

        /// <summary>
        /// Moves the selection frame to selectedIdx by replaying CreatePalette's grid walk, reusing
        /// the frame label found by name or creating it when none exists.
        /// </summary>
        private void UpdatePalette()
        {
            int startLeft = btnNone.Left ;
            int left = startLeft;
            // First row starts 6 pixels below btnNone: 8 + 32 + 6 = 46 with the layout from
            // InitializeComponent.
            int top = btnNone.Top + btnNone.Height + _panelSpace;

            Label LabelSelectColor = null;
            Control[] curSelectionBorder = this.Controls.Find("Label_SelectColor", true);
            if (curSelectionBorder.Length == 0)
            {
                LabelSelectColor = new Label();
                LabelSelectColor.Name = "Label_SelectColor";
                LabelSelectColor.Width = _panelWidth + 6;
                LabelSelectColor.Height = _panelHeight + 6;
                LabelSelectColor.BackColor = Color.Bisque;
                LabelSelectColor.BorderStyle = BorderStyle.FixedSingle;
            } else
            {
                LabelSelectColor = (Label)curSelectionBorder[0];
            }

            // Walks positions up to selectedIdx; example: index 9 lands at left 29, top 68, so the
            // frame goes to (26, 65).
            if (selectedIdx >= 0)
            {
                for (int i = 0; i < ColorNum; i++)
                {
                    if (i == selectedIdx)
                    {
                        LabelSelectColor.Location = new Point(left - 3, top - 3);

                        // Added only when newly created; a label found by name is already a child
                        // and just moves. Added after the swatches, it sits behind them in
                        // z-order, so only its 3-pixel rim shows.
                        if (curSelectionBorder.Length == 0)
                        {
                            this.Controls.Add(LabelSelectColor);
                        }
                        break;
                    }
                    if (left < (7 * (_panelWidth + _panelSpace)))
                    {
                        left += _panelWidth + _panelSpace;
                    }
                    else
                    {
                        left = startLeft;
                        top += _panelHeight + _panelSpace;
                    }
                }
            }
            else
            {
                // No palette selection, so the frame comes off the control.
                if (curSelectionBorder.Length == 1)
                {
                    this.Controls.Remove(curSelectionBorder[0]);
                }
            }
        }

        /// <summary>
        /// Builds the swatch panels once, row by row, giving each a tooltip and mouse handlers, and
        /// adds the frame label behind the swatch at selectedIdx when there is one.
        /// </summary>
        private void CreatePalette()
        {
            try
            {
                int startLeft = btnNone.Left;
                int left = startLeft;
                int top = btnNone.Top + btnNone.Height + _panelSpace;

                // One ToolTip component serves all swatches.
                ToolTip toolTip = new ToolTip();
                Label LabelSelectColor = new Label();
                LabelSelectColor.Name = "Label_SelectColor";
                LabelSelectColor.Width = _panelWidth + 6;
                LabelSelectColor.Height = _panelHeight + 6;
                LabelSelectColor.BackColor = Color.Bisque;
                LabelSelectColor.BorderStyle = BorderStyle.FixedSingle;
                for (int i = 0; i < ColorNum; i++)
                {
                    _panelArray[i] = new Panel();
                    _panelArray[i].BorderStyle = BorderStyle.FixedSingle;
                    _panelArray[i].Height = _panelWidth;
                    _panelArray[i].Width = _panelHeight;
                    _panelArray[i].Location = new Point(left, top);
                    toolTip.SetToolTip(_panelArray[i], colorName[i]);
                    this.Controls.Add(_panelArray[i]);

                    if (i == selectedIdx)
                    {
                        // Frame is 22x22 and offset 3 pixels up and left of the 16x16 swatch,
                        // giving an even 3-pixel border.
                        LabelSelectColor.Location = new Point(left - 3, top - 3);
                        this.Controls.Add(LabelSelectColor);
                    }

                    // Wrap test uses the absolute x of the swatch just placed: from startLeft 7
                    // with step 22, x runs 7, 29, up to 161, and 161 >= 154 wraps. That gives 8
                    // swatches per row and 5 rows for 40 colors.
                    if (left < (7 * (_panelWidth + _panelSpace)))
                    {
                        left += _panelWidth + _panelSpace;
                    } else
                    {
                        left = startLeft;
                        top += _panelHeight + _panelSpace;
                    }

                    _panelArray[i].BackColor = _colorArray[i];
                    _panelArray[i].MouseEnter += new EventHandler(OnMouseEnterPanel);
                    _panelArray[i].MouseLeave += new EventHandler(OnMouseLeavePanel);
                    _panelArray[i].MouseDown += new MouseEventHandler(OnMouseDownPanel);
                    _panelArray[i].MouseUp += new MouseEventHandler(OnMouseUpPanel);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// DrawPanel state codes: 1 hover, 0 normal, 2 pressed.
        /// </summary>
        private void OnMouseEnterPanel(object sender, EventArgs e)
        {
            DrawPanel(sender, 1);
        }

        private void OnMouseLeavePanel(object sender, EventArgs e)
        {
            DrawPanel(sender, 0);
        }

        private void OnMouseDownPanel(object sender, MouseEventArgs e)
        {
            DrawPanel(sender, 2);
        }

        /// <summary>
        /// Takes the color from the swatch itself. DrawPanel(0) must run before SetSelectColor,
        /// because once selectedIdx points at this swatch DrawPanel returns early and the pressed
        /// look would not be erased.
        /// </summary>
        private void OnMouseUpPanel(object sender, MouseEventArgs e)
        {
            Panel senderPanel = (Panel)sender;
            _selectedColor = senderPanel.BackColor;

            DrawPanel(sender, 0);

            OnColorSelected(new ColorEventArgs(_selectedColor));
            SetSelectColor(_selectedColor);
        }

        /// <summary>
        /// Paints feedback without storing it: a one-pixel 3D edge inside the swatch and an outline
        /// on this control around it. State 1 draws a raised edge and 2 a sunken edge, both with a
        /// black outline. Any other state repaints the edge in the swatch's own color and the
        /// outline in ControlLightLight to erase them.
        /// </summary>
        private void DrawPanel(object sender, byte state)
        {
            Panel senderPanel = (Panel)sender;
            // The selected swatch is left alone so its frame label is not drawn over.
            if (selectedIdx != -1)
            {
                if (senderPanel.Equals(_panelArray[selectedIdx]))
                {
                    return;
                }
            }

            Graphics g = senderPanel.CreateGraphics();

            Pen penOuterTopLeft, penOuterBtmRight, penInner;
            switch (state)
            {
                case 1: // mouse enter
                    penOuterTopLeft = new Pen(SystemColors.ControlLightLight);
                    penOuterBtmRight = new Pen(SystemColors.ControlDarkDark);
                    penInner = new Pen(Color.Black);
                    break;
                case 2: // mouse down;
                    penOuterTopLeft = new Pen(SystemColors.ControlDarkDark);
                    penOuterBtmRight = new Pen(SystemColors.ControlLightLight);
                    penInner = new Pen(Color.Black);
                    break;
                default:
                    penOuterTopLeft = new Pen(senderPanel.BackColor);
                    penOuterBtmRight = new Pen(senderPanel.BackColor);
                    penInner = new Pen(SystemColors.ControlLightLight);
                    break;
            }

            // Right and Bottom lie one past the last pixel, hence the -1 on the far edges.
            Rectangle r = senderPanel.ClientRectangle;
            Point topLeft = new Point(r.Left, r.Top);
            Point topRight = new Point(r.Right - 1, r.Top);
            Point btmLeft = new Point(r.Left, r.Bottom - 1);
            Point btmRight = new Point(r.Right - 1, r.Bottom - 1);
            g.DrawLine(penOuterTopLeft, topLeft, topRight);
            g.DrawLine(penOuterTopLeft, topLeft, btmLeft);
            g.DrawLine(penOuterBtmRight, topRight, btmRight);
            g.DrawLine(penOuterBtmRight, btmLeft, btmRight);
            g.Dispose();

            Graphics gBound = this.CreateGraphics();
            // Width + 5, plus the extra pixel DrawRectangle adds, covers 22 pixels for a 16-pixel
            // swatch: the same square as the selection frame.
            gBound.DrawRectangle(penInner, senderPanel.Left - 3, senderPanel.Top - 3, senderPanel.Width + 5, senderPanel.Height + 5);
            gBound.Dispose();
        }

        /// <summary>
        /// Hover color for both buttons; their MouseLeave handlers restore it.
        /// </summary>
        private void OnMouseEnterButton(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            btn.BackColor = Color.LightCyan;
        }

        protected virtual void OnSelectionCancelled(EventArgs e)
        {
            if (SelectionCancelled != null)
                SelectionCancelled(this, e);
        }

        /// <summary>
        /// Derived controls can override this to act on a selection before or instead of notifying
        /// subscribers.
        /// </summary>
        protected virtual void OnColorSelected(ColorEventArgs e)
        {
            if (ColorSelected != null)
                ColorSelected(this, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        private Panel panelCustom;
        private Button btnCustom;
        private Button btnNone;
        private IContainer components;

        /// <summary>
        /// Places btnNone at (7, 8) and btnCustom at (7, 163), both 170x32; the swatch grid built
        /// from btnNone's position fills y 46 to 150 between them.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelCustom = new System.Windows.Forms.Panel();
            this.btnCustom = new System.Windows.Forms.Button();
            this.btnNone = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // panelCustom
            // 
            this.panelCustom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCustom.Location = new System.Drawing.Point(13, 169);
            this.panelCustom.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.panelCustom.Name = "panelCustom";
            this.panelCustom.Size = new System.Drawing.Size(16, 20);
            this.panelCustom.TabIndex = 47;
            this.panelCustom.Visible = false;
            // 
            // btnCustom
            // 
            this.btnCustom.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnCustom.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.btnCustom.Location = new System.Drawing.Point(7, 163);
            this.btnCustom.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnCustom.Name = "btnCustom";
            this.btnCustom.Size = new System.Drawing.Size(170, 32);
            this.btnCustom.TabIndex = 45;
            this.btnCustom.Text = "Custom Color ...";
            this.btnCustom.UseVisualStyleBackColor = true;
            this.btnCustom.Click += new System.EventHandler(this.btnCustom_Click);
            this.btnCustom.MouseEnter += new System.EventHandler(this.OnMouseEnterButton);
            this.btnCustom.MouseLeave += new System.EventHandler(this.btnCustom_MouseLeave);
            // 
            // btnNone
            // 
            this.btnNone.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnNone.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.btnNone.Location = new System.Drawing.Point(7, 8);
            this.btnNone.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.btnNone.Name = "btnNone";
            this.btnNone.Size = new System.Drawing.Size(170, 32);
            this.btnNone.TabIndex = 46;
            this.btnNone.Text = "None";
            this.btnNone.UseVisualStyleBackColor = true;
            this.btnNone.Click += new System.EventHandler(this.btnNone_Click);
            this.btnNone.MouseEnter += new System.EventHandler(this.OnMouseEnterButton);
            this.btnNone.MouseLeave += new System.EventHandler(this.btnNone_MouseLeave);
            // 
            // ColorsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panelCustom);
            this.Controls.Add(this.btnCustom);
            this.Controls.Add(this.btnNone);
            this.Font = new System.Drawing.Font("Arial Unicode MS", 8.25F);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "ColorsControl";
            this.Size = new System.Drawing.Size(185, 204);
            this.ResumeLayout(false);

        }
    }
}
