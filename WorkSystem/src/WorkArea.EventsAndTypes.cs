/*
 * Supplies WorkArea's event types and small data holders, plus GraftPara, which lays out a grid of
 * equal, overlapping hoop rectangles centred on the origin and polls a background build thread for
 * progress. Callers set HoopSize, the row and column counts and the offsets, then call
 * CalFullRange, which sizes the whole area before rebuilding HoopRangeList. Thread_BuildGraft must
 * be assigned before Timer_Progress starts, since each tick reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace WorkSystem
{
    #region Delegate Event
    /// <summary>
    /// Both values are set only in the constructor and exposed read-only, so the arguments cannot
    /// change after creation.
    /// </summary>
    public class ColorChangedEventArgs : EventArgs
    {
        private int _colorSetting;
        private Color _selectedColor;

        public ColorChangedEventArgs(int colorSetting, Color selectedColor)
        {
            this._colorSetting = colorSetting;
            this._selectedColor = selectedColor;
        }

        public int ColorSetting
        {
            get
            {
                return _colorSetting;
            }
        }

        public Color SelectedColor
        {
            get
            {
                return _selectedColor;
            }
        }
    }
    #endregion

    public partial class WorkArea : UserControl
    {
        #region Delegate
        public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);
        public delegate void StatusChangedEventHandler(object sender, EventArgs e);
        public delegate void InformationChangedEventHandler(object sender, EventArgs e);
        #endregion 

        #region Class
        public class clsImageColor
        {
            public byte R;
            public byte G;
            public byte B;
            public int Count;
        }

        public partial class clsHoopData
        {
            public string Name = "";
            public string HoopNo = "0000";
        }
        #endregion 
    }

    public class GraftPara
    {
        public EventHandler TimerTick;
        public List<KeyValuePair<Point, RectangleF>> HoopRangeList = new List<KeyValuePair<Point,RectangleF>>();
        
        public int ColumnCount;
        public int RowCount;

        public float GridOffsetX;
        public float GridOffsetY;

        public SizeF HoopSize;
        public RectangleF FullRange;

        public bool bDrawPart;

        public int currGraftIdx = -1;
        public List<clsStitchesData> StitchesDataList = new List<clsStitchesData>();

        public System.Threading.Thread Thread_BuildGraft;
        public System.Windows.Forms.Timer Timer_Progress = new System.Windows.Forms.Timer();

        public GraftPara()
        {
            Timer_Progress.Interval = 200;
            Timer_Progress.Tick += new EventHandler(Timer_Progress_Tick);
        }

        /// <summary>
        /// Runs on the UI thread every 200 ms and raises TimerTick before checking the thread, so
        /// the tick that finds it finished still notifies listeners.
        /// </summary>
        void Timer_Progress_Tick(object sender, EventArgs e)
        {
            if (TimerTick != null)
                TimerTick(this, EventArgs.Empty);

            if (Thread_BuildGraft.IsAlive == false)
                Timer_Progress.Stop();
        }

        /// <summary>
        /// Float division, so with no hoop ranges it yields NaN or infinity rather than throwing.
        /// </summary>
        public float Percent { get { return (float)StitchesDataList.Count / HoopRangeList.Count; } }

        public void CalFullRange()
        {
            // Adjacent hoops overlap by the grid offset, so n hoops lose n-1 overlaps; for
            // HoopSize.Width 100, ColumnCount 3 and GridOffsetX 10 the width is 300 - 20 = 280.
            FullRange.Width = HoopSize.Width * ColumnCount - GridOffsetX * (ColumnCount - 1);
            FullRange.Height = HoopSize.Height * RowCount - GridOffsetY * (RowCount - 1);

            // Centres the area on the origin; the example gives X = -140, spanning -140 to 140.
            FullRange.X = -FullRange.Width / 2;
            FullRange.Y = -FullRange.Height / 2;

            BuildHoopRanges();
        }

        void BuildHoopRanges()
        {
            HoopRangeList.Clear();
            // Columns form the outer loop, so entry i * RowCount + j holds column i, row j.
            for (int i = 0; i < ColumnCount; i++)
            {
                for (int j = 0; j < RowCount; j++)
                {
                    Point point = new Point(i, j);
                    // Each step advances by hoop size less offset: column 1 starts at -140 + 100 -
                    // 10 = -50, overlapping column 0, which ends at -40, by 10.
                    RectangleF r = new RectangleF(
                        FullRange.X + HoopSize.Width * i - GridOffsetX * i, 
                        FullRange.Y + HoopSize.Height * j - GridOffsetY * j, 
                        HoopSize.Width, HoopSize.Height);

                    KeyValuePair<Point, RectangleF> key = new KeyValuePair<Point,RectangleF>(point, r); 

                    HoopRangeList.Add(key); 
                }
            }
        }
    }
}
