/*
 * Implements an editable polyline shape whose look and behaviour are chosen by the numeric
 * BlockType field. Initialize reads BlockType to set pen, dash, lock and closing flags. Draw,
 * DrawEditPoint, DrawPreset and CreateAreaRegion each use their own smoothed-curve path for type 3
 * and defer to shapePolyline for every other type. Every non-zero type also gets a dotted
 * arrowhead at its last point. BlockType must be assigned before Initialize runs, so both
 * point-taking constructors set it first.
 */
namespace WorkSystem 
{
	using System.Collections.Generic;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using CommonLib;

	public class shapeFontBlock : shapePolyline 
	{
		public byte BlockType;

		/// <summary>
		/// Type 0 shows selection only by turning a light-blue fill on or off. Other types, on
		/// selection, copy the current size rectangle and rotation into the preset state and switch
		/// to EditMode 1; deselecting them leaves EditMode as it was.
		/// </summary>
		public override bool Selected 
		{
			get { return _selected;}
			set 
			{
				_selected = value;
				if (BlockType == 0) 
				{
					if (_selected) 
					{
						FillColor = Color.LightSkyBlue;
						Filled = true;
					}
					else Filled = false;
				}
				else 
				{
					if (_selected) 
					{
						PresetRectangle = SizeRectangle;
						_presetRotation = Rotation;
						EditMode = 1;
					}
				}
			}
		}

		/// <summary>
		/// BlockType is still 0 here, so Initialize applies the type-0 settings.
		/// </summary>
		public shapeFontBlock() {Initialize(); }

		public shapeFontBlock(float x1, float y1, float x2, float y2, byte blockType) 
		{
			BlockType = blockType;
			Initialize();
			PointList.Add (new PointF(x1, y1) );
			PointList.Add (new PointF(x2, y2) );
			SizeRectangle = GetSizeRectangle(PointList);
		}

		public shapeFontBlock(List<PointF> PtsList, byte blockType) 
		{
			BlockType = blockType;
			Initialize();
			CreatePoints(PtsList);
			SizeRectangle = GetSizeRectangle(PointList);
		}

		public override void Initialize() 
		{
			base.Initialize ();
			if (BlockType == 2)
			{
				LineStyle = (byte)EnumLineStyle.Custom;
				myDashPattern = WorkArea.DashPattern2;
			}
			else LineStyle = (byte)EnumLineStyle.Solid;
			CanResize = false;
			CanRotate = false;
			PenWidth = 1;
			// if Document-Border ...
			if (BlockType == 0) 
			{
				PenColor = Color.Blue;
				ClosePath = true;
				CanClosePath = true;
				Locked = true;
				CanEdit = false;
			}
			else 
			{
				PenColor = Color.Black;
				ClosePath = false;
				CanClosePath = false;
				Locked = false;
				CanEdit = true;
			}
		}

		/// <summary>
		/// The parameterless constructor runs Initialize with BlockType 0. BlockType is copied only
		/// after CopyProperty.
		/// </summary>
		public override GraphicShape Clone() 
		{
			shapeFontBlock shape = new shapeFontBlock();
			shape.CopyProperty(this);
			shape.BlockType = BlockType;
			return shape;
		}

		/// <summary>
		/// Type-0 blocks never show resize or rotate handles.
		/// </summary>
		public override void DrawHandle(Graphics g, float ZoomFactor, PointF Pan)
		{
			if (BlockType != 0)
			{
				base.DrawHandle(g, ZoomFactor, Pan);
			}
		}

