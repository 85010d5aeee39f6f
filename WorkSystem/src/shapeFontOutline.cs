/*
 * Implements a locked, non-closing polyline that shows a shape's point sequence with straight
 * segments and a point marker at every vertex. Draw strokes the line and then calls
 * DrawOutlinePoints. The markers are drawn in screen space, so their size does not change with
 * zoom. CheckPointsInRegion walks the points in order, treating the list as a loop, and returns
 * each run of consecutive points that falls inside a given region.
 */
namespace WorkSystem 
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;

	public class shapeFontOutline : shapePolyline 
	{
		/// <summary>
		/// Selecting copies the current size rectangle and rotation into the preset state and sets
		/// EditMode 1. Deselecting changes only the flag.
		/// </summary>
		public override bool Selected 
		{
			get { return _selected;}
			set 
			{
				_selected = value;
				if (_selected) 
				{
					PresetRectangle = SizeRectangle;
					_presetRotation = Rotation;
					EditMode = 1;
				}
			}
		}

		public shapeFontOutline() {Initialize(); }

		public shapeFontOutline(List<PointF> PtsList) 
		{
			Initialize();
			CreatePoints(PtsList);
			SizeRectangle = GetSizeRectangle(PointList);
		}

		public override void Initialize() 
		{
			base.Initialize ();
			ClosePath = false;
			CanResize = false;
			Locked = true;
			PenColor = Color.Black;
			FillColor = Color.White;
			Filled = false;
			PenWidth = 2;
			_lineStyle = (byte)EnumLineStyle.Dash;
		}

		public override GraphicShape Clone() 
		{
			shapeFontOutline shape = new shapeFontOutline();
			shape.CopyProperty(this);
			return shape;
		}

		public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
		{
			try
			{
				if (Visible)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Pen p = new Pen(PenColor, (float)PenWidth);
					// The stored line style byte is cast straight to a GDI+ DashStyle.
					p.DashStyle = (DashStyle)_lineStyle;
					p.LineJoin = LineJoin.MiterClipped;
					GraphicsPath path = new GraphicsPath();
					//
					// draw figure
					//
					if (!Selected) 
					{
						p.DashStyle = DashStyle.Dot;
						p.Color = Color.Green;
					}
					path.AddLines(PointList.ToArray());
					if (ClosePath) path.CloseFigure();
				
					ZoomTranslate(path, ZoomFactor, Pan);
					g.DrawPath(p, path);

					// draw points
					DrawOutlinePoints(g, ZoomFactor, Pan);

					path.Dispose();
					p.Dispose();
				}
			}
			catch {}
		}

		public override void DrawHandle(Graphics g, float ZoomFactor, PointF Pan) { }

		private void DrawOutlinePoints(Graphics g, float ZoomFactor, PointF Pan) 
		{
			try
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				Pen p = new Pen(PenColor, (float)PenWidth);
				GraphicsPath path = new GraphicsPath();
				//
				PointF p02 = new PointF();
				RectangleF r = new RectangleF();
				// Markers are 4-pixel circles, red when unselected, and 8-pixel black circles when
				// selected.
				p.Width = 1;
				if (Selected) p.Color = Color.Black;
					else p.Color = Color.Red;
				for (int i=0; i<PointList.Count; i++) 
				{
					p02.X = (PointList[i].X * ZoomFactor) + Pan.X;
					p02.Y = (PointList[i].Y * ZoomFactor) + Pan.Y;
					r = new RectangleF(p02.X-2, p02.Y-2, 4, 4);
					if (Selected) r = new RectangleF(p02.X-4, p02.Y-4, 8, 8);
					g.DrawEllipse(p, r);
				}
				//
				// draw first point in red
				//
				p02.X = (PointList[0].X * ZoomFactor) + Pan.X;
				p02.Y = (PointList[0].Y * ZoomFactor) + Pan.Y;
				r = new RectangleF(p02.X-4, p02.Y-4, 8, 8);
				Brush b = new SolidBrush(Color.Red);
				g.FillEllipse(b, r);
				p.Color = Color.Black;
				g.DrawEllipse(p, r);
				p.Dispose();
				b.Dispose();
				//
				// draw edit point
				//
				if (Selected && _editIdx >= 0) 
				{
					p02.X = (PointList[_editIdx].X * ZoomFactor) + Pan.X;
					p02.Y = (PointList[_editIdx].Y * ZoomFactor) + Pan.Y;
					r = new RectangleF(p02.X-4, p02.Y-4, 8, 8);
					g.FillEllipse(Brushes.Blue, r);
					g.DrawEllipse(Pens.Red, r);
				}
			}
			catch {}
		}

		/// <summary>
		/// Returns the runs of consecutive points that Region.IsVisible reports as inside.
		/// preOutIdx records the first inside index and is never reset. When the last point is
		/// inside, point 0 was inside, and a run was already closed, the trailing run is prepended
		/// to the first run, joining the runs across the end of the list. Example: with inside
		/// points {0,1,4,5} of 0..5, the result is one run [4,5,0,1]. If every point is inside, one
		/// run is returned. Any exception shows a message box and returns an empty list.
		/// </summary>
		public List<List<PointF>> CheckPointsInRegion(Region IntersectRegion)
		{
			List<List<PointF>> rlist = new List<List<PointF>>();
			try 
			{
				List<PointF> ptsList = new List<PointF>();
				int preOutIdx = -1;
				for (int i = 0; i < PointList.Count; i++) 
				{
					if (IntersectRegion.IsVisible(PointList[i])) 
					{ // add to list
						ptsList.Add(new PointF(PointList[i].X, PointList[i].Y));
						if (preOutIdx == -1) preOutIdx = i;
						if (i == PointList.Count - 1)
						{
							if (preOutIdx == 0 && rlist.Count > 0) 
							{
								List<PointF> spts = rlist[0];
								for (int j = ptsList.Count - 1; j >= 0; j--) 
								{
									spts.Insert(0, ptsList[j]);
								}
							}
							else { rlist.Add(ptsList); }
						}
					}
					else 
					{
						if (ptsList.Count > 0) {
							rlist.Add(ptsList);
							ptsList = new List<PointF>();
						}
					}
				}
			}
			catch (Exception se) 
			{
				MessageBox.Show("Error : " + se.Message, "Error",  MessageBoxButtons.OK, MessageBoxIcon.Hand);
				rlist.Clear();
			}
			return rlist;
		}
	}
}
