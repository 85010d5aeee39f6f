/*
 * Plain data holder: two float endpoints P1 and P2, an integer LayNum and a bNeedCheck flag.
 */
using System.Drawing;

namespace CommonLib
{
	public class clsLineSegment
	{
		public PointF P1;

		public PointF P2;

		public int LayNum;

		public bool bNeedCheck;
	}
}