		public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
		{
			try
			{
				if (!Visible) return;
				// draw shape
				if (BlockType == 3)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Pen p = new Pen(PenColor, (float)PenWidth);
					p.LineJoin = LineJoin.MiterClipped;
					GraphicsPath path = new GraphicsPath();
					if (PointCount > 2) { path.AddCurve(PointList.ToArray()); }
					else { path.AddLines(PointList.ToArray()); }
					ZoomTranslate(path, ZoomFactor, Pan);
					g.DrawPath(p, path); // draw figure
					path.Dispose();
					p.Dispose();
				}
				else { base.Draw(g, ZoomFactor, Pan); }
				//
				// draw Arrow
				//
				if (BlockType != 0)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Pen p = new Pen(PenColor, (float)PenWidth);
					p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					//
					PointF p1 = PointList[PointList.Count - 2];
					PointF p2 = PointList[PointList.Count - 1];
					PointF pa2 = new PointF();
					PointF pb2 = new PointF();
					//
					p1.X = (p1.X * ZoomFactor) + Pan.X;
					p1.Y = (p1.Y * ZoomFactor) + Pan.Y;
					p2.X = (p2.X * ZoomFactor) + Pan.X;
					p2.Y = (p2.Y * ZoomFactor) + Pan.Y;
					//
					GeoMath.GetArrow2Points(p1, p2, 40, 12, ref pa2, ref pb2);
					g.DrawLine(p, p2, pa2);
					g.DrawLine(p, p2, pb2);
				}
			}
			catch {}
		}

		public override void DrawEditPoint(Graphics g, float ZoomFactor, PointF Pan) 
		{
			try
			{
				if (!bEditPoint) return;
				if (BlockType == 3)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Pen p = new Pen(Color.Red);
					p.DashPattern = WorkArea.DashPattern1;
					p.LineJoin = LineJoin.MiterClipped;
					GraphicsPath path = new GraphicsPath();
					//
					int delt, iBegin = 0;
					int listCount = PointList.Count;
					PointF loctmp = new PointF(0, 0);
					List<PointF> iniList = new List<PointF>();
					for (int e= 0; e<_editIdxList.Count; e++)
					{
						int pidx = _editIdxList[e];
						PointF newPt = _editPointList[e];
						for (delt = -3; delt <= 3; delt++) 
						{
							if (delt == 0) {
								loctmp = newPt;
								iniList.Add(loctmp);
								iBegin = iniList.Count - 1;
							}
							else if ((pidx + delt) >= 0 && (pidx + delt) < listCount) 
							{
								loctmp = PointList[pidx + delt];
								iniList.Add(loctmp);
							}
						}
						// The window runs from up to two points before the edited point to up to
						// two points after it. Example: editing index 5 of 10 points gives
						// [P2,P3,P4,new,P6,P7,P8], iBegin 3, sidx 1, len 4. Editing index 0 gives
						// [new,P1,P2,P3], sidx 0, len 2.
						int sidx = (iBegin < 3) ? 0 : iBegin - 2;
						int len = iBegin;
						if (iBegin > 2) len = 2;
						if (iBegin <= iniList.Count - 3) len += 2;
						else len += iniList.Count - 1 - iBegin;
						path.AddCurve(iniList.ToArray(), sidx, len, 0.5f);
						// Starting a new figure keeps each edited stretch a separate curve.
						path.StartFigure();
					}
					ZoomTranslate(path, ZoomFactor, Pan);
					g.DrawPath(p, path);
					path.Dispose();
					p.Dispose();
				}
				else { base.DrawEditPoint(g, ZoomFactor, Pan); }
			}
			catch {}
		}

		public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan) 
		{
			try
			{
				if (!bPresetting && !bPresettingResize) return;
				if (BlockType == 3)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Pen p = new Pen(Color.Gray);
					p.DashPattern = WorkArea.DashPattern1;
					GraphicsPath path = new GraphicsPath();
					if (PresetList.Count > 2)
					{
						if (ClosePath) { path.AddClosedCurve(PresetList.ToArray()); }
						else { path.AddCurve(PresetList.ToArray()); }
					}
					else { path.AddLines(PresetList.ToArray()); }
					ZoomTranslate(path, ZoomFactor, Pan);
					g.DrawPath(p, path);
					path.Dispose();
					p.Dispose();
				}
				else { base.DrawPreset(g, ZoomFactor, Pan); }
			}
			catch {}
		}

		public override void CreateAreaRegion()
		{
			// The region is cached. It is rebuilt only when AreaPath is null or holds fewer than
			// two points.
			if (AreaPath != null && AreaPath.PointCount > 1) { return; }
			AreaPath = new GraphicsPath();
			if (BlockType == 3)
			{
				if (PointCount > 2)
				{
					if (ClosePath) { AreaPath.AddClosedCurve(PointList.ToArray()); }
					else { AreaPath.AddCurve(PointList.ToArray()); }
				}
				else { AreaPath.AddLines(PointList.ToArray()); }
				//
				float Dist = 1;
				// Dist ends at 0 if any consecutive pair nearly coincides; otherwise it holds the
				// last segment's length. It stays 1 for a single point.
				for (int i = 1; i < PointList.Count; i++) 
				{
					Dist = GeoMath.PointsDistance(PointList[i - 1], PointList[i]);
					if (Dist < 0.000001) 
					{
						Dist = 0;
						break;
					}
				}
				// The bounds are taken before widening, so they cover the bare curve.
				PathBound = AreaPath.GetBounds();
				if (!Filled && Dist > 0) 
				{
					// An unfilled curve is widened with a pen at least 4 wide, so a thin line
					// still has an area to hit.
					Pen p = new Pen(Color.Black, PenWidth < 4 ? 4 : PenWidth);
					GdiPlus.PathWiden.Widen(AreaPath, p);
				}
				AreaRegion = new Region(AreaPath);
			}
			else { base.CreateAreaRegion(); }
		}
	}
}
