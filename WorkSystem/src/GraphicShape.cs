/*
 * Defines the common base for every drawable shape in the editor. It keeps pen and fill
 * appearance, the unrotated bounding rectangle with its derived center, a rotation plus a list of
 * group rotations, and two stitch parameter sets: one for the filled area and one for the outline.
 * Interactive edits run in two phases: Preset methods record a pending rectangle or angle while
 * the user drags, and NewSizeData or NewRotationData commit it and drop the cached hit-test
 * geometry. Handle positions and Transform apply the shape's own rotation first and then each
 * group rotation in list order, and ReTransform undoes them in reverse. Saving writes the concrete
 * type name and then the base fields; ReadShapeObject uses that name to construct an empty shape,
 * and ReadBaseProperty picks a field layout from the file version string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.IO;
using CommonLib;
using TextProcess;
using System.Diagnostics.Eventing.Reader;
using PicStitch;
using System.Linq;

namespace WorkSystem
{
    /// <summary>
    /// Subclasses supply geometry, drawing and hit-test regions. Most virtual members here are
    /// empty or return neutral values such as false, -1, zero or an empty list, so a subclass only
    /// overrides what applies to it.
    /// </summary>
    public abstract class GraphicShape
    {
        #region attribute

        /// <summary>
        /// Both colors start white. The FillColor and PenColor setters also push the color into the
        /// stitch parameters, but these initializers and CopyBaseProperty set the fields directly
        /// and skip that step.
        /// </summary>
        protected Color _penColor = Color.White;
        protected Color _fillColor = Color.White;
        /// <summary>
        /// Kept in step with the fill color. The FillColor setter clears it for Color.Empty, and
        /// for any other color sets it only when the path is closed.
        /// </summary>
        protected bool _filled = true;
        private int _penWidth = 1;
        /// <summary>
        /// Stored after the pen width in the newer file layout. Files read with versions "1.0" or
        /// "T1.0" carry no such byte, so it keeps its previous value there.
        /// </summary>
        protected byte _lineStyle;
        /// <summary>
        /// Controls whether the shape can be filled: FillObject and the FillColor setter leave a
        /// shape filled only while this is true.
        /// </summary>
        private bool _closePath;
        /// <summary>
        /// Degrees about Center. The Rotation setter wraps the value, but NewRotationData and
        /// CopyBaseProperty write this field directly.
        /// </summary>
        private int _rotation;
        /// <summary>
        /// Unrotated bounds in shape coordinates. Assigning through SizeRectangle also recomputes
        /// _center as the midpoint.
        /// </summary>
        protected RectangleF _sizeRectangle;
        protected RectangleF _groupRectangle;
        protected bool _visible = true;
        protected bool _selected;
        private bool _canSelect = true;
        private bool _canResize = true;
        private bool _canRotate = true;
        private bool _canClosePath = false;
        /// <summary>
        /// Pivot for the shape's own rotation. It is normally the midpoint of _sizeRectangle, but
        /// the Center setter can move it on its own.
        /// </summary>
        private PointF _center;
        /// <summary>
        /// Pending bounds during a resize or move drag. Selecting the shape snapshots
        /// _sizeRectangle into it, and NewSizeData commits it.
        /// </summary>
        private RectangleF _presetRectangle;
        /// <summary>
        /// Set while a preset is pending. PresetRotateData sets it, and NewSizeData and
        /// NewRotationData clear it; NewSizeData also clears _presettingResize.
        /// </summary>
        private bool _presetting;
        private bool _presettingResize;
        /// <summary>
        /// Pending rotation in degrees. PresetRotateData fills it, NewRotationData copies it into
        /// _rotation, and the Rotation and Selected setters keep it equal to the committed angle.
        /// </summary>
        protected int _presetRotation;

        /// <summary>
        /// The first value in every saved base record. GetObjectMaxID returns it for a single
        /// shape.
        /// </summary>
        public int ID;
        /// <summary>
        /// Rotation entries, each with its own center. They are applied after the shape's own
        /// rotation, in list order. RemoveLastGroup folds the final entry back into the previous
        /// entry, or into Rotation if no entries remain.
        /// </summary>
        public List<clsGroupData> GroupData;
        private bool _bBezierBlock;
        public bool bEditPoint;
        public bool Locked;
        public bool bDrawArrow;

        //for polyline type
        protected int _editIdx = -1;
        /// <summary>
        /// Zero-based index of the handle most recently hit by CursorPointCheck, or -1 for none.
        /// _editIdx uses the same zero-based indexing and -1 convention, while handle numbers start
        /// at 1.
        /// </summary>
        protected int _selPointIdx = -1;

        private bool _canEdit;
        /// <summary>
        /// Zero means normal mode. In that mode the setter clears _editIdx, and FixedRatio hides
        /// the side-midpoint handles. Above zero, handles numbered 9 and up are drawn as ordinary
        /// points.
        /// </summary>
        private short _editMode;
        /// <summary>
        /// ResetCornerFixedRatio puts this back to true.
        /// </summary>
        public bool CornerFixedRatio = true;
        public bool CanSelectMultiPoints = true;
        public bool CanSelectOtherObj = true;

        /// <summary>
        /// Cached hit-test geometry that CreateAreaRegion builds in subclasses. ResetAreaRegion
        /// disposes both objects so the next PointInObject rebuilds them.
        /// </summary>
        private GraphicsPath _areaPath;
        private Region _areaRegion;
        public RectangleF PathBound = new RectangleF();
        /// <summary>
        /// CopyBaseProperty assigns the array reference, so the source and the copy share the same
        /// array.
        /// </summary>
        public float[] myDashPattern;

        /// <summary>
        /// When true and EditMode is 0, handles 2, 4, 6 and 8 (the side midpoints) are neither
        /// drawn nor hit-tested, which leaves only the corner handles for resizing.
        /// </summary>
        public bool FixedRatio = false;
        /// <summary>
        /// Disposed together with this shape by Dispose.
        /// </summary>
        public GraphicShape UndoObj = null;

        public abstract GraphicShape Clone();

        #endregion

        #region Getter and setter

        /// <summary>
        /// Setting Center does not change SizeRectangle, so the two can disagree until
        /// SizeRectangle is assigned again.
        /// </summary>
        public PointF Center
        {
            get
            {
                return _center;
            }
            set
            {
                _center = value;
            }
        }

        public int Rotation
        {
            get
            {
                return _rotation;
            }
            set
            {
                // C# remainder keeps the sign of the dividend, so the negative branch adds 360.
                // For example, 725 gives 5, and -90 gives 360 + (-90 % 360) = 270.
                _rotation = value;
                if (_rotation > 0)
                {
                    _rotation = _rotation % 360;
                }
                else if (_rotation < 0)
                {
                    _rotation = 360 + _rotation % 360;
                }
                // Keeps the pending angle equal to the committed one, so a NewRotationData call
                // with no preset in between leaves the angle as it is.
                _presetRotation = Rotation;
            }
        }

        public virtual bool Filled
        {
            get
            {
                return _filled;
            }
            set
            {
                _filled = value;
            }
        }

        public bool ClosePath
        {
            get
            {
                return _closePath;
            }
            set
            {
                _closePath = value;
            }
        }

        public virtual bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                // Selecting copies the committed bounds and angle into the preset fields, so a
                // drag preview starts from the current geometry. Deselecting forgets the point
                // being edited.
                _selected = value;
                if (_selected)
                {
                    _presetRectangle = _sizeRectangle;
                    _presetRotation = _rotation;
                }
                else
                {
                    _editIdx = -1;
                }
            }
        }

        public virtual bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                // Hiding writes _selected directly, so the Selected setter does not run and
                // _editIdx is not cleared here.
                if (!_visible)
                {
                    _selected = false;
                }
            }
        }

        public virtual Color FillColor
        {
            get
            {
                return _fillColor;
            }
            set
            {
                _fillColor = value;
                // The block stitch color follows the fill color unless the block stitch type is
                // NoStitch, in which case it is emptied.
                if (BSPara.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.NoStitch)
                {
                    BSPara.BlockColor = Color.Empty;
                }
                else
                {
                    BSPara.BlockColor = _fillColor;
                }
                // Color.Empty turns filling off. Any other color turns it on only for a closed
                // path; an open path keeps its current _filled. Either change drops the cached
                // region so hit testing matches the new fill.
                if (_fillColor == Color.Empty)
                {
                    _filled = false;
                    ResetAreaRegion();
                }
                else
                {
                    if (_closePath)
                    {
                        _filled = true;
                        ResetAreaRegion();
                    }
                }
            }
        }

        public virtual Color PenColor
        {
            get
            {
                return _penColor;
            }
            set
            {
                _penColor = value;
                // Same rule as in FillColor, applied to the line stitch color and the pen.
                if (LSPara.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.NoStitch)
                {
                    LSPara.LineColor = Color.Empty;
                }
                else
                {
                    LSPara.LineColor = _penColor;
                }
            }
        }

        public int PenWidth
        {
            get
            {
                return _penWidth;
            }
            set
            {
                _penWidth = value;
            }
        }

        public byte LineStyle
        {
            get
            {
                return _lineStyle;
            }
            set
            {
                _lineStyle = value;
            }
        }

        public RectangleF PresetRectangle
        {
            get
            {
                return _presetRectangle;
            }
            set
            {
                _presetRectangle = value;
            }
        }

        public bool bPresetting
        {
            get
            {
                return _presetting;
            }
            set
            {
                _presetting = value;
            }
        }

        public bool bPresettingResize
        {
            get
            {
                return _presettingResize;
            }
            set
            {
                _presettingResize = value;
            }
        }

        public short EditMode
        {
            get
            {
                return _editMode;
            }
            set
            {
                _editMode = value;
                // Leaving edit mode forgets the edited point, so DrawHandle stops drawing its blue
                // marker.
                if (_editMode == 0)
                {
                    _editIdx = -1;
                }
            }
        }

        public bool BezierBlock
        {
            get
            {
                return _bBezierBlock;
            }
            set
            {
                _bBezierBlock = value;
            }
        }

        public bool CanSelect
        {
            get
            {
                return _canSelect;
            }
            set
            {
                _canSelect = value;
            }
        }

        public bool CanEdit
        {
            get
            {
                return _canEdit;
            }
            set
            {
                _canEdit = value;
            }
        }

        public virtual bool CanResize
        {
            get
            {
                return _canResize;
            }
            set
            {
                _canResize = value;
            }
        }

        public virtual bool CanRotate
        {
            get
            {
                return _canRotate;
            }
            set
            {
                _canRotate = value;
            }
        }

        public bool CanClosePath
        {
            get
            {
                return _canClosePath;
            }
            set
            {
                _canClosePath = value;
            }
        }

        public RectangleF SizeRectangle
        {
            get
            {
                return _sizeRectangle;
            }
            set
            {
                _sizeRectangle = value;
                // Example: the bounds (10, 20, 40, 60) give Center (30, 50). Normalize,
                // SetRectangle and NewSizeData all assign through this setter, so Center follows
                // them.
                Center = new PointF(_sizeRectangle.X + _sizeRectangle.Width / 2f, _sizeRectangle.Y + _sizeRectangle.Height / 2f);
            }
        }

        public virtual int SelPointIdx
        {
            get
            {
                return _selPointIdx;
            }
        }
        /// <summary>
        /// Zero in the base class, so DrawHandle and CursorPointCheck find no handles unless a
        /// subclass overrides this.
        /// </summary>
        public virtual int HandleCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Built and disposed through CreateAreaRegion and ResetAreaRegion; PointInObject reads
        /// only the region.
        /// </summary>
        public GraphicsPath AreaPath
        {
            get
            {
                return _areaPath;
            }
            set
            {
                _areaPath = value;
            }
        }

        internal Region AreaRegion
        {
            get
            {
                return _areaRegion;
            }
            set
            {
                _areaRegion = value;
            }
        }

        public bool bBSParaOk
        {
            get
            {
                // True for every block stitch type except NoStitch.
                bool bOk = (BSPara.BlockStitchType == ZH_StitchGlobal.BlockStitchOptionType.NoStitch ? false : true);
                return bOk;
            }
        }

        public bool bLSParaOk
        {
            get
            {
                // True for every line stitch type except NoStitch.
                bool bOk = (LSPara.LineStitchType == ZH_StitchGlobal.LineStitchOptionType.NoStitch ? false : true);
                return bOk;
            }
        }

        // 製版相關參數
        public ZH_StitchGlobal.BlockStitchPara BSPara = new ZH_StitchGlobal.BlockStitchPara(true);
        /// <summary>
        /// CopyBaseProperty replaces both objects with new ones, and the read methods overwrite
        /// their fields in place.
        /// </summary>
        public ZH_StitchGlobal.LineStitchPara LSPara = new ZH_StitchGlobal.LineStitchPara(true);

        #endregion

        #region constructor

        public GraphicShape()
        {
            // Initialize is virtual. A subclass override therefore runs before that subclass's own
            // constructor body. The base version only creates the empty GroupData list.
            Initialize();
        }

        #endregion

        #region Public function

        public virtual void Initialize()
        {
            // GroupData must exist before Dispose, CopyBaseProperty, the readers or any transform
            // touch it, so an override has to create it as well.
            GroupData = new List<clsGroupData>();
        }

        public virtual void Dispose()
        {
            // Disposes the undo copy through the same virtual Dispose, which reaches that copy's
            // own undo object, and then empties GroupData. Any exception is swallowed, so this
            // never throws to the caller.
            try
            {
                if (UndoObj != null)
                {
                    UndoObj.Dispose();
                }
                GroupData.Clear();
            }
            catch { }
        }

        public virtual void CopyProperty(GraphicShape shapeObj)
        {
            // Subclasses extend this to copy their own data; the base part carries only the shared
            // fields.
            CopyBaseProperty(shapeObj);
        }

        public virtual bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            // The scale factors are not used in the base class. The reader must already be past
            // the type name, which ReadShapeObject consumes, so the next value is the ID.
            return ReadBaseProperty(reader, readFileVersion);
        }

        public virtual bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            // WriteBaseProperty begins the record with the concrete type name, which is what lets
            // ReadShapeObject rebuild the same class.
            return WriteBaseProperty(writer);
        }

        public virtual void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {

        }
        public virtual void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {

        }

        public virtual void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan)
        {

        }

        /// <summary>
        /// The resize, move and point-edit preset hooks are empty here and do nothing for shapes
        /// that don't override them.
        /// </summary>
        public virtual void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {

        }

        public virtual void PresetMoveData(float dx, float dy)
        {

        }

        public virtual void PresetEditPoint(float dx, float dy, List<int> EditIdxList)
        {

        }

        public virtual void PresetRotateData(int iRotation)
        {
            // Adds the drag angle to the committed angle and adds 360 once if the sum is negative.
            // For example, Rotation 10 with iRotation -30 gives 340. A sum of 360 or more is not
            // wrapped here, so 350 + 30 stays 380.
            _presetRotation = Rotation + iRotation;
            if (_presetRotation < 0)
            {
                _presetRotation = _presetRotation + 360;
            }
            // Resets the pending bounds to the committed ones, so a rotation preview never carries
            // a leftover resize.
            PresetRectangle = SizeRectangle;
            bPresetting = true;
        }


        /// <summary>
        /// Handle 0 is Center. Handles 1 to 8 run clockwise from the top-left corner: odd numbers
        /// are corners and even numbers are side midpoints. Handle 9 sits a quarter of the height
        /// above the center. Any other number falls back to the top-left corner. The out parameter
        /// receives the point before any rotation; the return value has the shape rotation and then
        /// the group rotations applied.
        /// </summary>
        internal virtual PointF GetHandleXY(int HandleNo, out PointF UnRotateXY)
        {
            PointF Pt = new PointF(SizeRectangle.X, SizeRectangle.Y);
            switch (HandleNo)
            {
                case 0:
                    Pt = Center;
                    break;
                case 1:
                    Pt.X = SizeRectangle.X;
                    Pt.Y = SizeRectangle.Y;
                    break;
                case 2:
                    Pt.X = Center.X;
                    Pt.Y = SizeRectangle.Y;
                    break;
                case 3:
                    Pt.X = SizeRectangle.Right;
                    Pt.Y = SizeRectangle.Y;
                    break;
                case 4:
                    Pt.X = SizeRectangle.Right;
                    Pt.Y = Center.Y;
                    break;
                case 5:
                    Pt.X = SizeRectangle.Right;
                    Pt.Y = SizeRectangle.Bottom;
                    break;
                case 6:
                    Pt.X = Center.X;
                    Pt.Y = SizeRectangle.Bottom;
                    break;
                case 7:
                    Pt.X = SizeRectangle.X;
                    Pt.Y = SizeRectangle.Bottom;
                    break;
                case 8:
                    Pt.X = SizeRectangle.X;
                    Pt.Y = Center.Y;
                    break;
                case 9:
                    Pt.X = Center.X;
                    // Example: a rectangle (0, 0, 100, 80) with Center (50, 40) puts handle 9 at
                    // (50, 20).
                    Pt.Y = Center.Y - SizeRectangle.Height * 0.25f;
                    break;
            }
            UnRotateXY = Pt;
            if (Rotation != 0)
            {
                Pt = GeoMath.Rotate(UnRotateXY, Center, Rotation);
            }

            // Group rotations are applied in list order, each about its own stored center;
            // ReTransform undoes them in reverse order.
            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Pt = GeoMath.Rotate(Pt, GroupData[i].Center, GroupData[i].Rotation);
                }
            }
            return Pt;
        }

        public virtual Cursor GetHandleCursor(int HandleNo, Cursor[] UDCursor)
        {
            return Cursors.Default;
        }

        public virtual void DrawHandle(Graphics g, float ZoomFactor, PointF Pan)
        {
            // Handles are drawn only while the shape is selected, in screen space through
            // GetHandleRectangle. A locked shape gets a light gray fill and a black cross through
            // each handle.
            if (!Selected)
            {
                return;
            }

            SolidBrush brush = new SolidBrush(Color.White);
            if (Locked)
            {
                brush = new SolidBrush(Color.LightGray);
            }
            for (int i = 1; i <= HandleCount; i++)
            {
                // Handles 1 to 8 are always ordinary. From 9 upward they are ordinary only in edit
                // mode; otherwise the else branch draws the pair of scaling centers.
                if (i < 9 || _editMode > 0)
                {
                    // CursorPointCheck skips the same midpoints, so handles that are not drawn
                    // cannot be hit.
                    if (FixedRatio && _editMode == 0)
                    {
                        switch (i)
                        {
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                continue;
                        }
                    }

                    RectangleF rect = GetHandleRectangle(i, ZoomFactor, Pan);
                    g.FillEllipse(brush, rect);
                    g.DrawEllipse(Pens.Black, rect);
                    if (Locked)
                    {
                        g.DrawLine(Pens.Black, rect.Left + 3, rect.Top + 3, rect.Right - 3, rect.Bottom - 3);
                        g.DrawLine(Pens.Black, rect.Right - 3, rect.Top + 3, rect.Left + 3, rect.Bottom - 3);
                    }
                }

                else	//外框縮放中心和外框等比縮放中心 is pink
                {
                    // Draws handle 0 (Center) and handle 9 joined by a dashed pink line. Handle 0
                    // uses the normal brush and handle 9 is filled pink.
                    RectangleF zoomCenter_rect = GetHandleRectangle(0, ZoomFactor, Pan);
                    PointF zoomCenter_pt = new PointF(zoomCenter_rect.X + zoomCenter_rect.Width / 2, zoomCenter_rect.Y + zoomCenter_rect.Height / 2);
                    RectangleF FixRatioZoomCenter_rect = GetHandleRectangle(9, ZoomFactor, Pan);
                    PointF FixRatioZoomCenter_pt = new PointF(FixRatioZoomCenter_rect.X + FixRatioZoomCenter_rect.Width / 2, FixRatioZoomCenter_rect.Y + FixRatioZoomCenter_rect.Height / 2);

                    Pen linePen = new Pen(Color.LightPink);
                    linePen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;	//讓畫出來的線是虛線
                    g.DrawLine(linePen, zoomCenter_pt, FixRatioZoomCenter_pt);

                    g.FillEllipse(brush, zoomCenter_rect);
                    g.DrawEllipse(Pens.Black, zoomCenter_rect);

                    // The brush stays pink from here until it is disposed after the loop.
                    brush.Color = Color.LightPink;	//先設刷子的顏色為粉色
                    g.FillEllipse(brush, FixRatioZoomCenter_rect);
                    g.DrawEllipse(Pens.Black, FixRatioZoomCenter_rect);
                    if (Locked)
                    {
                        g.DrawLine(Pens.Black, zoomCenter_rect.Left + 3, zoomCenter_rect.Top + 3, zoomCenter_rect.Right - 3, zoomCenter_rect.Bottom - 3);
                        g.DrawLine(Pens.Black, zoomCenter_rect.Right - 3, zoomCenter_rect.Top + 3, zoomCenter_rect.Left + 3, zoomCenter_rect.Bottom - 3);

                        g.DrawLine(Pens.Black, FixRatioZoomCenter_rect.Left + 3, FixRatioZoomCenter_rect.Top + 3, FixRatioZoomCenter_rect.Right - 3, FixRatioZoomCenter_rect.Bottom - 3);
                        g.DrawLine(Pens.Black, FixRatioZoomCenter_rect.Right - 3, FixRatioZoomCenter_rect.Top + 3, FixRatioZoomCenter_rect.Left + 3, FixRatioZoomCenter_rect.Bottom - 3);
                    }
                    linePen.Dispose();
                }
            }
            brush.Dispose();
            // Marks the point under edit in blue with a red outline. _editIdx is zero-based, so
            // one is added to get the handle number.
            if (_editMode > 0 && _editIdx >= 0)
            {
                RectangleF rectIdx = GetHandleRectangle(_editIdx + 1, ZoomFactor, Pan);
                g.FillEllipse(Brushes.Blue, rectIdx);
                g.DrawEllipse(Pens.Red, rectIdx);
            }
        }

        public virtual void DrawNeedle(Graphics g, float ZoomFactor, PointF Pan)
        {

        }

        public virtual void DrawPoints(Graphics g, float ZoomFactor, PointF Pan, float RealScaleX, float RealScaleY, float DpiScaleX, float DpiScaleY, Font IndexFont, Color IndexColor, Font DataFont, Color DataColor)
        {

        }

        public virtual RectangleF GetHandleRectangle(int HandleNo, float ZoomFactor, PointF Pan)
        {
            PointF someUnRotatePoint;
            PointF pt = GetHandleXY(HandleNo, out someUnRotatePoint);
            // The rotated handle point is mapped to screen space as point * ZoomFactor + Pan, and
            // the result is a square of side 6 + PenWidth whose corner lies PenWidth + 3 left of
            // and above that point. Example: point (10, 20), zoom 2, pan (5, 5) and PenWidth 1
            // give screen position (25, 45) and rectangle (21, 41, 7, 7).
            float x = pt.X * ZoomFactor + Pan.X;
            float y = pt.Y * ZoomFactor + Pan.Y;
            return new RectangleF(x - (PenWidth + 3), y - (PenWidth + 3), 6 + PenWidth, 6 + PenWidth);
        }

        public virtual RectangleF GetStitchTransferSizeRectangle()
        {
            return new RectangleF(0f, 0f, 0f, 0f);
        }

        public virtual int CursorPointCheck(PointF mousePt, PointF Pt, float ZoomFactor, PointF Pan, List<int> SelectedIdxList)
        {
            // mousePt is in screen coordinates, like the handle rectangles, and Pt is the point
            // tested against the area region. The method returns a one-based handle number when a
            // handle of a selected shape is hit, 0 when Pt lies inside the area, and -1 otherwise
            // or when the shape cannot be selected.
            if (_canSelect)
            {
                _selPointIdx = -1;
                // Cleared on every call, then filled with every hit handle as a zero-based index.
                SelectedIdxList.Clear();
                if (Selected)
                {
                    for (int i = 1; i <= HandleCount; i++)
                    {
                        if (FixedRatio && _editMode == 0)
                        {
                            switch (i)
                            {
                                case 2:
                                case 4:
                                case 6:
                                case 8:
                                    continue;
                            }
                        }
                        if (GetHandleRectangle(i, ZoomFactor, Pan).Contains(mousePt))
                        {
                            // The loop keeps going after a hit. _selPointIdx ends on the last hit,
                            // while the return value uses the first. Example: if handles 1 and 2
                            // overlap the mouse, SelectedIdxList becomes {0, 1}, _selPointIdx is 1
                            // and the method returns 1.
                            _selPointIdx = i - 1;
                            SelectedIdxList.Add(i - 1);
                        }
                    }
                    if (SelectedIdxList.Count > 0)
                    {
                        return SelectedIdxList[0] + 1;
                    }
                }

                // Handles take priority; the area is tested only when no handle was hit.
                if (PointInObject(Pt))
                {
                    return 0;
                }
            }
            return -1;
        }

        public virtual bool PointInObject(PointF Pt)
        {
            try
            {
                // A hidden shape never hits. CreateAreaRegion runs on every test so a subclass can
                // rebuild the region after ResetAreaRegion. With no region, or after any
                // exception, the result is false.
                if (_visible)
                {
                    CreateAreaRegion();
                    if (AreaRegion != null)
                    {
                        return AreaRegion.IsVisible(Pt);
                    }
                }
            }
            catch { }
            return false;
        }

        internal virtual List<PointF> CheckPointsInArea(List<PointF> SelectedArea, List<int> PointIdxList)
        {
            return new List<PointF>();
        }

        public virtual void ZoomTranslate(GraphicsPath gPath, float ZoomFactor, PointF Pan)
        {
            // Both steps are appended, so each point becomes point * ZoomFactor + Pan, the same
            // mapping GetHandleRectangle uses. The path passed in is changed in place.
            Matrix transformMatrix = new Matrix();
            transformMatrix.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
            transformMatrix.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
            gPath.Transform(transformMatrix);
        }

        public virtual bool IntersectsWith(RectangleF rectangle)
        {
            return false;
        }

        public virtual bool CloseObjectPath(bool bClosed)
        {
            return false;
        }

        public virtual bool FillObject(bool bFilled)
        {
            // Returns false when the requested state equals the current one.
            if (Filled == bFilled)
            {
                return false;
            }

            this.Filled = bFilled;

            // A closed path keeps the new state and drops the cached region so the next hit test
            // uses it. An open path is forced back to unfilled.
            if (ClosePath)
            {
                this.ResetAreaRegion();
            }
            else
            {
                this.Filled = false;
            }
            // An unfilled result also empties FillColor. Through its setter this clears the block
            // stitch color and the cached geometry.
            if (this.Filled == false)
            {
                FillColor = Color.Empty;
            }

            // Reports whether the path is closed. For example, asking to fill an open path returns
            // false and leaves the shape unfilled with an empty fill color.
            return ClosePath;
        }

        public virtual bool IsEditObject()
        {
            return false;
        }

        public virtual bool IsPtCloseOutline(PointF mousePt)
        {
            return false;
        }

        public virtual bool SetEditMode(bool bMode)
        {
            return false;
        }

        public virtual void Move(float deltaX, float deltaY)
        {

        }

        public virtual void ResetCornerFixedRatio()
        {
            CornerFixedRatio = true;
        }

        public virtual int GetGroupResizeHandle(int GroupHandleNo, PointF GroupHandleXY)
        {
            // Maps a handle of an enclosing group to the nearest handle of this shape of the same
            // kind. A group corner (1, 3, 5 or 7) picks among this shape's corners, and a group
            // side midpoint (2, 4, 6 or 8) picks among its midpoints. Any other GroupHandleNo is
            // returned unchanged.
            float minDistance = float.MaxValue;
            int resultHanelNo = GroupHandleNo;
            PointF UnTransferPoint = new PointF(0f, 0f);
            PointF TransferXY = new PointF(0f, 0f);
            for (int i = 1; i <= 8; i++)
            {
                switch (GroupHandleNo)
                {
                    case 1:
                    case 3:
                    case 5:
                    case 7:
                        switch (i)
                        {
                            case 1:
                            case 3:
                            case 5:
                            case 7:
                                UnTransferPoint = GetHandleXY(i, out TransferXY);	//原外框
                                // The point from GetHandleXY then has the rotation of every group
                                // entry except the last applied before its distance to
                                // GroupHandleXY is measured.
                                for (int j = 0; j < GroupData.Count - 1; j++)
                                {
                                    if (GroupData[j].Rotation != 0)
                                    {
                                        UnTransferPoint = GeoMath.Rotate(UnTransferPoint, GroupData[j].Center, GroupData[j].Rotation);
                                    }
                                }
                                float newDistance = GeoMath.PointsDistance(UnTransferPoint, GroupHandleXY);
                                // Only a strictly smaller distance replaces the current best, so
                                // on a tie the lower handle number wins.
                                if (newDistance < minDistance)
                                {
                                    minDistance = newDistance;
                                    resultHanelNo = i;
                                }
                                break;
                        }
                        break;
                    case 2:
                    case 4:
                    case 6:
                    case 8:
                        switch (i)
                        {
                            case 2:
                            case 4:
                            case 6:
                            case 8:
                                UnTransferPoint = GetHandleXY(i, out TransferXY);
                                for (int j = 0; j < GroupData.Count - 1; j++)
                                {
                                    if (GroupData[j].Rotation != 0)
                                    {
                                        UnTransferPoint = GeoMath.Rotate(UnTransferPoint, GroupData[j].Center, GroupData[j].Rotation);
                                    }
                                }
                                float newDistance = GeoMath.PointsDistance(UnTransferPoint, GroupHandleXY);
                                if (newDistance < minDistance)
                                {
                                    minDistance = newDistance;
                                    resultHanelNo = i;
                                }
                                break;
                        }
                        break;
                }
            }
            return resultHanelNo;
        }

        public virtual PointF GetTransferHandleXY(int HandleNo)
        {
            PointF UnTransferPoint = new PointF(0f, 0f);
            PointF TransferXY = new PointF(0f, 0f);

            // Uses the out parameter, the unrotated handle point. The shape rotation about Center
            // is then applied even when it is zero, followed by each non-zero group rotation in
            // list order.
            GetHandleXY(HandleNo, out TransferXY);	//原外框
            UnTransferPoint = GeoMath.Rotate(TransferXY, Center, Rotation);

            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    UnTransferPoint = GeoMath.Rotate(UnTransferPoint, GroupData[i].Center, GroupData[i].Rotation);
                }
            }

            return UnTransferPoint;
        }

        public virtual void NewSizeData()
        {
            // For a rotated shape, the pending rectangle is shifted before it is committed. Its
            // top-left corner is moved to where the old rotation about the old Center showed it,
            // then rotated back about the shown center of the new rectangle. That shown center
            // becomes the new midpoint, so the committed shape, rotated about its own center,
            // appears where the preview did even though the pivot moves.
            if (Rotation != 0)
            {
                PointF loc = new PointF(PresetRectangle.X, PresetRectangle.Y);
                PointF corner = new PointF(PresetRectangle.X + PresetRectangle.Width / 2, PresetRectangle.Y + PresetRectangle.Height / 2);
                loc = GeoMath.Rotate(loc, Center, Rotation);
                PointF corner2 = GeoMath.Rotate(corner, Center, Rotation);
                loc = GeoMath.Rotate(loc, corner2, -Rotation);
                PresetRectangle = new RectangleF(loc.X, loc.Y, PresetRectangle.Width, PresetRectangle.Height);

            }
            // Assigning through SizeRectangle recomputes Center. The region is then disposed
            // before it is rebuilt, so no stale geometry survives.
            SizeRectangle = PresetRectangle;
            ResetAreaRegion();
            CreateAreaRegion();
            bPresetting = false;
            bPresettingResize = false;
            bEditPoint = false;
        }

        public virtual void NewRotationData()
        {
            // Copies the pending angle straight into the field, so the Rotation setter's wrap does
            // not apply. The cached region is dropped, and PresetRectangle and the resize flag are
            // left as they are.
            _rotation = _presetRotation;
            ResetAreaRegion();
            bPresetting = false;
        }

        public virtual void NewEditPoint()
        {
        }

        public virtual bool GetEditPoints(List<int> EditIdxList)
        {
            return false;
        }

        public virtual bool GetEditPoints(List<int> EditIdxList, List<clsStitchPoint> OldEditPointList, List<clsStitchPoint> NewEditPointList)
        {
            return false;
        }

        public virtual void UndoEditPoints(List<int> EditIdxList, List<clsStitchPoint> EditPointList, int OldRotation, PointF OldCenter)
        {
        }

        public virtual void RedoEditPoints(List<int> EditIdxList, List<clsStitchPoint> EditPointList, int OldRotation, PointF OldCenter)
        {
        }

        public virtual void RelocateHandlePoint(PointF Pt, int HandleNo)
        {
        }

        public virtual void GetHVPoint(int PreIdx, ref PointF Pt)
        {
        }

        public virtual void ResetAreaRegion()
        {
            // Disposes and nulls each cached object. Calling this again when nothing is cached
            // does nothing.
            if (AreaPath != null)
            {
                AreaPath.Dispose();
                AreaPath = null;
            }
            if (AreaRegion != null)
            {
                AreaRegion.Dispose();
                AreaRegion = null;
            }
        }

        public virtual void CreateAreaRegion()
        {
        }

        public virtual void Normalize()
        {
            // The normalized rectangle goes through SizeRectangle, so Center follows it.
            SizeRectangle = GeoMath.GetNormalizedRectangle(SizeRectangle);
        }

        protected void SetRectangle(float x, float y, float width, float height)
        {
            SizeRectangle = new RectangleF(x, y, width, height);
        }

        public virtual void SetRotationData(int rotation)
        {
            // Sets and commits an angle in one step without touching PresetRectangle. The value is
            // stored as given, not wrapped.
            _presetRotation = rotation;
            NewRotationData();
        }

        public virtual List<PointF> GetPointList(bool bTransform)
        {
            return new List<PointF>();
        }

        public virtual int GetPointCount()
        {
            return 0;
        }

        public virtual PointF GetFirstPoint(bool bTransform)
        {
            return PointF.Empty;
        }

        public virtual PointF GetLastPoint(bool bTransform)
        {
            return PointF.Empty;
        }

        public virtual void TransformPointList()
        {
        }

        public virtual string GetBaseTypeName()
        {
            string baseName = "GraphicShape";
            // Starts from the direct base class, not the object's own type, and returns the first
            // ancestor named shapePolyline, shapeBezier or shapeRectangle. Reaching GraphicShape,
            // which every subclass has as an ancestor, ends the walk with "GraphicShape".
            Type baseclass = GetType().BaseType;
            while (true)
            {
                string name = baseclass.Name;
                if (name == "shapePolyline" || name == "shapeBezier" || name == "shapeRectangle")
                {
                    baseName = name;
                    break;
                }
                if (name == "GraphicShape")
                {
                    break;
                }
                baseclass = baseclass.BaseType;
            }
            return baseName;
        }

        public virtual int GetBlockType()
        {
            return -1;
        }

        public virtual bool ReversePointList()
        {
            return false;
        }

        public virtual bool StraightBezier(int PointIdx, ref List<int> EditIdxList, ref List<clsStitchPoint> OldEditPointList, ref List<clsStitchPoint> NewEditPointList)
        {
            return false;
        }

        public virtual Region GetPathRegion()
        {
            return null;
        }

        public virtual void RemoveLastGroup()
        {
            // Removes the final group entry and adds its rotation to the entry before it, or to
            // the shape's Rotation when none remain. Example: group rotations [30, 45] become
            // [75]. A single entry of 20 on a shape at 350 leaves no entries and Rotation 370,
            // which the setter wraps to 10. With an empty list the shape rotation gains 0.
            int totalRotation = 0;
            if (GroupData.Count > 0)
            {
                int gIdx = GroupData.Count - 1;
                totalRotation = GroupData[gIdx].Rotation;
                GroupData.RemoveAt(gIdx);
            }
            if (GroupData.Count > 0)
            {
                GroupData[GroupData.Count - 1].Rotation += totalRotation;
            }
            else
            {
                Rotation += totalRotation;
            }
        }

        public virtual List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIdxList)
        {
            return new List<clsStitchPoint>();
        }

        public virtual void UndoAddPoint(int PtIdx, List<clsStitchPoint> AddList)
        {
        }

        public virtual void RedoAddPoint(int PtIdx, List<clsStitchPoint> AddList)
        {
        }

        public virtual List<clsStitchPoint> DeletePoint(ref int PointIndex)
        {
            return new List<clsStitchPoint>();
        }

        public virtual void UndoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
        {
        }

        public virtual void RedoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
        {
        }

        public virtual void Flip(byte bFlipType)
        {
        }

        public virtual bool StitchInGroup(bool bEditStitch)
        {
            return false;
        }

        public virtual bool TextInGroup()
        {
            return false;
        }

        public virtual int GetObjectMaxID()
        {
            return ID;
        }

        internal virtual void SetIndexVisible(bool bVisible)
        {
        }

        internal virtual void SetDataVisible(bool bVisible)
        {
        }

        internal virtual void SetNeedleVisible(bool bVisible)
        {
        }

        internal virtual void SetOverlapVisible(bool bVisible)
        {
        }

        internal virtual void SetOverlapColor(Color[] overlapColor)
        {
        }

        internal virtual void BulidPointsData(bool bMultiPointsTool)
        {
        }

        public virtual void GetStitchInfo(List<ZH_StitchGlobal.VectorPoints> AllShapePointList, ZH_StitchGlobal.StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            return;
        }

        public virtual List<clsStitchPoint> GetStitchPath(float UnitRealScale, PointF prePt)
        {
            return new List<clsStitchPoint>();
        }

        public virtual void ClearLSData()
        {
            // 給父類裡存放關於線條的織法清除用，分為邊線參數和製版參數
            this.LSPara.LineStitchType = ZH_StitchGlobal.LineStitchOptionType.NoStitch;
            // Clears brand and color codes. The pen color's name is kept as ColorName only for
            // named colors. Color.Name is a hexadecimal ARGB string for colors built from
            // components, so an opaque one starts with "ff" and is skipped. The length check keeps
            // Substring(0, 2) from failing on a one-character name.
            this.LSPara.BrandName = "";
            this.LSPara.ColorName = ""; // 若顏色有異動想先清除，後續才有辦法再用新的顏色與布料線色匹配
            this.LSPara.ColorNo = "";

            // 預設黑色因為是系統色名稱為空不額外給色號
            if (this._penColor.Name.Length > 1 && _penColor.Name.Substring(0, 2).ToUpper() != "FF")
            {
                this.LSPara.ColorName = _penColor.Name;
            }
        }

        public virtual void ClearBSData()
        {
            // 給父類裡存放關於填滿部分的織法清除用，分為填滿參數和注色參數
            this.BSPara.BlockStitchType = ZH_StitchGlobal.BlockStitchOptionType.NoStitch;
            // Same rule as ClearLSData, applied to the block stitch set and the fill color.
            this.BSPara.BrandName = "";
            this.BSPara.ColorName = "";
            this.BSPara.ColorNo = "";

            // 預設白色因為是系統色名稱為空不額外給色號
            if (this._fillColor.Name.Length > 1 && _fillColor.Name.Substring(0, 2).ToUpper() != "FF")
            {
                this.BSPara.ColorName = _fillColor.Name;
            }
        }

        #endregion

        #region Protected function

        protected void GetStitchParameter(ZH_StitchGlobal.StitchPara StitchPara)
        {
            // Each call appends exactly one block entry and then one line entry to StitchPara. The
            // block color is the fill color only while the shape is filled, and Color.Empty
            // otherwise. The line color is always the pen color, without a NoStitch check.
            ZH_StitchGlobal.BlockStitchPara BPara = this.BSPara;
            if (_filled)
            {
                BPara.BlockColor = this._fillColor;
            }
            else
            {
                BPara.BlockColor = Color.Empty;
            }
            StitchPara.BlockSPara.Add(BPara);

            ZH_StitchGlobal.LineStitchPara LPara = this.LSPara;
            LPara.LineColor = this._penColor;
            StitchPara.LineSPara.Add(LPara);
        }

        protected void CopyBaseProperty(GraphicShape srcShape)
        {
            try
            {
                // Fields are copied directly, bypassing the property setters, so the stitch colors
                // come only from the copied parameter sets. Selection, visibility, preset state,
                // FixedRatio and _canClosePath are not copied. Errors are shown in a message box
                // instead of being thrown.
                _penColor = srcShape._penColor;
                _penWidth = srcShape._penWidth;
                _lineStyle = srcShape._lineStyle;
                _fillColor = srcShape._fillColor;
                _filled = srcShape._filled;
                _closePath = srcShape._closePath;
                _rotation = srcShape._rotation;
                _presetRotation = srcShape._presetRotation;
                _center = srcShape._center;
                _canEdit = srcShape._canEdit;
                _canSelect = srcShape._canSelect;
                _canResize = srcShape._canResize;
                _canRotate = srcShape._canRotate;
                _sizeRectangle = srcShape._sizeRectangle;

                _areaPath = null;

                ID = srcShape.ID;

                myDashPattern = srcShape.myDashPattern;

                CornerFixedRatio = srcShape.CornerFixedRatio;
                Locked = srcShape.Locked;
                CanSelectMultiPoints = srcShape.CanSelectMultiPoints;
                CanSelectOtherObj = srcShape.CanSelectOtherObj;
                bDrawArrow = srcShape.bDrawArrow;

                // Group entries are appended as new clsGroupData objects, so a target that already
                // has entries keeps them ahead of the copies.
                for (int i = 0; i < srcShape.GroupData.Count; i++)
                {
                    clsGroupData gData = new clsGroupData();
                    gData.GroupID = srcShape.GroupData[i].GroupID;
                    gData.Rotation = srcShape.GroupData[i].Rotation;
                    gData.Center = srcShape.GroupData[i].Center;
                    GroupData.Add(gData);
                }

                // 複製製版相關參數
                this.BSPara = new ZH_StitchGlobal.BlockStitchPara(srcShape.BSPara);
                // Both parameter sets are built as new objects from the source's values instead of
                // assigning the source's references.
                this.LSPara = new ZH_StitchGlobal.LineStitchPara(srcShape.LSPara);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyBaseProperty");
            }
        }

        protected bool ReadBaseProperty(BinaryReader reader, string readFileVersion)
        {
            try
            {
                // Versions "1.0", "T1.0" and "T1.1" use the older layout, and "1.1" and "1.11" use
                // the newer one. Any other string, or an exception, gives false, with the reader
                // left wherever it stopped.
                switch (readFileVersion)
                {
                    case "1.0":
                    case "T1.0":
                    case "T1.1":
                        return ReadBaseProperty_1_0(reader, readFileVersion);
                    case "1.1":
                    case "1.11":
                        return ReadBaseProperty_1_1(reader, readFileVersion);
                }
                return false;
            }
            catch { }
            return false;
        }
        private bool ReadBaseProperty_1_0(BinaryReader reader, string readFileVersion)
        {
            try
            {
                // Older layout: colors are three RGB bytes read as opaque, and stitch enums are
                // 16-bit values. Values go through the property setters, so their order matters.
                // FillColor is set before ClosePath is read, so its closed-path branch sees the
                // shape's previous ClosePath, and the stored Filled flag then overrides whatever
                // the setter chose.
                ID = reader.ReadInt32();
                byte r = reader.ReadByte();
                byte g = reader.ReadByte();
                byte b = reader.ReadByte();
                // The PenColor setter writes LSPara.LineColor, but the line color stored further
                // down replaces it. The same happens with FillColor and BSPara.BlockColor.
                PenColor = Color.FromArgb(255, r, g, b);
                PenWidth = reader.ReadInt32();
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                FillColor = Color.FromArgb(255, r, g, b);
                Filled = reader.ReadBoolean();
                ClosePath = reader.ReadBoolean();
                Rotation = reader.ReadInt32();
                // A count of zero reads no entries. Entries are appended to whatever GroupData
                // already holds.
                int GroupCount = reader.ReadInt32();
                for (int i = 0; i < GroupCount; i++)
                {
                    clsGroupData gData = new clsGroupData();
                    gData.GroupID = reader.ReadInt32();
                    gData.Rotation = reader.ReadInt32();
                    float x = reader.ReadSingle();
                    float y = reader.ReadSingle();
                    gData.Center = new PointF(x, y);
                    GroupData.Add(gData);
                }

                BSPara.BlockStitchType = (ZH_StitchGlobal.BlockStitchOptionType)reader.ReadInt16();
                BSPara.StitchDetailType = (ZH_StitchGlobal.BlockStitchDetailType)reader.ReadInt16();
                BSPara.BrandName = reader.ReadString();
                BSPara.ColorName = reader.ReadString();
                BSPara.ColorNo = reader.ReadString();
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                BSPara.BlockColor = Color.FromArgb(255, r, g, b);
                float pX = reader.ReadSingle();
                float pY = reader.ReadSingle();
                BSPara.StartP = new PointF(pX, pY);
                BSPara.StitchAngle = reader.ReadSingle();
                BSPara.StitchLength = reader.ReadSingle();
                BSPara.StitchGauge = reader.ReadSingle();
                BSPara.CrossStitchGauge = reader.ReadSingle();
                BSPara.CrossStitchTime = reader.ReadInt16();

                LSPara.LineStitchType = (ZH_StitchGlobal.LineStitchOptionType)reader.ReadInt16();
                LSPara.BrandName = reader.ReadString();
                LSPara.ColorName = reader.ReadString();
                LSPara.ColorNo = reader.ReadString();
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                LSPara.LineColor = Color.FromArgb(255, r, g, b);
                LSPara.LineStitchLength = reader.ReadSingle();
                LSPara.LineStitchTimes = reader.ReadInt16();
                LSPara.LineZigWidth = reader.ReadSingle();
                LSPara.LineZigDensity = reader.ReadSingle();
                LSPara.LineTripleStitchLength = reader.ReadSingle();
                // Among this method's versions, only "T1.1" has the line style byte at the end.
                if (readFileVersion != "1.0" && readFileVersion != "T1.0")
                {
                    _lineStyle = reader.ReadByte();
                }
                return true;
            }
            catch { return false; }
        }
        private bool ReadBaseProperty_1_1(BinaryReader reader, string readFileVersion)
        {
            try
            {
                // Newer layout: the line style byte follows the pen width, stitch enums are single
                // bytes, and both stitch sets carry start and end points, underlay, motif and
                // further fields.
                ID = reader.ReadInt32();
                float pX, pY;
                byte r, g, b;
                int iCount;
                byte alpha = 255;
                // Version "1.11" adds a pen alpha byte before the pen RGB and a block CenterP
                // after EndP. Version "1.1" has neither, so its pen is opaque.
                if (readFileVersion == "1.11")
                {
                    alpha = reader.ReadByte();
                }
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                // An all-zero ARGB maps to Color.Empty instead of transparent black.
                // WriteBaseProperty writes Color.Empty as four zero bytes, so an empty pen color
                // survives a 1.11 round trip.
                if (alpha == 0 && r == 0 && g == 0 && b == 0)
                {
                    PenColor = Color.Empty;
                }
                else
                {
                    PenColor = Color.FromArgb(alpha, r, g, b);
                }
                PenWidth = reader.ReadInt32();
                _lineStyle = reader.ReadByte();
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                // The fill color has no stored alpha and is always read back opaque.
                FillColor = Color.FromArgb(255, r, g, b);
                Filled = reader.ReadBoolean();
                ClosePath = reader.ReadBoolean();
                Rotation = reader.ReadInt32();
                iCount = reader.ReadInt32();
                for (int i = 0; i < iCount; i++)
                {
                    clsGroupData gData = new clsGroupData();
                    gData.GroupID = reader.ReadInt32();
                    gData.Rotation = reader.ReadInt32();
                    float x = reader.ReadSingle();
                    float y = reader.ReadSingle();
                    gData.Center = new PointF(x, y);
                    GroupData.Add(gData);
                }

                BSPara.BlockStitchType = (ZH_StitchGlobal.BlockStitchOptionType)reader.ReadByte();
                BSPara.StitchDetailType = (ZH_StitchGlobal.BlockStitchDetailType)reader.ReadByte();
                BSPara.BrandName = reader.ReadString();
                BSPara.ColorName = reader.ReadString();
                BSPara.ColorNo = reader.ReadString();
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                BSPara.BlockColor = Color.FromArgb(255, r, g, b);
                pX = reader.ReadSingle();
                pY = reader.ReadSingle();
                BSPara.StartP = new PointF(pX, pY);
                pX = reader.ReadSingle();
                pY = reader.ReadSingle();
                BSPara.EndP = new PointF(pX, pY);
                if (readFileVersion == "1.11")
                {
                    pX = reader.ReadSingle();
                    pY = reader.ReadSingle();
                    BSPara.CenterP = new PointF(pX, pY);
                }
                BSPara.blnUnderlay = reader.ReadBoolean();
                BSPara.UnderlayType = (ZH_StitchGlobal.FillStitchUnderlayType)reader.ReadByte();
                BSPara.UnderlayDense = (ZH_StitchGlobal.FillStitchUnderlayDense)reader.ReadByte();
                BSPara.StitchAngle = reader.ReadSingle();
                BSPara.StitchLength = reader.ReadSingle();
                BSPara.StitchGauge = reader.ReadSingle();
                BSPara.StitchFrequency = reader.ReadInt32();
                BSPara.StitchPullcompensation = reader.ReadDouble();
                BSPara.FeatherSide1 = reader.ReadBoolean();
                iCount = reader.ReadInt32();
                // Feather patterns are int arrays stored one byte per element. A count of zero or
                // less gives an empty array, never null.
                if (iCount > 0)
                {
                    BSPara.FeatherPattern1 = new int[iCount];
                    for (int i = 0; i < iCount; i++)
                    {
                        BSPara.FeatherPattern1[i] = reader.ReadByte();
                    }
                }
                else
                {
                    BSPara.FeatherPattern1 = new int[0];
                }
                BSPara.FeatherName1 = reader.ReadString();
                BSPara.FeatherType1 = reader.ReadByte();
                BSPara.FeatherSide2 = reader.ReadBoolean();
                iCount = reader.ReadInt32();
                if (iCount > 0)
                {
                    BSPara.FeatherPattern2 = new int[iCount];
                    for (int i = 0; i < iCount; i++)
                    {
                        BSPara.FeatherPattern2[i] = reader.ReadByte();
                    }
                }
                else
                {
                    BSPara.FeatherPattern2 = new int[0];
                }
                BSPara.FeatherName2 = reader.ReadString();
                BSPara.FeatherType2 = reader.ReadByte();
                BSPara.FeatherLength1 = reader.ReadSingle();
                BSPara.FeatherLength2 = reader.ReadSingle();
                BSPara.CrossStitchGauge = reader.ReadSingle();
                BSPara.CrossStitchTime = reader.ReadByte();
                BSPara.RadialLength = reader.ReadSingle();
                BSPara.RadialDensity = reader.ReadByte();
                BSPara.CircleGauge = reader.ReadSingle();
                BSPara.CircleLength = reader.ReadSingle();
                BSPara.Motif_w = reader.ReadSingle();
                BSPara.Motif_h = reader.ReadSingle();
                BSPara.n_Motif_w = reader.ReadSingle();
                BSPara.n_Motif_h = reader.ReadSingle();
                BSPara.MotifAngle = reader.ReadSingle();
                BSPara.MotifHDistance = reader.ReadSingle();
                BSPara.MotifVDistance = reader.ReadSingle();
                BSPara.MotifLength = reader.ReadSingle();
                BSPara.MotifOffset = reader.ReadSingle();
                BSPara.Flip_H = reader.ReadByte();
                BSPara.Flip_V = reader.ReadByte();
                // Clearing before the loop keeps points from an earlier state of the parameter
                // object from staying in front of the ones just read.
                BSPara.MotifPath.Clear();
                iCount = reader.ReadInt32();
                for (int i = 0; i < iCount; i++)
                {
                    pX = reader.ReadSingle();
                    pY = reader.ReadSingle();
                    BSPara.MotifPath.Add(new PointF(pX, pY));
                }
                BSPara.MotifName = reader.ReadString();
                BSPara.MotifType = reader.ReadByte();

                LSPara.LineStitchType = (ZH_StitchGlobal.LineStitchOptionType)reader.ReadByte();
                LSPara.BrandName = reader.ReadString();
                LSPara.ColorName = reader.ReadString();
                LSPara.ColorNo = reader.ReadString();
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();
                LSPara.LineColor = Color.FromArgb(255, r, g, b);
                pX = reader.ReadSingle();
                pY = reader.ReadSingle();
                LSPara.StartP = new PointF(pX, pY);
                pX = reader.ReadSingle();
                pY = reader.ReadSingle();
                LSPara.EndP = new PointF(pX, pY);
                LSPara.blnUnderlay = reader.ReadBoolean();
                LSPara.LineStitchLength = reader.ReadSingle();
                LSPara.LineStitchTimes = reader.ReadByte();
                LSPara.LineZigWidth = reader.ReadSingle();
                LSPara.LineZigDensity = reader.ReadSingle();
                LSPara.LineTripleStitchLength = reader.ReadSingle();
                LSPara.Motif_w = reader.ReadSingle();
                LSPara.Motif_h = reader.ReadSingle();
                LSPara.n_Motif_w = reader.ReadSingle();
                LSPara.n_Motif_h = reader.ReadSingle();
                LSPara.LineMotifDistance = reader.ReadSingle();
                LSPara.LineMotifLength = reader.ReadSingle();
                LSPara.Flip_H = reader.ReadByte();
                LSPara.Flip_V = reader.ReadByte();
                // This second motif block is read into LSPara, matching the writer, which took it
                // from LSPara.
                LSPara.MotifPath.Clear();
                iCount = reader.ReadInt32();
                for (int i = 0; i < iCount; i++)
                {
                    pX = reader.ReadSingle();
                    pY = reader.ReadSingle();
                    LSPara.MotifPath.Add(new PointF(pX, pY));
                }
                LSPara.MotifName = reader.ReadString();
                LSPara.MotifType = reader.ReadByte();

                LSPara.EVType = reader.ReadByte();
                LSPara.EVStitchLength = reader.ReadSingle();
                LSPara.EVStrokeRange = reader.ReadSingle();
                LSPara.EVStrokeHeight = reader.ReadSingle();
                LSPara.EVStitchTimes = reader.ReadByte();
                LSPara.EVStrokeTimes = reader.ReadByte();
                LSPara.EVDirection = reader.ReadByte();
                return true;
            }
            catch { return false; }
        }

        protected bool WriteBaseProperty(BinaryWriter writer)
        {
            try
            {
                // Writes the layout that ReadBaseProperty_1_1 reads for "1.11", field for field,
                // including the pen alpha and the block CenterP. The type name comes first and is
                // consumed by ReadShapeObject. No version string is written here. Any exception
                // returns false, with whatever was already written left in the stream.
                writer.Write(GetType().Name);
                writer.Write(ID);
                // Only the pen color keeps its alpha; the fill and stitch colors are stored as RGB
                // only.
                writer.Write(PenColor.A);
                writer.Write(PenColor.R);
                writer.Write(PenColor.G);
                writer.Write(PenColor.B);
                writer.Write(PenWidth);
                writer.Write(_lineStyle);
                writer.Write(FillColor.R);
                writer.Write(FillColor.G);
                writer.Write(FillColor.B);
                writer.Write(Filled);
                writer.Write(ClosePath);
                writer.Write(Rotation);
                writer.Write(GroupData.Count);
                // Each group entry is written as ID, rotation and center X and Y, the order the
                // readers expect.
                for (int i = 0; i < GroupData.Count; i++)
                {
                    writer.Write(GroupData[i].GroupID);
                    writer.Write(GroupData[i].Rotation);
                    writer.Write(GroupData[i].Center.X);
                    writer.Write(GroupData[i].Center.Y);
                }

                // Stitch enums are narrowed to single bytes, so the newer reader reads them with
                // ReadByte.
                writer.Write((byte)BSPara.BlockStitchType);
                writer.Write((byte)BSPara.StitchDetailType);
                writer.Write(BSPara.BrandName);
                writer.Write(BSPara.ColorName);
                writer.Write(BSPara.ColorNo);
                writer.Write(BSPara.BlockColor.R);
                writer.Write(BSPara.BlockColor.G);
                writer.Write(BSPara.BlockColor.B);
                writer.Write((float)BSPara.StartP.X);
                writer.Write((float)BSPara.StartP.Y);
                writer.Write((float)BSPara.EndP.X);
                writer.Write((float)BSPara.EndP.Y);
                writer.Write((float)BSPara.CenterP.X);
                writer.Write((float)BSPara.CenterP.Y);
                writer.Write(BSPara.blnUnderlay);
                writer.Write((byte)BSPara.UnderlayType);
                writer.Write((byte)BSPara.UnderlayDense);
                writer.Write((float)BSPara.StitchAngle);
                writer.Write((float)BSPara.StitchLength);
                writer.Write((float)BSPara.StitchGauge);
                writer.Write((int)BSPara.StitchFrequency);
                writer.Write(BSPara.StitchPullcompensation);
                writer.Write(BSPara.FeatherSide1);
                // The length is written first so the reader knows how many bytes follow. Each int
                // element is cast to byte, which keeps only the low byte, so values are expected
                // to lie in 0..255.
                writer.Write(BSPara.FeatherPattern1.Length);
                for (int i = 0; i < BSPara.FeatherPattern1.Length; i++)
                {
                    writer.Write((byte)BSPara.FeatherPattern1[i]);
                }
                writer.Write(BSPara.FeatherName1);
                writer.Write((byte)BSPara.FeatherType1);
                writer.Write(BSPara.FeatherSide2);
                writer.Write(BSPara.FeatherPattern2.Length);
                for (int i = 0; i < BSPara.FeatherPattern2.Length; i++)
                {
                    writer.Write((byte)BSPara.FeatherPattern2[i]);
                }
                writer.Write(BSPara.FeatherName2);
                writer.Write((byte)BSPara.FeatherType2);
                writer.Write(BSPara.FeatherLength1);
                writer.Write(BSPara.FeatherLength2);
                writer.Write((float)BSPara.CrossStitchGauge);
                writer.Write((byte)BSPara.CrossStitchTime);
                writer.Write((float)BSPara.RadialLength);
                writer.Write((byte)BSPara.RadialDensity);
                writer.Write((float)BSPara.CircleGauge);
                writer.Write((float)BSPara.CircleLength);
                writer.Write((float)BSPara.Motif_w);
                writer.Write((float)BSPara.Motif_h);
                writer.Write((float)BSPara.n_Motif_w);
                writer.Write((float)BSPara.n_Motif_h);
                writer.Write((float)BSPara.MotifAngle);
                writer.Write((float)BSPara.MotifHDistance);
                writer.Write((float)BSPara.MotifVDistance);
                writer.Write((float)BSPara.MotifLength);
                writer.Write((float)BSPara.MotifOffset);
                writer.Write((byte)BSPara.Flip_H);
                writer.Write((byte)BSPara.Flip_V);
                // BSPara.MotifPath is written here and LSPara.MotifPath is written further down.
                // The "1.1" reader loads each block back into its own parameter set. Any change to
                // the order of fields on either side must be mirrored on the other.
                writer.Write(BSPara.MotifPath.Count);
                for (int i = 0; i < BSPara.MotifPath.Count; i++)
                {
                    writer.Write(BSPara.MotifPath[i].X);
                    writer.Write(BSPara.MotifPath[i].Y);
                }
                writer.Write(BSPara.MotifName);
                writer.Write((byte)BSPara.MotifType);

                writer.Write((byte)LSPara.LineStitchType);
                writer.Write(LSPara.BrandName);
                writer.Write(LSPara.ColorName);
                writer.Write(LSPara.ColorNo);
                writer.Write(LSPara.LineColor.R);
                writer.Write(LSPara.LineColor.G);
                writer.Write(LSPara.LineColor.B);
                writer.Write((float)LSPara.StartP.X);
                writer.Write((float)LSPara.StartP.Y);
                writer.Write((float)LSPara.EndP.X);
                writer.Write((float)LSPara.EndP.Y);
                writer.Write((bool)LSPara.blnUnderlay);
                writer.Write((float)LSPara.LineStitchLength);
                writer.Write((byte)LSPara.LineStitchTimes);
                writer.Write((float)LSPara.LineZigWidth);
                writer.Write((float)LSPara.LineZigDensity);
                writer.Write((float)LSPara.LineTripleStitchLength);
                writer.Write((float)LSPara.Motif_w);
                writer.Write((float)LSPara.Motif_h);
                writer.Write((float)LSPara.n_Motif_w);
                writer.Write((float)LSPara.n_Motif_h);
                writer.Write((float)LSPara.LineMotifDistance);
                writer.Write((float)LSPara.LineMotifLength);
                writer.Write((byte)LSPara.Flip_H);
                writer.Write((byte)LSPara.Flip_V);
                writer.Write((int)LSPara.MotifPath.Count);
                for (int i = 0; i < LSPara.MotifPath.Count; i++)
                {
                    writer.Write((float)LSPara.MotifPath[i].X);
                    writer.Write((float)LSPara.MotifPath[i].Y);
                }
                writer.Write((string)LSPara.MotifName);
                writer.Write((byte)LSPara.MotifType);

                writer.Write((byte)LSPara.EVType);
                writer.Write((float)LSPara.EVStitchLength);
                writer.Write((float)LSPara.EVStrokeRange);
                writer.Write((float)LSPara.EVStrokeHeight);
                writer.Write((byte)LSPara.EVStitchTimes);
                writer.Write((byte)LSPara.EVStrokeTimes);
                writer.Write((byte)LSPara.EVDirection);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region static function

        public static GraphicShape ReadShapeObject(BinaryReader reader)
        {
            try
            {
                // Reads the type name written by WriteBaseProperty and returns a new, empty
                // instance of that class. No properties are read here; the next bytes begin with
                // the ID that ReadBaseProperty expects. An unknown name shows an error box and
                // returns null, and any exception also returns null.
                string typeName = reader.ReadString();
                GraphicShape shapeObj = null;
                switch (typeName)
                {
                    case "shapeRectangle":
                        shapeObj = new shapeRectangle();
                        break;
                    case "shapeEllipse":
                        shapeObj = new shapeEllipse();
                        break;
                    case "shapeBlocks":
                        shapeObj = new shapeBlocks();
                        break;
                    case "shapeTextDesign":
                        shapeObj = new shapeTextDesign();
                        break;
                    case "shapeImage":
                        shapeObj = new shapeImage();
                        break;
                    case "shapeGroup":
                        shapeObj = new shapeGroup();
                        break;
                    case "shapeLine":
                        shapeObj = new shapeLine();
                        break;
                    case "shapePolyline":
                        shapeObj = new shapePolyline();
                        break;
                    case "shapeCurve":
                        shapeObj = new shapeCurve();
                        break;
                    case "shapeBezier":
                        shapeObj = new shapeBezier();
                        break;
                    case "shapeStitch":
                        shapeObj = new shapeStitch();
                        break;
                    case "shapePolygon":
                        shapeObj = new shapePolygon();
                        break;
                    case "shapeStar":
                        shapeObj = new shapeStar();
                        break;
                    case "shapeTriangle":
                        shapeObj = new shapeTriangle();
                        break;
                    case "shapeRhombus":
                        shapeObj = new shapeRhombus();
                        break;
                    case "shapeHeart":
                        shapeObj = new shapeHeart();
                        break;
                    case "shapeShield1":
                        shapeObj = new shapeShield1();
                        break;
                    case "shapeShield2":
                        shapeObj = new shapeShield2();
                        break;
                    case "shapeFontBlock":
                        shapeObj = new shapeFontBlock();
                        break;
                    case "shapePentagon":
                        shapeObj = new shapePentagon();
                        break;
                    case "shapeDart":
                        shapeObj = new shapeDart();
                        break;
                    case "shapeWater":
                        shapeObj = new shapeWater();
                        break;
                    case "shapeOutline":
                        shapeObj = new shapeOutline();
                        break;
                    case "shapeMotifLines":
                        shapeObj = new shapeMotifLines();
                        break;
                    case "shapeTextPattern":
                        shapeObj = new shapeTextPattern();
                        break;
                    case "shapeFontOutline":
                        shapeObj = new shapeFontOutline();
                        break;
                    case "shapeFontSkLine":
                        shapeObj = new shapeFontSkLine();
                        break;
                    case "shapeFontSkCurve":
                        shapeObj = new shapeFontSkCurve();
                        break;
                    default:
                        MessageBox.Show("Object < " + typeName + " > can't read !", "Read", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                }
                return shapeObj;
            }
            catch { return null; }
        }

        public PointF Transform(PointF XYIn)
        {
            PointF Pt = new PointF(XYIn.X, XYIn.Y);
            // Maps a point from the shape's unrotated frame to its drawn position: first the shape
            // rotation about Center, then each non-zero group rotation in list order. Example:
            // with Rotation 90 and one group entry of 30, the point turns by 90 about Center and
            // then by 30 about that group's center.
            Pt = GeoMath.Rotate(XYIn, Center, Rotation);
            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Pt = GeoMath.Rotate(Pt, GroupData[i].Center, GroupData[i].Rotation);
                }
            }
            return Pt;
        }

        public PointF Transform(float x, float y)
        {
            // Same mapping as the PointF overload, taking the coordinates separately.
            PointF Pt = new PointF(x, y);
            Pt = GeoMath.Rotate(Pt, Center, Rotation);
            for (int i = 0; i < GroupData.Count; i++)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Pt = GeoMath.Rotate(Pt, GroupData[i].Center, GroupData[i].Rotation);
                }
            }
            return Pt;
        }

        public PointF ReTransform(PointF XYIn)
        {
            // Inverse of Transform. Group rotations are undone from the last entry to the first
            // with negated angles, then the shape rotation is undone about Center. For the example
            // above, the point turns by -30 about the group center and then by -90 about Center.
            PointF Pt = new PointF(XYIn.X, XYIn.Y);
            for (int i = GroupData.Count - 1; i >= 0; i--)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Pt = GeoMath.Rotate(Pt, GroupData[i].Center, -GroupData[i].Rotation);
                }
            }
            Pt = GeoMath.Rotate(Pt, Center, -Rotation);
            return Pt;
        }

        public PointF ReTransform(float x, float y)
        {
            // Same inverse as the PointF overload, taking the coordinates separately.
            PointF Pt = new PointF(x, y);
            for (int i = GroupData.Count - 1; i >= 0; i--)
            {
                if (GroupData[i].Rotation != 0)
                {
                    Pt = GeoMath.Rotate(Pt, GroupData[i].Center, -GroupData[i].Rotation);
                }
            }
            Pt = GeoMath.Rotate(Pt, Center, -Rotation);
            return Pt;
        }
        #endregion
    }
}
