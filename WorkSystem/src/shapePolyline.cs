/*
 * Holds, edits and draws a polyline whose vertices live in PointList. Draw builds a GraphicsPath
 * from the points, rotates it by the shape's own Rotation and then by each group rotation, and
 * only then applies ZoomTranslate. When bShowOverlap is set, Draw instead paints the cached
 * SegmentList, which NewSizeData rebuilds through GenerateLineSegment whenever bBuildOverlap is
 * set. NewPoint and DeletePoint change PointList and return the stitch points involved along with
 * the index used, which the Undo and Redo methods later reinsert or remove at that same index.
 * ReadMKFFile and WriteMKFFile store colour, rotation and points, dividing by the real scale on
 * write and multiplying on read, with Y negated both ways.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
	public class shapePolyline : shapeLine //GraphicShape
	{
		/// <summary>
		/// Display switches set by the Set*Visible methods: bShowNeedle marks each vertex in
		/// DrawPoints (only when EditMode is 0), and bShowIdx and bShowData add index labels and
		/// scaled coordinates.
		/// </summary>
		internal bool bShowNeedle;
		internal bool bShowIdx;
		internal bool bShowData;
		/// <summary>
		/// When true, every NewSizeData call rebuilds SegmentList, so the overlap view follows
		/// point edits.
		/// </summary>
		internal bool bBuildOverlap;
		/// <summary>
		/// Switches Draw from the normal path to per-segment lines coloured by layer.
		/// </summary>
		internal bool bShowOverlap;

		public override Int32 HandleCount
		{
			get
			{
				// In edit mode every vertex is its own handle.
				if (EditMode > 0)
					return PointList.Count;
				else
				{
					// With more than two points the shape uses the eight bounding-box handles,
					// plus a ninth rotation handle when CanRotate is set.
					if (PointList.Count > 2)
					{
						if (CanRotate)
							return 9;
						else
							return 8;
					}
					else
					{
						// Reading this property has a side effect: a two-point line outside any
						// group is forced into edit mode, so its two vertices become the handles.
						if (GroupData.Count == 0)
							EditMode = 1;
						return PointList.Count;
					}
				}
			}
		}

		/// <summary>
		/// Holds up to six per-layer colours for the overlap view, indexed by a segment's LayNum
		/// minus one and filled by SetOverlapColor.
		/// </summary>
		private Color[] _OverlapColor = new Color[6];
		/// <summary>
		/// Segments derived from PointList by GeoMath.GetPathSegmentList. They are read only by the
		/// overlap branch of Draw and replaced only by GenerateLineSegment.
		/// </summary>
		private List<CommonLib.clsLineSegment> SegmentList = new List<clsLineSegment>();

		#region Object Functions

		public shapePolyline()
		{
			Initialize();
		}

		/// <summary>
		/// Starts with exactly two points. toolPolyLine passes a second point one unit away, which
		/// then follows the mouse.
		/// </summary>
		public shapePolyline(float x1, float y1, float x2, float y2,
						Color lineColor, int lineWidth, bool bClosePath)
		{
			Initialize();
			PointList.Add(new PointF(x1, y1));
			PointList.Add(new PointF(x2, y2));
			PenColor = lineColor;
			PenWidth = lineWidth;
			ClosePath = bClosePath;

			// SizeRectangle is computed after the points exist, because it is derived from
			// PointList.
			SizeRectangle = GetSizeRectangle(PointList);
		}

		public shapePolyline(List<PointF> PtsList,
			Color lineColor, int lineWidth, bool bClosePath)
		{
			Initialize();
			// CreatePoints clears PointList and adds each point from the argument, so the caller's
			// list is not kept by the shape.
			CreatePoints(PtsList);
			PenColor = lineColor;
			PenWidth = lineWidth;
			ClosePath = bClosePath;

			SizeRectangle = GetSizeRectangle(PointList);
		}

		#endregion

		#region Drawing
		/// <summary>
		/// Constructors call this before adding any points; polylines start editable, closable and
		/// unfilled.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			CanEdit = true;
			CanClosePath = true;
			Filled = false;
		}

		public override GraphicShape Clone()
		{
			shapePolyline copy = new shapePolyline();
			copy.CopyProperty(this);

			return copy;
		}

		public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
		{
			try
			{
				if (!Visible)
					return;

				g.SmoothingMode = SmoothingMode.AntiAlias;
				#region pen & brush
				Pen pen = new Pen(PenColor, PenWidth);
				if (myDashPattern != null)
					pen.DashPattern = myDashPattern;
				else
					pen.DashStyle = (DashStyle)_lineStyle;
				pen.StartCap = pen.EndCap = System.Drawing.Drawing2D.LineCap.Round;
				// An empty PenColor is drawn as a dark-gray dashed line, so the shape stays
				// visible.
				if (PenColor.Equals(Color.Empty))
				{
					pen.Color = Color.DarkGray;
					pen.DashStyle = DashStyle.Dash;
				}
				var fillbrush = new SolidBrush(FillColor);
				#endregion
				if (!bShowOverlap)
				{
					#region draw normal
					var path = new GraphicsPath();
					path.AddLines(PointList.ToArray());
					if (ClosePath)
						path.CloseFigure();
					// Own rotation turns the path about the centre of its unrotated bounds. Each
					// group rotation then follows in list order, about that group's Center.
					if (Rotation != 0)		// transfrom rotation
					{
						RectangleF Bounds = path.GetBounds();
						Matrix tranform = new Matrix();
						PointF ptCenter = new PointF(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);
						tranform.RotateAt(Rotation, ptCenter, MatrixOrder.Append);
						path.Transform(tranform);
					}
					for (int i = 0; i < GroupData.Count; i++)
					{
						if (GroupData[i].Rotation != 0)
						{
							Matrix tranform = new Matrix();
							tranform.RotateAt(GroupData[i].Rotation, GroupData[i].Center, MatrixOrder.Append);
							path.Transform(tranform);
						}
					}
					// ZoomTranslate maps the path to the screen only after all rotations, so the
					// rotation centres are data coordinates.
					ZoomTranslate(path, ZoomFactor, Pan);
					if (Filled)
						g.FillPath(fillbrush, path);
					g.DrawPath(pen, path);	// Draw content
					path.Dispose();
					#endregion
				}
				else
				{
					#region draw overlap
					// Overlap view: each segment end is scaled by ZoomFactor and offset by Pan by
					// hand, since no GraphicsPath is used here.
					PointF Pt1 = new PointF(0, 0);
					PointF Pt2 = new PointF(0, 0);
					for (int i = 0; i < SegmentList.Count; i++)
					{
						Pt1.X = SegmentList[i].P1.X * ZoomFactor + Pan.X;
						Pt1.Y = SegmentList[i].P1.Y * ZoomFactor + Pan.Y;
						Pt2.X = SegmentList[i].P2.X * ZoomFactor + Pan.X;
						Pt2.Y = SegmentList[i].P2.Y * ZoomFactor + Pan.Y;
						// A LayNum from 1 to 6 picks a configured colour at width 2. Higher layers
						// fall back to PenColor at width 4; for example, LayNum 3 gives idx 2,
						// which is _OverlapColor[2].
						int idx = SegmentList[i].LayNum - 1;
						if (idx < _OverlapColor.Length)
						{
							pen.Color = _OverlapColor[idx];
							pen.Width = 2;
						}
						else
						{
							pen.Color = PenColor;
							pen.Width = 4;
						}
						g.DrawLine(pen, Pt1, Pt2);
					}
					#endregion
				}
				fillbrush.Dispose();
				// The arrow head sits on the last vertex and points along the last segment. It
				// reuses the pen, so in overlap mode it takes the colour and width set for the
				// last segment.
				if (bDrawArrow)
				{
					PointF Pt1 = PointList[PointList.Count - 2];
					PointF Pt2 = PointList[PointList.Count - 1];
					Pt1.X = Pt1.X * ZoomFactor + Pan.X;
					Pt1.Y = Pt1.Y * ZoomFactor + Pan.Y;
					Pt2.X = Pt2.X * ZoomFactor + Pan.X;
					Pt2.Y = Pt2.Y * ZoomFactor + Pan.Y;
					PointF Pt3 = new PointF(0, 0);
					PointF Pt4 = new PointF(0, 0);
					GeoMath.GetArrow2Points(Pt1, Pt2, 40f, 12f, ref Pt3, ref Pt4);
					g.DrawLine(pen, Pt2, Pt3);
					g.DrawLine(pen, Pt2, Pt4);
				}
				pen.Dispose();
			}
			catch { }
		}

		public override void DrawPoints(Graphics g, float ZoomFactor, PointF Pan,
			float RealScaleX, float RealScaleY,
			float DpiScaleX, float DpiScaleY,
			Font IndexFont, Color IndexColor, Font DataFont, Color DataColor)
		{
			if (!Visible)
				return;
			PointF CenterPt;
			// Needle markers appear only outside edit mode. Each vertex goes through GetPointXY so
			// the marker follows the rotations, then it is scaled and drawn as a circle of size 3
			// + PenWidth.
			if ((EditMode == 0) && (bShowNeedle))
			{
				#region draw center points
				SolidBrush brush = new SolidBrush(Color.Blue);
				for (int i = 0; i < PointList.Count; i++)
				{
					// GetPointXY is 1-based, so i + 1 addresses PointList[i]. Its return value is
					// the rotated point; the out value is the unrotated one.
					PointF UnRotatePt = GetPointXY(i + 1, out CenterPt);
					UnRotatePt.X = UnRotatePt.X * ZoomFactor + Pan.X;
					UnRotatePt.Y = UnRotatePt.Y * ZoomFactor + Pan.Y;
					RectangleF rec = new RectangleF(UnRotatePt.X - (PenWidth + 1.5f), UnRotatePt.Y - (PenWidth + 1.5f), 3 + PenWidth, 3 + PenWidth);
					g.FillEllipse(brush, rec);
					g.DrawEllipse(Pens.Black, rec);
				}
				brush.Dispose();
				#endregion
			}
			if (bShowIdx || bShowData)
			{
				#region draw index & data
				Font fntIndex = IndexFont;
				Brush brushIndex = new SolidBrush(IndexColor);
				// Label offsets scale the font size and height by DPI. The index label goes two
				// widths left of the vertex and 1.3 heights above it.
				float IdxWidth = fntIndex.Size * DpiScaleX;
				float IdxHeight = fntIndex.Height * DpiScaleY;
				Font fntData = DataFont;
				Brush brushData = new SolidBrush(DataColor);
				float DataWidth = fntData.Size * DpiScaleX;
				float DataHeight = fntData.Height * DpiScaleY;
				for (int i = 0; i < _indexData.Count; i++)
				{
					clsIndexData id = (clsIndexData)_indexData[i];
					// Each label anchors at the first vertex of a group of coincident vertices
					// built by AddIndexList. IdxList holds 1-based vertex numbers.
					PointF Pt = GetPointXY(id.IdxList[0], out CenterPt);
					Pt.X = Pt.X * ZoomFactor + Pan.X;
					Pt.Y = Pt.Y * ZoomFactor + Pan.Y;
					if (bShowIdx)
					{
						PointF IdxPt = new PointF(Pt.X - 2f * IdxWidth, Pt.Y - 1.3f * IdxHeight);
						g.DrawString("(" + id.IndexStr + ")", fntIndex, brushIndex, IdxPt);
					}
					if (bShowData)
					{
						// Displayed values divide the stored point by the real scale and by 100,
						// negating Y so that up is positive. For example, X = 500 with RealScaleX
						// = 5 shows "X: 1.0".
						float DataX = (float)id.Pt.X / RealScaleX * 0.01f;
						float DataY = -(float)id.Pt.Y / RealScaleY * 0.01f;
						PointF Pc = new PointF(Pt.X + DataWidth, Pt.Y - DataHeight);
						g.DrawString("X: " + DataX.ToString("0.0#"), fntData, brushData, Pc);
						// The Y line is drawn 0.7 of a data-font height below the X line.
						Pc.Y = Pc.Y + DataHeight * 0.7f;
						g.DrawString("Y: " + DataY.ToString("0.0#"), fntData, brushData, Pc);
					}
				}
				#endregion
			}
		}

		public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
		{
			try
			{
				// The preview draws PresetList as a dashed gray outline, only while presetting or
				// preset-resizing.
				if (!(bPresetting || bPresettingResize))
					return;

				g.SmoothingMode = SmoothingMode.AntiAlias;
				Pen pen = new Pen(Color.Gray);
				pen.DashPattern = WorkArea.DashPattern1;
				pen.LineJoin = LineJoin.MiterClipped;
				var path = new GraphicsPath();
				path.AddLines(PresetList.ToArray());
				if (ClosePath)
					path.CloseFigure();
				if (_presetRotation != 0)
				{
					Matrix tranform = new Matrix();
					// While presetting, the rotation is _presetRotation about the preview's own
					// bounds centre. While resizing, the shape's Rotation about Center is used
					// instead, even though the test above checks _presetRotation.
					if (bPresetting)
					{
						RectangleF Bounds = path.GetBounds();
						PointF ptCenter = new PointF(Bounds.Left + Bounds.Width / 2, Bounds.Top + Bounds.Height / 2);
						tranform.RotateAt(_presetRotation, ptCenter, MatrixOrder.Append);
					}
					else
						tranform.RotateAt(Rotation, Center, MatrixOrder.Append);
					path.Transform(tranform);
				}
				ZoomTranslate(path, ZoomFactor, Pan);
				g.DrawPath(pen, path);	// Draw content
				path.Dispose();
				pen.Dispose();
			}
			catch { }
		}

		public override void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan)
		{
			try
			{
				// Draws dashed red rubber lines from each edited vertex's new position in
				// _editPointList to its unedited neighbours. _editIdxList and _editPointList are
				// matched by position.
				if (!bEditPoint)
					return;
				if (_editIdxList.Count == 0)
					return;

				g.SmoothingMode = SmoothingMode.AntiAlias;
				Pen pen = new Pen(System.Drawing.Color.Red);
				pen.DashPattern = WorkArea.DashPattern1;
				pen.LineJoin = LineJoin.MiterClipped;
				GraphicsPath path = new GraphicsPath();
				bool bDraw;
				for (int i = 0; i < _editIdxList.Count; i++)
				{
					int p = _editIdxList[i];
					PointF p1 = _editPointList[i];
					if (p > 0)
					{
						bDraw = true;
						// The edge to the previous vertex is skipped when that vertex is also
						// being edited. Only the previous list entry is checked, so edited indices
						// are expected in ascending order.
						if (i > 0 && (p - 1) == _editIdxList[i - 1])
							bDraw = false;
						if (bDraw)
							path.AddLine(PointList[p - 1], p1);
					}
					else
					{
						// On a closed path, vertex 0 links back to the last vertex. That edge is
						// skipped when the next edited index is the last vertex; for example,
						// editing {0, 3} on four points draws neither wrap edge twice.
						if (ClosePath && PointList.Count > 2)
						{
							bDraw = true;
							if (i == 0 && _editIdxList.Count > 1)
								if (_editIdxList[i + 1] == (PointList.Count - 1))
									bDraw = false;
							if (bDraw)
								path.AddLine(PointList[PointList.Count - 1], p1);
						}
					}
					// StartFigure keeps each edge a separate figure, so edges from different
					// vertices are not joined into one polyline.
					path.StartFigure();
					if (p < PointList.Count - 1)
					{
						bDraw = true;
						if (i < _editIdxList.Count - 1 && (p + 1) == _editIdxList[i + 1])
							bDraw = false;
						if (bDraw)
							path.AddLine(p1, PointList[p + 1]);
					}
					else
					{
						// The last vertex of a closed path links forward to vertex 0, unless the
						// previous edited index is 0.
						if (ClosePath && PointList.Count > 2)
						{
							bDraw = true;
							if (i > 0 && _editIdxList[i - 1] == 0)
								bDraw = false;
							if (bDraw)
								path.AddLine(p1, PointList[0]);
						}
					}
					path.StartFigure();
				}
				// This rotation uses only Center and Rotation; group rotations are not applied to
				// the edit preview.
				if (Rotation != 0)		// transfrom rotation
				{
					Matrix tranform = new Matrix();
					tranform.RotateAt(Rotation, Center, MatrixOrder.Append);
					path.Transform(tranform);
				}
				ZoomTranslate(path, ZoomFactor, Pan);
				g.DrawPath(pen, path);
				path.Dispose();
				pen.Dispose();
			}
			catch { }
		}

		public override Cursor GetHandleCursor(int HandleNo, Cursor[] UDCursor)
		{
			// UDCursor[1] is shown while editing vertices, and UDCursor[2] for handle 9, the
			// rotation handle.
			if (EditMode > 0)
				return UDCursor[1];
			if (HandleNo == 9)
				return UDCursor[2];
			if ((HandleNo > 9 || HandleNo < 1) || (CanResize == false))
				return Cursors.Default;
			// Opposite box handles (1 and 5, 2 and 6, 3 and 7, 4 and 8) share a cursor. Each
			// 45-degree rotation sector shifts the mapping by one step; for example, Rotation 45
			// makes handles 1 and 5 use SizeNS. Angles from 67.5 to 112.5 and from 247.5 to 292.5
			// fall to the final else.
			if ((Rotation > 337.5 || Rotation < 22.5) || (Rotation > 167.5 && Rotation < 202.5))
			{
				switch (HandleNo)
				{
					case 1:
					case 5:
						return Cursors.SizeNWSE;
					case 2:
					case 6:
						return Cursors.SizeNS;
					case 3:
					case 7:
						return Cursors.SizeNESW;
					case 4:
					case 8:
						return Cursors.SizeWE;
				}
			}
			else if ((Rotation > 22.5 && Rotation < 67.5) || (Rotation > 202.5 && Rotation < 247.5))
			{
				switch (HandleNo)
				{
					case 1:
					case 5:
						return Cursors.SizeNS;
					case 2:
					case 6:
						return Cursors.SizeNESW;
					case 3:
					case 7:
						return Cursors.SizeWE;
					case 4:
					case 8:
						return Cursors.SizeNWSE;
				}
			}
			else if ((Rotation > 292.5 && Rotation < 337.5) || (Rotation > 112.5 && Rotation < 167.5))
			{
				switch (HandleNo)
				{
					case 1:
					case 5:
						return Cursors.SizeWE;
					case 2:
					case 6:
						return Cursors.SizeNWSE;
					case 3:
					case 7:
						return Cursors.SizeNS;
					case 4:
					case 8:
						return Cursors.SizeNESW;
				}
			}
			else
			{
				switch (HandleNo)
				{
					case 1:
					case 5:
						return Cursors.SizeNESW;
					case 2:
					case 6:
						return Cursors.SizeWE;
					case 3:
					case 7:
						return Cursors.SizeNWSE;
					case 4:
					case 8:
						return Cursors.SizeNS;
				}
			}
			return Cursors.Default;
		}
		#endregion

		#region Functions
		public override void NewSizeData()
		{
			base.NewSizeData();

			// The overlap segments are rebuilt only when enabled, after the base class has
			// recomputed its size data.
			if (bBuildOverlap)
				GenerateLineSegment();
		}

		public override Boolean CloseObjectPath(Boolean bClosed)
		{
			// Returns true only when the closed state actually changes.
			if (ClosePath == bClosed)
				return false;
			else
			{
				// A change requested on fewer than three points forces the path open and unfilled
				// and reports no change.
				if (PointList.Count < 3)
				{
					ClosePath = false;
					Filled = false;
					ResetAreaRegion();
					return false;
				}
			}
			// Opening a path also clears Filled, because an open outline has no area to fill.
			if (bClosed == false)
				Filled = false;
			ClosePath = bClosed;
			SizeRectangle = GetSizeRectangle(PointList);
			ResetAreaRegion();
			return true;
		}

		public override void Move(float dx, float dy)
		{
			base.Move(dx, dy);
			// Moving invalidates any vertex edit selection; every point edit here also resets
			// _editIdx to -1.
			_editIdx = -1;
		}

		/// <summary>
		/// 在影像路徑物件上，加入新的路徑點
		/// </summary>
		/// <param name="Pt"></param>
		/// <param name="PointIndex"></param>
		/// <returns></returns>
		public override List<clsStitchPoint> NewPoint(PointF Pt, ref int PointIndex)
		{
			PointF p = new PointF();
			float Dis = 999999;
			int iIndex = 0;
			List<clsStitchPoint> AddList = new List<clsStitchPoint>();
			try
			{
				// The click is unrotated by -Rotation about Center, so it is compared in the same
				// frame as PointList.
				if (Rotation != 0)		// transfrom rotation
					Pt = CommonLib.GeoMath.Rotate(Pt, Center, -Rotation);
				bool bAttouch = true;
				// Searches for the nearest segment or vertex. A perpendicular foot inside segment
				// i-1..i gives insertion index i, between those two vertices. Otherwise the nearer
				// end vertex is the candidate; if that is the last vertex, bAttouch turns false
				// and stays false, so the point is appended.
				for (int i = 1; i < PointList.Count; i++)
				{
					float k = CommonLib.GeoMath.PointToLineDistance(Pt, PointList[i - 1], PointList[i], ref p);
					if (CommonLib.GeoMath.IsPointInsideLine(p, PointList[i - 1], PointList[i]))
					{
						if (k < Dis)
						{
							iIndex = i;
							Dis = k;
						}
					}
					else
					{
						float Dis1 = CommonLib.GeoMath.PointsDistance(Pt, PointList[i - 1]);
						if (Dis1 < Dis)
						{
							iIndex = i - 1;
							Dis = Dis1;
						}
						Dis1 = CommonLib.GeoMath.PointsDistance(Pt, PointList[i]);
						if (Dis1 < Dis)
						{
							iIndex = i;
							Dis = Dis1;
						}
						// For example, with points (0,0),(10,0): a click at (5,3) inserts at index
						// 1, while a click at (15,0) is nearest the last vertex and is appended.
						if (iIndex == PointList.Count - 1)
							bAttouch = false;
					}
				}
				// On a closed path, a closing edge nearer than every other candidate also appends,
				// which places the point between the last and first vertices.
				if (ClosePath)
				{
					float k = CommonLib.GeoMath.PointToLineDistance(Pt, PointList[PointList.Count - 1], PointList[0], ref p);
					if (CommonLib.GeoMath.IsPointInsideLine(p, PointList[PointList.Count - 1], PointList[0]) && k < Dis)
						bAttouch = false;
				}
				if (bAttouch)
				{
					// PointIndex reports where the point went, so UndoAddPoint and RedoAddPoint
					// can use the same index.
					PointIndex = iIndex;
					PointList.Insert(iIndex, Pt);
				}
				else
				{
					PointIndex = PointList.Count;
					PointList.Add(Pt);
				}
				clsStitchPoint sp = new clsStitchPoint(CodeTypes.Stitch, Pt);
				AddList.Add(sp);

				NewSizeData();
				ResetAreaRegion();
			}
			catch
			{
				// An empty list tells the caller that nothing was added.
				AddList.Clear();
			}
			_editIdx = -1;
			return AddList;
		}

		/// <summary>
		/// Undo Add Last Point
		/// </summary>
		/// <param name="PtIdx"></param>
		/// <param name="AddList"></param>
		public override void UndoAddPoint(int PtIdx, List<clsStitchPoint> AddList)
		{
			if (AddList.Count > 0)
			{
				// Removes AddList.Count points, all at PtIdx, which expects them to sit together
				// starting at that index. Clearing AreaPath drops the cached area shape.
				for (int i = 0; i < AddList.Count; i++)
					PointList.RemoveAt(PtIdx);
				NewSizeData();
				AreaPath = null;
			}
		}

		/// <summary>
		/// Redo Add Last Point
		/// </summary>
		/// <param name="PtIdx"></param>
		/// <param name="AddList"></param>
		public override void RedoAddPoint(int PtIdx, List<clsStitchPoint> AddList)
		{
			if (AddList.Count > 0)
			{
				bool bInside;
				// An index at or past the end means the points were appended, so they are appended
				// again.
				if (PtIdx < PointList.Count)
					bInside = true;
				else
					bInside = false;
				for (int i = 0; i < AddList.Count; i++)
				{
					// Inserting each entry at the same PtIdx puts later entries before earlier
					// ones; NewPoint returns a single point, so order does not arise there.
					if (bInside)
						PointList.Insert(PtIdx, AddList[i].Pt);
					else
						PointList.Add(AddList[i].Pt);
				}
				
				NewSizeData();
				AreaPath = null;
			}
		}

		/// <summary>
		/// 在影像路徑物件上，刪除路徑點
		/// </summary>
		/// <param name="PointIndex"></param>
		/// <returns></returns>
		public override List<clsStitchPoint> DeletePoint(ref int PointIndex)
		{
			List<clsStitchPoint> DeleteList = new List<clsStitchPoint>();
			try
			{
				// Deletion keeps at least two points on an open path and three on a closed one;
				// otherwise an empty list is returned.
				if ((ClosePath == false && PointCount > 2) || (ClosePath == true && PointCount > 3))
				{
					if (PointCount > PointIndex)
					{
						clsStitchPoint sp = new clsStitchPoint(CodeTypes.Stitch, PointList[PointIndex]);
						DeleteList.Add(sp);
						// PresetList is trimmed only while it runs parallel to PointList, so both
						// keep matching indices.
						if (PresetList.Count == PointList.Count)
							PresetList.RemoveAt(PointIndex);
						PointList.RemoveAt(PointIndex);

						// This is reachable only from an open path with three points, and it also
						// stops the path from being closed later.
						if (PointList.Count == 2)
						{
							ClosePath = false;
							CanClosePath = false;
						}
						NewSizeData();
						AreaPath = null;
					}
				}
			}
			catch
			{
				DeleteList.Clear();
			}
			_editIdx = -1;
			return DeleteList;
		}
		/// <summary>
		/// Undo Delete Last Point
		/// </summary>
		public override void UndoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
		{
			if (DeleteList.Count > 0)
			{
				// Only the first stored point is restored, matching the single point DeletePoint
				// records.
				PointF Pt = new PointF(DeleteList[0].Pt.X, DeleteList[0].Pt.Y);
				if (PtIdx < PointList.Count)
					PointList.Insert(PtIdx, Pt);
				else
					PointList.Add(Pt);
				NewSizeData();
				AreaPath = null;
			}
		}

		/// <summary>
		/// Redo Delete Last Point
		/// </summary>
		public override void RedoDeletePoint(int PtIdx, List<clsStitchPoint> DeleteList)
		{
			if (DeleteList.Count > 0)
			{
				PointList.RemoveAt(PtIdx);
				NewSizeData();
				AreaPath = null;
			}
		}

		internal override void SetIndexVisible(bool bVisible)
		{
			bShowIdx = bVisible;
		}
		internal override void SetDataVisible(bool bVisible)
		{
			bShowData = bVisible;
		}
		internal override void SetNeedleVisible(bool bVisible)
		{
			bShowNeedle = bVisible;
		}
		internal override void SetOverlapVisible(bool bVisible)
		{
			bShowOverlap = bVisible;
		}
		internal override void SetOverlapColor(Color[] overlapColor)
		{
			// Copies at most six colours. Extra entries are ignored, and a shorter array leaves
			// the remaining colours unchanged.
			for (int i = 0; i < overlapColor.Length; i++)
			{
				if (i >= _OverlapColor.Length)
					break;
				_OverlapColor[i] = overlapColor[i];
			}
		}

		internal override void BulidPointsData(bool bMultiPointsTool)
		{
			try
			{
				// Rebuilds the index labels from scratch by passing each vertex to AddIndexList.
				// Any failure leaves the list empty.
				_indexData.Clear();
				for (int i = 0; i < PointList.Count; i++)
				{
					if (i < PointList.Count || !bMultiPointsTool)
						AddIndexList(i);
				}
			}
			catch
			{
				_indexData.Clear();
			}
		}

		/// <summary>
		/// 判斷mousePt是否正好點在物件上
		/// </summary>
		/// <param name="mousePt">原點紙張座標</param>
		/// <returns></returns>
		public override bool IsPtCloseOutline(PointF mousePt)
		{
			return IsPtCloseOutline(PointList.ToArray(), mousePt);
		}

		protected bool IsPtCloseOutline(PointF[] PtList, PointF mousePt)
		{
			// A click counts as a hit when IsPointOnLine accepts it for a segment and its
			// perpendicular distance is under 5 data units.
			for (int i = 0; i < PtList.Length - 1; i++)
			{
				PointF p1 = PtList[i];
				PointF p2 = PtList[i + 1];
				bool bMatch = GeoMath.IsPointOnLine(mousePt, p1, p2);
				float D = GeoMath.PointToLineDistance(mousePt, p1, p2);
				if (bMatch && D < 5)
				{
					return true;
				}
			}
			// The closing edge is tested only for closed paths with more than two points.
			if (ClosePath && PtList.Length > 2)
			{
				PointF p1 = PtList[PtList.Length - 1];
				PointF p2 = PtList[0];
				if (GeoMath.IsPointOnLine(mousePt, p1, p2) && GeoMath.PointToLineDistance(mousePt, p1, p2) < 5)
					return true;
			}
			return false;
		}
		public virtual void AddPoint(PointF Pt)
		{
			// Only SizeRectangle is refreshed here. Callers such as toolPolyLine run NewSizeData
			// themselves when drawing ends.
			PointList.Add(Pt);
			SizeRectangle = GetSizeRectangle(PointList);
		}
		public virtual void RemovePointRange(int PointIdx, int iCount)
		{
			// A range running past the end is clamped to remove through the last point; PointIdx
			// itself is not adjusted.
			if ((PointIdx + iCount) > PointList.Count)
				iCount = PointList.Count - PointIdx;
			PointList.RemoveRange(PointIdx, iCount);
		}
		public virtual bool IsPointsAvailable()
		{
			// Two points count only if they are at least 3 units apart. For example, the tool's
			// starting pair, one unit apart on each axis (about 1.41), is rejected.
			if (PointList.Count > 2)
				return true;
			else if (PointList.Count == 2)
				if (GeoMath.PointsDistance(PointList[0], PointList[1]) < 3)
					return false;
				else
					return true;
			else
				return false;
		}
		protected virtual void CreatePoints(List<PointF> pointList)
		{
			PointList.Clear();
			for (int i = 0; i < pointList.Count; i++)
				PointList.Add(pointList[i]);
		}
		
		internal virtual bool GetFirstPoint(ref PointF Pt)
		{
			if (PointList.Count > 0)
			{
				Pt.X = PointList[0].X;
				Pt.Y = PointList[0].Y;
				return true;
			}
			else
				return false;
		}
		internal virtual bool GetLastPoint(ref PointF Pt)
		{
			if (PointList.Count > 0)
			{
				Pt.X = PointList[PointList.Count - 1].X;
				Pt.Y = PointList[PointList.Count - 1].Y;
				return true;
			}
			else
				return false;
		}

		internal virtual PointF GetPointXY(Int32 HandleNo, out PointF UnRotateXY)
		{
			PointF Pt = new PointF(SizeRectangle.X, SizeRectangle.Y);
			// HandleNo is clamped into 1..PointList.Count, so 0 returns the first vertex and an
			// oversized number returns the last.
			if (HandleNo < 1) HandleNo = 1;
			if (HandleNo > PointList.Count) HandleNo = PointList.Count;
			Pt = PointList[HandleNo - 1];
			UnRotateXY = Pt;		// 未旋轉前座標點
			// Own rotation about Center is applied first, then each group rotation in list order
			// about that group's Center.
			if (Rotation != 0)
				Pt = GeoMath.Rotate(UnRotateXY, Center, Rotation);
			for (int i = 0; i < GroupData.Count; i++)
			{
				if (GroupData[i].Rotation != 0)
					Pt = GeoMath.Rotate(Pt, GroupData[i].Center, GroupData[i].Rotation);
			}
			return Pt;
		}

		private void AddIndexList(int Idx)
		{
			clsIndexData id = null;

			// A vertex within 3 units of an existing entry's first point joins that entry. For
			// example, vertices 0 and 4 both at (10,10) yield one label "1,5".
			for (int i = 0; i < _indexData.Count; i++)
			{
				id = (clsIndexData)_indexData[i];
				if (GeoMath.PointsDistance(PointList[Idx], id.Pt) < 3)
				{
					// Idx is converted to a 1-based number before it is stored.
					Idx++;
					id.IdxList.Add(Idx);
					id.IndexStr += "," + Idx.ToString();
					return;
				}
			}

			id = new clsIndexData();
			id.Pt = new PointF(PointList[Idx].X, PointList[Idx].Y);
			Idx++;
			id.IdxList.Add(Idx);
			id.IndexStr = Idx.ToString();
			_indexData.Add(id);
		}

		protected void GenerateLineSegment()
		{
			SegmentList.Clear();
			// Assigns the freshly returned list, replacing the old one.
			SegmentList = CommonLib.GeoMath.GetPathSegmentList(PointList);
		}
		#endregion

		#region ReadWriteFile
		internal bool ReadMKFFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
		{
			try
			{
				// Record layout: R, G and B bytes with alpha forced opaque, the rotation as an
				// Int32, a point count as an Int32, then that many X,Y float pairs.
				byte red = reader.ReadByte(), green = reader.ReadByte(), blue = reader.ReadByte();
				PenColor = Color.FromArgb(0xFF, red, green, blue);
				Rotation = reader.ReadInt32();
				PointList.Clear();
				int Count = reader.ReadInt32();
				for (int i = 0; i < Count; i++)
				{
					// Stored values are multiplied by the real scale, and Y is negated back into
					// drawing orientation.
					float x = reader.ReadSingle() * RealScaleX;
					float y = -reader.ReadSingle() * RealScaleY;
					PointF Pt = new PointF(x, y);
					PointList.Add(Pt);
				}
				return true;
			}
			catch
			{
				// On failure PointList may hold only part of the points read before the error.
				return false;
			}
		}

		internal bool WriteMKFFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
		{
			try
			{
				// Writes the layout that ReadMKFFile reads; alpha is not stored.
				writer.Write(PenColor.R);
				writer.Write(PenColor.G);
				writer.Write(PenColor.B);
				writer.Write(Rotation);
				writer.Write(PointList.Count);
				for (int i = 0; i < PointList.Count; i++)
				{
					// Dividing by the same scales and negating Y inverts the reader, so a round
					// trip with equal scales restores the points.
					float x = PointList[i].X / RealScaleX;
					float y = -PointList[i].Y / RealScaleY;
					writer.Write(x);
					writer.Write(y);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		#endregion
	}
}
