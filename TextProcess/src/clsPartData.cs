/*
 * Plain data holders for a point with a used flag, and a list of such points with four edge
 * values.
 */
using System.Collections.Generic;
using System.Drawing;

namespace TextProcess
{
	public class clsPointData
	{
		public bool bUsed;
		public PointF Pt;
	}

	public class clsPartData
	{
		public float Top;
		public float Bottom;
		public float Left;
		public float Right;

		public List<clsPointData> PointData;
	}
}
