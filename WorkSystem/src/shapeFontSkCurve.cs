/*
 * Implements a red, dashed, non-resizable, non-rotatable curve that adds a solid arrowhead at its
 * final point. Drawing the curve itself is left to shapeCurve; this class only adds the arrowhead
 * afterwards. Selection behaves as in the other font shapes: it seeds the preset rectangle and
 * rotation and sets EditMode 1.
 */
namespace WorkSystem
{
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using CommonLib;

	public class shapeFontSkCurve : shapeCurve 
	{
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

		public shapeFontSkCurve() {Initialize(); }

		public shapeFontSkCurve(float x1, float y1, float x2, float y2) 
		{
			Initialize();
			PointList.Add (new PointF(x1, y1) );
			PointList.Add (new PointF(x2, y2) );
			SizeRectangle = GetSizeRectangle(PointList);
		}

		public shapeFontSkCurve(List<PointF> PtsList) 
		{
			Initialize();
			CreatePoints(PtsList);
			SizeRectangle = GetSizeRectangle(PointList);
		}

		public override void Initialize() 
		{
			base.Initialize();
			CanClosePath = false;
			CanResize = false;
			CanRotate = false;
			Filled = false;
			PenColor = Color.Red;
			PenWidth = 1;
			ClosePath = false;
			_lineStyle = (byte)EnumLineStyle.Dash;
			myDashPattern = WorkArea.DashPattern2;
		}

		public override GraphicShape Clone() 
		{
			shapeFontSkCurve shape = new shapeFontSkCurve();
			shape.CopyProperty(this);
			return shape;
		}

		public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
		{
			// The base call sits outside the try, so its exceptions propagate. Only the
			// arrowhead's errors are swallowed.
			base.Draw(g, ZoomFactor, Pan);
			try
			{
				if (Visible)
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
					Pen p = new Pen(PenColor, (float)PenWidth);

					//
					//	Draw Arrow
					//
					PointF p1 = PointList[PointList.Count - 2]; 
					PointF p2 = PointList[PointList.Count - 1];
					PointF pa2 = new PointF();
					PointF pb2 = new PointF();
					GeoMath.GetArrow2Points(p1, p2, 40, 12, ref pa2, ref pb2);
					GraphicsPath path2 = new GraphicsPath();
					path2.AddLine(p2, pa2); path2.AddLine(p2, pb2); 
					ZoomTranslate(path2, ZoomFactor, Pan);
					g.DrawPath(p, path2);
					path2.Dispose();
					p.Dispose();
				}
			}
			catch {}
		}
	}
}
