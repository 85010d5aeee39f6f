/*
 * Edits cubic Bezier outlines drawn over a PictureBox, with zoom and pan. Each outline is a point
 * list in which every third point is a knot and the two points between knots are its handles.
 * Outlines are stored in the parallel lists CPs, CPsF, CP_closestate and CPs_Selected. The square
 * table connect records how the endpoints of open outlines meet. Mouse and key events select
 * through Select, NewSelect and the selector, and gather a drag offset in move_x and move_y;
 * mouse-up commits that offset through MoveCP, BCMoved or the box select. Public actions such as
 * split, close, connect and merge change outlines through AddCPList, RemoveCPList and
 * UpdateCPList. After most changes, ActiveUITools recomputes the toolbar flags, ActiveControlFlag
 * sets the drag rules, and GetRelativeBC rebuilds the preview segments that Paint draws over a
 * captured screen image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;

namespace PicStitch
{
    /// <summary>
    /// One editor serves one PictureBox and its host form. The constructor attaches the event
    /// handlers, and Dispose detaches them through StopEvents and empties every list.
    /// </summary>
    public class BezierEditor
    {
        //outline variables
        public List<List<Point>> PEdges = new List<List<Point>>();
        /// <summary>
        /// CPs, CPsF, CP_closestate and CPs_Selected are parallel lists and must always be changed
        /// together.
        /// </summary>
        internal List<List<ControlPoint>> CPs = new List<List<ControlPoint>>();
        /// <summary>
        /// PointF copy of CPs, index for index. UpdateCPList regenerates it. Drawing, hit tests and
        /// relation checks read this list, so any code that writes CPs directly, as MoveCP does,
        /// must write the same point here.
        /// </summary>
        public List<List<PointF>> CPsF = new List<List<PointF>>();
        /// <summary>
        /// True when the outline's first and last points are one knot. Closed outlines never take a
        /// relation, and several index wraps (Count-2, Count-4, index 1) apply only when this is
        /// true.
        /// </summary>
        public List<Boolean> CP_closestate = new List<bool>();
        /// <summary>
        /// Mirrors which outlines are in Selector. Selected outlines are drawn in red, and BCMoved
        /// reads this list to decide whether a linked neighbour moves along with the outline.
        /// </summary>
        public List<Boolean> CPs_Selected = new List<bool>();
        /// <summary>
        /// Square table of relation codes between outlines, indexed by outline. It must be resized
        /// whenever an outline is added or removed, keeping it at CPs.Count.
        /// </summary>
        public int[,] connect = new int[0, 0];
        /// <summary>
        /// Holds the selected outlines together with their hit details: outline index, point index,
        /// knot indexes, point kind and curve parameter. The code here reads an entry, changes it
        /// and writes it back, so a change counts only after the write-back.
        /// </summary>
        public clsBezierSelector Selector = new clsBezierSelector(true);
        /// <summary>
        /// Clipboard filled by Ctrl+C and read by Ctrl+V. It is not emptied by pasting, so each
        /// paste adds the same shifted copies again.
        /// </summary>
        List<List<ControlPoint>> copyPoints = new List<List<ControlPoint>>();

        /// <summary>
        /// Set by KeyDown whenever Ctrl or Shift is held and cleared on key-up. ActiveControlFlag
        /// and MoveCP read it to leave handles out of a knot move.
        /// </summary>
        bool CtrlKey = false;
        /// <summary>
        /// Composition bitmap. Paint draws into it and then copies it to the control. Paint
        /// recreates it whenever the control's image changes size.
        /// </summary>
        public Bitmap cp_image;
        /// <summary>
        /// When true, Paint draws a copy of the constructor's bitmap under the outlines.
        /// </summary>
        public bool ShowOrgOutline = false;

        /// <summary>
        /// Private copy of the bitmap passed to the constructor. It is used only as the optional
        /// background.
        /// </summary>
        Bitmap org_image;
        /// <summary>
        /// Set on mouse-down when nothing is selected. Mouse-up then runs the box select if the
        /// mouse moved, and Paint draws the dashed rectangle.
        /// </summary>
        bool ShowSquareSelect = false;
        /// <summary>
        /// While true, Select skips the selector's hit test and NewSelect keeps the current
        /// selection, so a click adds or removes one outline.
        /// </summary>
        internal bool MultiBCSelect;
        /// <summary>
        /// Freehand add mode. Mouse-move and mouse-up are ignored, presses collect points and a
        /// double-click finishes. ActiveControlFlag clears this flag, so any call to it ends the
        /// mode.
        /// </summary>
        bool BCAddStart = false;
        /// <summary>
        /// Points collected in add mode, in image units. ActiveControlFlag replaces the list, and
        /// Esc clears it.
        /// </summary>
        List<PointF> BCPoints = new List<PointF>();  //暫存滑鼠的移動點

        /// <summary>
        /// The host form receives key events and toolbar callbacks. The callbacks are made only
        /// when its Name is "PicStitchMain".
        /// </summary>
        private Form _host;
        private PictureBox _pic;

        //--Attributes for Editing BC
        public bool BCMoveStart;
        /// <summary>
        /// Slope of the knot-to-handle line, used when a handle slides along its pole line.
        /// GetCPMoveInfo resets it to NaN on every call.
        /// </summary>
        double move_S = double.NaN;
        /// <summary>
        /// Set once a point drag passes the movement threshold, or by a keyboard nudge. Mouse-up
        /// commits through MoveCP only while it is set, and then clears it.
        /// </summary>
        bool CPMoveStart = false;
        /// <summary>
        /// When false, a dragged handle is projected onto its pole line instead of following the
        /// mouse freely. ActiveControlFlag sets it false for handles unless Ctrl is held.
        /// </summary>
        bool CPMoveFree = true;
        /// <summary>
        /// When true, the preview moves a dragged knot's handles with it. ActiveControlFlag clears
        /// it for handles, for cross points and while Ctrl is held.
        /// </summary>
        bool CPMoveALL = false;
        /// <summary>
        /// Set only for the start or end knot of an open outline. While it is set, GetCPMoveInfo
        /// snaps the drag to a nearby free endpoint and MoveCP then links the two.
        /// </summary>
        bool CPConnectMove = false; //Avoid control point from connection point

        /// <summary>
        /// Preview segments around the selected point, four points each, with element 0 the knot.
        /// GetRelativeBC builds them, GetCPMoveInfo shifts them during a drag, and
        /// funDrawMovingBCCP draws them.
        /// </summary>
        List<List<PointF>> KnotRelBeziers = new List<List<PointF>>();
        /// <summary>
        /// Two-point lines drawn from a knot to its handle in the drag preview. They are rebuilt
        /// with KnotRelBeziers.
        /// </summary>
        List<List<PointF>> KnotPoleLine = new List<List<PointF>>();

        //Control points with other path connect relation
        //CloserOne_relation 以用時間換取空間，紀錄OK
        //考慮紀錄moving path的relation大於裸露出來的Knot_R，才需要用將L_knot_idx & R_knot_idx移到最後
        List<int> CloserOne_Relation = new List<int>();
        /// <summary>
        /// CloserOne_Knottype and CloserOne_CPsIdx give the end (0 start, 1 end) and the outline of
        /// the snap target found by GetCloserKnot. Both are -1 when there is none. MoveCP reads
        /// them, and ActiveControlFlag resets them.
        /// </summary>
        int CloserOne_Knottype = -1;
        int CloserOne_CPsIdx = -1;

        //Mouse Enter Conditions
        bool OnCP = false;
        /// <summary>
        /// OnCP, OnBC and OnRegion record what the last click hit: a point, a curve or an outline's
        /// interior. Select sets at most one of them, and most actions check them to decide what to
        /// work on.
        /// </summary>
        bool OnBC = false;
        bool OnRegion = false;
        /// <summary>
        /// Set when a click hits the same target as the click before it, so the current selection
        /// is kept rather than stepping on.
        /// </summary>
        bool OnTargetLock = false;

        //UI Button Flags
        public bool BCMoveEnalbed = false;
        /// <summary>
        /// The …Enabled flags are outputs. ActiveUITools resets and recomputes all of them. BCAdd
        /// reads BCAddEnabled, and a double-click reads CPAddEnabled.
        /// </summary>
        public bool CPAddEnabled = false;
        public bool CPDelEnabled = false;
        public bool SplitEnabled = false;
        public bool ClosedEnabled = false;
        public bool ConnectEnabled = false;
        public bool DisconnectEnabled = false;
        public bool BCAddEnabled = false;
        public bool BCRemovedEnabled = false;
        public bool BCMergeEnabled = false;
        public bool ToSmoothEnabled = false;
        public bool ToStraightEnabled = false;

        /// <summary>
        /// Screen capture taken by DrawImageBuffer. Paint uses it as the background while
        /// DrawFromImage is true.
        /// </summary>
        Bitmap BufferImage;

        /// <summary>
        /// Image-to-control scale. Pen widths and hit distances are divided by it, so they keep the
        /// same size on screen at any zoom.
        /// </summary>
        float zoom_scale;
        public float Zoom
        {
            set
            {
                // The point marker size shrinks with zoom but never below 2 units. At zoom 4 it
                // would be 1, so it is held at 2.
                zoom_scale = value;

                // For example, zoom 1 gives a 4-unit marker and zoom 0.5 gives 8 units; both show
                // as 4 screen pixels.
                pt_size = 4f / zoom_scale;
                if (pt_size < 2f)
                    pt_size = 2f;

                // ActiveControlFlag clears BCAddStart and BCPoints, so changing the zoom while
                // adding an outline ends add mode and drops the clicked points.
                if (BCAddStart)
                {
                    DrawFromImage = false;
                    ActiveUITools();
                    ActiveControlFlag();
                }
            }
        }

        /// <summary>
        /// Image coordinates of the last mouse press, rounded to whole units. Drag offsets and the
        /// select rectangle are measured from it.
        /// </summary>
        Point MousePosition;
        /// <summary>
        /// move_x and move_y hold the total drag offset in whole image units since the press.
        /// Keyboard nudges also add to them, and mouse-up sets both back to 0.
        /// </summary>
        int move_x = 0;
        int move_y = 0;

        /// <summary>
        /// CBs may be null; the editor then starts with no outlines and a 0×0 connect table. Events
        /// are attached last, so no handler sees half-loaded lists.
        /// </summary>
        public BezierEditor(Form parentform, PictureBox ImageControl, Bitmap OrgBmp, ColorBlocks CBs)
        {
            _pic = ImageControl;
            _host = parentform;

            // Paint draws only from this private copy.
            org_image = new Bitmap((Bitmap)OrgBmp.Clone());
            if (_pic.Image != null)
                cp_image = new Bitmap(_pic.Image.Width, _pic.Image.Height);

            MousePosition = Point.Empty;
            move_x = move_y = 0;
            zoom_scale = 1.0f;

            //輪廓建構參數區
            PEdges = new List<List<Point>>();
            CPs = new List<List<ControlPoint>>();
            CPsF = new List<List<PointF>>();
            CP_closestate = new List<bool>();
            CPs_Selected = new List<bool>();
            connect = new int[0, 0];
            Selector = new clsBezierSelector(true);

            //控制點編輯參數區
            KnotRelBeziers = new List<List<PointF>>();
            KnotPoleLine = new List<List<PointF>>();

            move_S = double.NaN;
            CPMoveFree = true;
            CPMoveALL = false;
            CPConnectMove = false;

            CloserOne_Relation = new List<int>();
            CloserOne_Knottype = -1;
            CloserOne_CPsIdx = -1;

            //AddBC 參數
            BCPoints = new List<PointF>();


            CtrlKey = false;

            MultiBCSelect = OnTargetLock = OnRegion = OnCP = OnBC = false;
            ShowSquareSelect = false;

            // Every block's outlines are appended first, because connect can only be sized once
            // the final outline count is known.
            if (CBs != null)
            {
                for (int i = 0; i < CBs.Blocks.Count; i++)
                {
                    AppendGroupOutline(CBs.Blocks[i].PEdges, CBs.Blocks[i].CPs);
                }

                // Relations are built once for every pair after all blocks are loaded.
                // GenRelational snaps endpoints within 5 units, and GenRelationTable then turns
                // the exact matches into codes.
                connect = new int[CPs.Count, CPs.Count];
                // Each pair is visited once, with i < j, and GenRelational snaps outline i's
                // endpoints onto j's. For example, if outline 0 ends at (10,10) and outline 1
                // starts at (12,10), the distance is 2 < 5, so code 3 is stored and outline 0's
                // end becomes (12,10).
                for (int i = 0; i < CPs.Count; i++)
                {
                    for (int j = (i + 1); j < CPs.Count; j++)
                        GenRelational(i, j, 5.0);
                }
                // This replaces the whole table, including the codes GenRelational just wrote.
                // Only endpoints that are now exactly equal keep a relation.
                GenRelationTable();
            }

            ActiveUITools();
            ActiveControlFlag();
            StartEvents();
        }

        /// <summary>
        /// Adds the outlines of one colour block. Each point list is thinned for Bezier use, and
        /// CornerType values are carried over to surviving points that match to two decimals. Ends
        /// within one unit are snapped together and the outline is marked closed. Any exception
        /// drops the remaining outlines of the block silently.
        /// </summary>
        private void AppendGroupOutline(List<List<Point>> pixeledges, List<List<ControlPoint>> cpoints)
        {
            try
            {
                for (int i = 0; i < cpoints.Count; i++)
                {
                    // The copy keeps the original CornerType values, which the PointF conversion
                    // below cannot carry.
                    List<ControlPoint> copypts = clsFunction.ControlPointsListCopy(cpoints[i]);

                    List<PointF> CP_F = clsFunction.ConvertToPointFList(cpoints[i]);
                    // CP_F is the thinned PointF list; newcps is built from it, and its corner
                    // types are filled in from copypts below.
                    CP_F = clsFunction.PointsReduceForBeziers(CP_F);
                    List<ControlPoint> newcps = clsFunction.ConvertToControlPoint(CP_F);

                    //Control Points 經過縮減，相對應的CornerType也需進行對應。
                    if (CP_F.Count < copypts.Count)
                    {
                        // When thinning removed no points, copypts stays as copied, corner types
                        // included.
                        int j = 0;
                        for (int l = 0; l < copypts.Count; l++)
                        {
                            // The search index j moves forward, so corners are matched in order
                            // along the thinned list, and starts again once it passes the end.
                            if (copypts[l].CornerType > 0)
                            {
                                if (j >= newcps.Count)
                                    j = 0;
                                while (j < newcps.Count)
                                {
                                    // Points count as the same when both coordinates match at two
                                    // decimals. For example, 3.004 and 3.001 both format as
                                    // "3.00".
                                    if (clsFunction.IsTheSamePoint(copypts[l], newcps[j], "0.00"))
                                    {
                                        newcps[j].CornerType = copypts[l].CornerType;
                                        break;
                                    }
                                    j++;
                                }
                            }
                        }

                        copypts = newcps;
                    }

                    // Closure is judged on the thinned points, so an outline with no points throws
                    // here and ends the loop.
                    bool closedFlag = false;
                    PointF F1 = CP_F[0];
                    PointF F2 = CP_F[CP_F.Count - 1];
                    // Exactly equal ends mean the outline is already closed, and nothing is
                    // snapped.
                    if ((F1.X == F2.X) && (F1.Y == F2.Y))
                        closedFlag = true;
                    else if (clsFunction.GetTwoPointDistance(F1, F2) <= 1.0)
                    {
                        // Ends up to one unit apart are forced onto the first point in both lists,
                        // so the lists stay equal and the closed state is true.
                        copypts[copypts.Count - 1] = new ControlPoint(F1, copypts[0].CornerType);
                        CP_F[CP_F.Count - 1] = new PointF(F1.X, F1.Y);
                        closedFlag = true;
                    }

                    // PEdges keeps the source pixel edges alongside the outline. Only PEdges and
                    // the four parallel lists are appended here; connect is sized by the
                    // constructor.
                    PEdges.Add(new List<Point>(pixeledges[i]));
                    CPs.Add(clsFunction.ControlPointsListCopy(copypts)); //ControlPoints
                    CPsF.Add(new List<PointF>(CP_F)); //ControlPoints
                    CP_closestate.Add(closedFlag); //Check for the start and end 

                    CPs_Selected.Add(false);
                }

            }
            catch
            { }
        }

        /// <summary>
        /// Disposing runs StopEvents only when a control exists, then empties every list and the
        /// relation table.
        /// </summary>
        public void Dispose()
        {
            if (_pic != null)
                StopEvents();

            for (int i = 0; i < KnotRelBeziers.Count; i++)
                KnotRelBeziers[i].Clear();
            KnotRelBeziers.Clear();

            for (int i = 0; i < KnotPoleLine.Count; i++)
                KnotPoleLine[i].Clear();
            KnotPoleLine.Clear();

            BCPoints.Clear();
            CloserOne_Relation.Clear();

            for (int i = 0; i < PEdges.Count; i++)
                PEdges[i].Clear();
            PEdges.Clear();


            for (int i = 0; i < CPs.Count; i++)
                CPs[i].Clear();
            CPs.Clear();

            for (int i = 0; i < CPsF.Count; i++)
                CPsF[i].Clear();
            CPsF.Clear();

            CP_closestate.Clear();
            CPs_Selected.Clear();
            // An empty 0×0 table matches the now empty outline lists.
            connect = new int[0, 0];
        }

        #region "Events Action"

        /// <summary>
        /// Handlers are added, not replaced, so each call must be matched by one StopEvents.
        /// </summary>
        internal void StartEvents()
        {
            if (_pic != null)
            {
                _pic.MouseUp += ImageControl_MouseUp;
                _pic.MouseDoubleClick += ImageControl_MouseDoubleClick;
                _pic.MouseMove += ImageControl_MouseMove;
                _pic.MouseDown += ImageControl_MouseDown;
                _pic.Paint += ImageControl_Paint;
            }

            _host.KeyDown += Form_KeyDown;
            _host.KeyUp += Form_KeyUp;
        }

        /// <summary>
        /// The selection is cleared first, so the host's toolbar is set to the no-selection state
        /// before the handlers are removed.
        /// </summary>
        internal void StopEvents()
        {
            UnSelectedAll();
            ActiveUITools();
            ActiveControlFlag();

            if (_pic != null)
            {
                _pic.MouseUp -= ImageControl_MouseUp;
                _pic.MouseDoubleClick -= ImageControl_MouseDoubleClick;
                _pic.MouseMove -= ImageControl_MouseMove;
                _pic.MouseDown -= ImageControl_MouseDown;
                _pic.Paint -= ImageControl_Paint;
            }

            _host.KeyDown -= Form_KeyDown;
            _host.KeyUp -= Form_KeyUp;
        }

        /// <summary>
        /// Keyboard handling. Esc first undoes a pending drag offset and only then clears the
        /// selection. Ctrl+C copies the selected outlines shifted by 10 units; Ctrl+V adds them.
        /// Ctrl/Shift with an arrow nudges the selection. A plain arrow steps to the next knot or
        /// the next outline.
        /// </summary>
        private void Form_KeyDown(object sender, KeyEventArgs e)
        {
            // Any exception during key handling is swallowed and the key is ignored.
            try
            {
                //Cancel selection
                if (e.KeyCode == Keys.Escape)
                {
                    if (Selector.Exist())
                    {
                        // During a drag, Esc cancels only the pending offset; a second Esc then
                        // clears the selection.
                        if ((move_x != 0) || (move_y != 0))
                            move_x = move_y = 0;
                        else
                            UnSelectedAll();
                        ActiveUITools();
                        ActiveControlFlag();
                    }
                    else if (BCAddStart)
                    {
                        // In add mode Esc drops the clicked points but stays in add mode.
                        BCPoints.Clear();
                        _pic.Invalidate();
                    }
                }
                else if (e.Control && e.KeyCode == Keys.C) //Copy selection //service for CP and BC 20171025 ok
                {
                    if (Selector.Exist())
                    {
                        // Each selected outline is copied whole, handles included, so the pasted
                        // shape is identical. For example, a knot at (5,7) is stored as (15,17).
                        copyPoints = new List<List<ControlPoint>>();
                        for (int i = 0; i < Selector.SelectedObj.Count; i++)
                        {
                            List<ControlPoint> curve = new List<ControlPoint>();
                            List<ControlPoint> cp = CPs[Selector.SelectedObj[i].CPs_Idx];

                            for (int j = 0; j < cp.Count; j++)
                            {
                                ControlPoint cps = new ControlPoint(new PointF(cp[j].x + 10, cp[j].y + 10), cp[j].CornerType);
                                curve.Add(cps);
                            }
                            copyPoints.Add(curve);
                        }
                        // The selection is cleared because paste runs only when nothing is
                        // selected.
                        UnSelectedAll();
                    }
                }
                else if (e.Control && e.KeyCode == Keys.V) //paste selection
                {
                    // BCAdd_Complete selects each pasted outline, so a second Ctrl+V does nothing
                    // until the selection is cleared.
                    if (!Selector.Exist() && copyPoints.Count > 0)
                    {
                        for (int i = 0; i < copyPoints.Count; i++)
                            BCAdd_Complete(copyPoints[i]);
                        ActiveUITools();
                        ActiveControlFlag();
                        // GetRelativeBC clears the drag preview here, since OnCP is not set after
                        // a paste.
                        GetRelativeBC();
                    }
                }
                else if (e.Control || e.Shift)
                {
                    // Ctrl+A and Shift+A both select every outline.
                    if (e.KeyCode == Keys.A)
                    {
                        SelectedAll();
                        ActiveUITools();
                        ActiveControlFlag();
                    }
                    else
                    {
                        // Holding Ctrl or Shift on a handle releases its mirror constraint.
                        // Elsewhere it turns on multi-select.
                        CtrlKey = true;

                        if (OnCP)
                        {
                            CPMoveALL = false;
                            // Only the first selected entry is read. Its point kind 1 or 2 marks a
                            // handle, which then moves freely.
                            int cp_idx = Selector.SelectedObj[0].cp_idx;
                            if ((cp_idx == 1) || (cp_idx == 2))
                                CPMoveFree = true;
                        }
                        else
                            MultiBCSelect = true;
                    }
                }
                else if (e.KeyCode == Keys.Delete)
                {
                    // Delete is ignored in add mode. Both confirmations default to No.
                    if (!BCAddStart)
                    {
                        if (OnCP)
                        {
                            if (MessageBox.Show("Remove a point?", "Warning",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                            {
                                string strMsg = "";
                                // DeleteCP returns false with a message when the point cannot go,
                                // for example a cross point or a handle.
                                if (!DeleteCP(ref strMsg))
                                    MessageBox.Show(strMsg, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            if (MessageBox.Show("Remove outlines?", "Warning",
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                                BCRemoved();
                        }
                    }
                }

                //Move Selected or Cps styled.
                if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Down) ||
                    (e.KeyCode == Keys.Left) || (e.KeyCode == Keys.Right))
                {
                    // This block runs after the branches above. With Ctrl or Shift held, the
                    // Ctrl/Shift branch has already set CtrlKey and either freed the handle or
                    // turned on multi-select.
                    if (Selector.Exist())
                    {
                        if (OnCP)
                        {
                            clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                            List<PointF> points = CPsF[bc.CPs_Idx];
                            Boolean closedflag = CP_closestate[bc.CPs_Idx];

                            // anchorflag is true only for knots, so only knots step with the arrow
                            // keys.
                            int knot_p;
                            if (bc.cp_idx == 0)
                                knot_p = 1;
                            else
                                knot_p = 0;
                            Boolean anchorflag = (knot_p != 0);

                            // Stepping and nudging both start from knot1 of the selected segment.
                            int knot_idx = bc.CP_knot1;
                            
                            if (e.Control || e.Shift)//Move Selection up/down/left/right.
                            {
                                // A nudge goes through the mouse-up path, with the target point
                                // standing in for the mouse position.
                                PointF p = CPsF[bc.CPs_Idx][knot_idx];
                                // Convert.ToInt16 rounds to the nearest whole unit, with ties to
                                // even.
                                int ix = Convert.ToInt16(p.X);
                                int iy = Convert.ToInt16(p.Y);
                                if (e.KeyCode == Keys.Up)
                                {
                                    move_y--;
                                    iy--;
                                }
                                else if (e.KeyCode == Keys.Down)
                                {
                                    move_y++;
                                    iy++;
                                }
                                else if (e.KeyCode == Keys.Left)
                                {
                                    move_x--;
                                    ix--;
                                }
                                else if (e.KeyCode == Keys.Right)
                                {
                                    move_x++;
                                    ix++;
                                }

                                // Because Ctrl or Shift is held, CtrlKey is true, so MoveCP moves
                                // the knot alone, without its handles. Mouse-up then sets move_x
                                // and move_y back to 0, so each key press is a one-unit step.
                                CPMoveStart = true;
                                MouseEventArgs mm = new MouseEventArgs(MouseButtons.Left, 1, ix, iy, 0);
                                ImageControl_MouseUp(sender, mm);
                            }
                            else if (anchorflag) //Move Next or Previous CP within outline Up/Left, Down/Right.
                            {
                                // Knots are three points apart. Open outlines clamp at their ends;
                                // closed ones wrap around.
                                if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Left))
                                    knot_idx -= 3;
                                else if ((e.KeyCode == Keys.Down) || (e.KeyCode == Keys.Right))
                                    knot_idx += 3;

                                // For example, a closed outline of 10 points has knots 0, 3, 6 and
                                // 9. Up from 0 gives -3, which wraps to 9; Down from 9 gives 12,
                                // which wraps to 0. On an open outline both stay at their ends.
                                if (knot_idx < 0)
                                {
                                    if (closedflag)                                    
                                        knot_idx = points.Count - 1;                                    
                                    else
                                        knot_idx = 0;
                                }
                                if (knot_idx > (points.Count - 1))
                                {
                                    if (closedflag)                                    
                                        knot_idx = 0;                                    
                                    else
                                        knot_idx = points.Count - 1;
                                }

                                if (knot_idx >= 0 && knot_idx <= (points.Count - 1))
                                {
                                    // All three indexes point at the new knot, and the point kind
                                    // stays 0, so the selection remains a knot.
                                    bc.CP_Idx = bc.CP_knot2 = bc.CP_knot1 = knot_idx;
                                    Selector.SelectedObj[0] = bc;
                                    GetRelativeBC();

                                    _pic.Invalidate();
                                }
                            }
                        }
                        else
                        {
                            if (e.Control || e.Shift) //Move Selection up/down/left/right.
                            {
                                // Mouse-up commits this through BCMoved only when BCMoveStart is
                                // set and an outline or its interior was hit. Otherwise the offset
                                // is simply reset.
                                if (e.KeyCode == Keys.Up)
                                    move_y--;
                                else if (e.KeyCode == Keys.Down)
                                    move_y++;
                                else if (e.KeyCode == Keys.Left)
                                    move_x--;
                                else if (e.KeyCode == Keys.Right)
                                    move_x++;

                                MouseEventArgs mm = new MouseEventArgs(MouseButtons.Left, 1, MousePosition.X, MousePosition.Y, 0);
                                ImageControl_MouseUp(sender, mm);
                            }
                            else //Move Next or Previous CP within outline Up/Left, Down/Right.
                            {
                                // Steps from the last selected outline to its neighbour by index.
                                // It clamps at the first and last outline and does not wrap; with
                                // three outlines, Down at outline 2 stays at 2.
                                int idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CPs_Idx;
                                UnSelectedAll();
                                if ((e.KeyCode == Keys.Up) || (e.KeyCode == Keys.Left))
                                    idx -= 1;
                                else if ((e.KeyCode == Keys.Down) || (e.KeyCode == Keys.Right))
                                    idx += 1;

                                if (idx < 0)
                                    idx = 0;
                                if (idx > (CPsF.Count - 1))
                                    idx = CPsF.Count - 1;

                                if (idx >= 0 && idx <= (CPsF.Count - 1))
                                {
                                    // Clearing the hit flags makes the new selection a plain
                                    // outline selection, with no point or curve target.
                                    OnRegion = OnBC = OnTargetLock = OnCP = false;
                                    clsBezierSelector.clsSelectedBCInfo bc = new clsBezierSelector.clsSelectedBCInfo(idx,
                                       CPsF[idx], CP_closestate[idx], GetRelationList(idx));

                                    Selector.AddBC(bc);
                                    CPs_Selected[idx] = true;
                                }
                            }

                            //For Choose ToolStrip
                            if (_host.Name.CompareTo("PicStitchMain") == 0)
                            {
                                // The host is cast only when its Name matches, so any other form
                                // gets no toolbar callback.
                                PicStitchMain ps = (PicStitchMain)Convert.ChangeType(_host, typeof(PicStitchMain));
                                ps.ChangeActiveBCTools();
                            }
                        }

                        _pic.Invalidate();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Releasing Ctrl or Shift ends multi-select and restores the default drag constraints.
        /// </summary>
        private void Form_KeyUp(object sender, KeyEventArgs e)
        {
            // ActiveControlFlag also clears BCAddStart and BCPoints, so releasing Ctrl or Shift in
            // add mode ends that mode.
            try
            {
				if ((e.KeyCode == Keys.ShiftKey) || (e.KeyCode == Keys.ControlKey))
                {
                    MultiBCSelect = false;
                    CtrlKey = false;
                    ActiveControlFlag();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Commits a drag on button release. Knots and handles go through MoveCP, whole outlines
        /// through BCMoved, and a rubber band through the box select. A right click asks the host
        /// form to update its point tools at the click position.
        /// </summary>
        private void ImageControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Add mode collects points on the press, so the release is ignored.
            if (e.Button == MouseButtons.Left)
            {
                if (BCAddStart)
                    return;

                // A click with no movement commits nothing. Only the flags and the offset are
                // reset below.
                if ((move_x != 0) || (move_y != 0))
                {
                    // A point drag is checked first, then an outline move, then the box select, so
                    // a single release does only one of them.
                    if (CPMoveStart && OnCP)
                        MoveCP();
                    else if (BCMoveStart && (OnBC || OnRegion))
                        BCMoved();
                    else if (ShowSquareSelect)
                        NewSelectBySquareSelect();
                }

                // BCMoveStart is not cleared here. It stays set until a press outside the selected
                // outlines clears it in MouseDown.
                if (OnCP && CPMoveStart)
                    CPMoveStart = false;
                move_x = move_y = 0;

                // Clearing DrawFromImage makes the next Paint redraw everything from the data
                // instead of the captured screen.
                DrawFromImage = ShowSquareSelect = false;
            }

            // This check runs for every mouse button; only a right click reaches the host's point
            // tools.
            if (_host.Name.CompareTo("PicStitchMain") == 0)
            {
                PicStitchMain ps = (PicStitchMain)Convert.ChangeType(_host, typeof(PicStitchMain));
                if (e.Button == MouseButtons.Right)
                    ps.ChangeActiveCPTools(e.X,e.Y);
            }

        }

        /// <summary>
        /// Windows Forms raises MouseDown for each press before DoubleClick, so in add mode the
        /// press handler has already handled the last point before BCAdd_Complete runs.
        /// </summary>
        private void ImageControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // CPAddEnabled is set only for a single selection on a curve. InsertCP then
                    // splits that segment at the clicked parameter.
                    if (CPAddEnabled)
                        InsertCP();
                    else if (BCAddStart)
                    {
                        // ActiveControlFlag ends add mode and clears the clicked points after the
                        // new outline has been added and selected.
                        BCAdd_Complete();
                        ActiveUITools();
                        ActiveControlFlag();
                        GetRelativeBC();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// While the left button is held, tracks the drag offset in image units. A move counts as a
        /// drag only past 2/zoom units, which keeps clicks from nudging points. On the first real
        /// drag the screen is captured into the buffer, so later frames draw only the moving
        /// overlay.
        /// </summary>
        private void ImageControl_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (BCAddStart)
                    return;

                // Mouse coordinates are converted to image units, so every offset and threshold
                // below is in image units.
                PointF mouse_P = new PointF(Convert.ToSingle(e.X), Convert.ToSingle(e.Y));
                ZoomTranslateBack(ref mouse_P);

                if (e.Button == MouseButtons.Left)
                {
                    // Outside the control the handler returns at once, so the offset keeps its
                    // last in-bounds value and no repaint is requested.
                    if ((e.X >= 0 && e.Y >= 0 && e.X < _pic.Width && e.Y < _pic.Height))
                    {
                        // The offset is measured from the image position of the last mouse-down,
                        // so it is a total, not a per-event step.
                        move_x = Convert.ToInt16(mouse_P.X) - MousePosition.X;
                        // For example, a press at image (100,50) and a current position of
                        // (107,48) give an offset of (7,-2).
                        move_y = Convert.ToInt16(mouse_P.Y) - MousePosition.Y;
                    }
                    else
                        return;

                    if (Selector.Exist())
                    {
                        // At zoom 1 a move must exceed 2 units; at zoom 4 the limit is 0.5, so any
                        // one-unit move counts.
                        if ((Math.Abs(move_x) > (2.0f / zoom_scale)) ||
                            (Math.Abs(move_y) > (2.0f / zoom_scale)))
                        {
                            if (OnCP)
                            {
                                if (!CPMoveStart)
                                {
                                    CPMoveStart = true;
                                    if (!DrawFromImage)
                                    {
                                        DrawFromImage = true;
                                        DrawImageBuffer();
                                    }
                                }

                                // The preview is updated on every move event once the drag has
                                // started.
                                if (CPMoveStart)
                                    GetCPMoveInfo(mouse_P);
                            }
                            else if (OnBC || OnRegion)
                            {
                                // This handler never sets BCMoveStart. An outline drag captures
                                // the buffer only if that flag was already set elsewhere.
                                if (BCMoveStart && !DrawFromImage)
                                {
                                    DrawFromImage = true;
                                    DrawImageBuffer();
                                }
                            }
                        }
                    }
                }

                // The control is repainted on every in-bounds move event, including plain
                // hovering.
                _pic.Invalidate();
            }
            catch
            { }
        }

        /// <summary>
        /// Updates the preview curves for a dragged knot or handle. Without the free flag a handle
        /// slides along its pole line: the mouse is projected perpendicularly onto the line through
        /// knot and handle. With connect-move the end snaps to a nearby free endpoint within 10
        /// units.
        /// </summary>
        private void GetCPMoveInfo(PointF mouse_P)
        {
            try
            {
                move_S = double.NaN;
                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cps_idx = bc.CPs_Idx;
                Boolean closedflag = bc.CP_closestate;
                int knot_p = bc.cp_idx;
                // Element 0 of each preview segment is the knot and element 1 its handle. knot_re
                // chooses which of the two the mouse drives.
                int knot_re = knot_p == 0 ? 0 : 1;

                int knot_counts = CPsF[cps_idx].Count;
                // The offset is taken against the preview's current position, not the stored
                // point, so repeated calls do not add up: the dragged point always ends exactly at
                // the mouse.
                List<PointF> bc_relations = new List<PointF>(KnotRelBeziers[0]);
                float FinalMoveX = mouse_P.X - bc_relations[knot_re].X;
                float FinalMoveY = mouse_P.Y - bc_relations[knot_re].Y;

                if (!CPMoveFree) //for moving control points at the bold one, along with its relation CPs.
                {
                    move_S = clsFunction.ConvertToSlope(bc_relations[0], bc_relations[1]);
                    // For example, with the knot at (0,0) and the handle at (2,2) the slope is 1.
                    // The mouse at (4,2) lies on y = -x + 6, which meets y = x at (3,3), so the
                    // handle slides to (3,3).
                    PointF new_MP = clsFunction.GetIntersection(bc_relations[0], move_S, mouse_P, -1.0 / move_S);
                    FinalMoveX = new_MP.X - bc_relations[knot_re].X;
                    FinalMoveY = new_MP.Y - bc_relations[knot_re].Y;
                }
                else if (CPConnectMove)
                {
                    // GetCloserKnot also records the target outline and end, which MoveCP later
                    // uses to link the two.
                    PointF closer_p = GetCloserKnot(mouse_P, 10);
                    if (!closer_p.IsEmpty)
                    {
                        FinalMoveX = closer_p.X - bc_relations[knot_re].X;
                        FinalMoveY = closer_p.Y - bc_relations[knot_re].Y;
                    }
                }

                //MoveX Y  0.0 means current location.
                if ((FinalMoveX != 0) || (FinalMoveY != 0))
                {
                    // The pole lines are rebuilt from scratch, because every segment's knot or
                    // handle has just moved.
                    KnotPoleLine.Clear();
                    for (int i = 0; i < KnotRelBeziers.Count; i++)
                    {
                        // Every segment in the preview starts at the same knot, so one offset
                        // moves that knot in all of them, including the segments of connected
                        // outlines.
                        KnotRelBeziers[i][knot_re] = new PointF(
                            KnotRelBeziers[i][knot_re].X + FinalMoveX,
                            KnotRelBeziers[i][knot_re].Y + FinalMoveY);

                        // ActiveControlFlag clears CPMoveALL for handles, so element 1 never gets
                        // the offset twice.
                        if (CPMoveALL)
                            KnotRelBeziers[i][1] = new PointF(
                                KnotRelBeziers[i][1].X + FinalMoveX,
                                KnotRelBeziers[i][1].Y + FinalMoveY);

                        // Each pole line joins a knot to its first handle.
                        List<PointF> temp = new List<PointF>();
                        temp.Add(KnotRelBeziers[i][0]);
                        temp.Add(KnotRelBeziers[i][1]);
                        KnotPoleLine.Add(temp);
                    }

                    // A closed one-segment outline has its first and last points on the same knot,
                    // so point 3 and handle 2 move with it.
                    if ((KnotRelBeziers.Count == 1) && (knot_re == 0) && closedflag && (knot_counts == 4))
                    {
                        KnotRelBeziers[0][3] = new PointF(KnotRelBeziers[0][3].X + FinalMoveX, KnotRelBeziers[0][3].Y + FinalMoveY);
                        if (CPMoveALL)
                            KnotRelBeziers[0][2] = new PointF(KnotRelBeziers[0][2].X + FinalMoveX, KnotRelBeziers[0][2].Y + FinalMoveY);

                        List<PointF> temp = new List<PointF>();
                        temp.Add(KnotRelBeziers[0][0]);
                        temp.Add(KnotRelBeziers[0][2]);
                        KnotPoleLine.Add(temp);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Stores the press position in image units and runs the click logic. In add mode a point
        /// is kept only when it lies at least 20/zoom units, as converted by ConvertToPixel, from
        /// every earlier point.
        /// </summary>
        private void ImageControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Exceptions are swallowed, so a failed hit test leaves the selection as it was.
            try
            {
                PointF mouse_P = new PointF(Convert.ToSingle(e.X), Convert.ToSingle(e.Y));
                ZoomTranslateBack(ref mouse_P);
                // This anchor is rounded to whole units. Later offsets are measured from it, so
                // sub-unit mouse positions are lost.
                MousePosition = new Point(Convert.ToInt16(mouse_P.X), Convert.ToInt16(mouse_P.Y));

                if (e.Button == MouseButtons.Left)
                {
                    float pt_half = pt_size / 2.0f;
                    // Pressing outside the selected outlines ends an outline move.
                    if (((OnRegion || OnBC) && BCMoveStart) && !Selector.CheckPointInOutlineRegion(mouse_P, 1.0f/zoom_scale))
                        BCMoveStart = false;

                    // Outside add mode, Select runs unless an outline curve or interior is hit
                    // while BCMoveStart is set. Such a press keeps the selection for dragging. A
                    // press on a point always reselects.
                    if (BCAddStart)
                    {

                        // A point equal to an existing one is ignored at once. Otherwise any
                        // earlier point nearer than the scaled 20 units also blocks the new one.
                        if (!BCPoints.Contains(mouse_P))
                        {
                            bool inlist = false;
                            for (int j = 0; j < BCPoints.Count; j++)
                            {
                                if (clsFunction.GetTwoPointDistance(BCPoints[j], mouse_P) <
                                    clsFunction.ConvertToPixel(20.0 / zoom_scale))
                                {
                                    inlist = true;
                                    break;
                                }
                            }

                            if (!inlist)
                            {
                                BCPoints.Add(mouse_P);
                                _pic.Invalidate();
                            }
                        }
                    }
                    else if ((!((OnRegion || OnBC || OnCP) && ((!OnRegion && !OnBC) || BCMoveStart)) || OnCP))
                        Select();

                    // The box select starts only when the click left nothing selected.
                    if (!Selector.Exist())
                        ShowSquareSelect = true;
                    else
                        ShowSquareSelect = false;

                    // The screen is captured once, at the start of add mode or of a box select.
                    // Later frames reuse that capture.
                    if (!DrawFromImage && (BCAddStart || ShowSquareSelect))
                    {
                        DrawFromImage = true;
                        DrawImageBuffer();
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Paints into cp_image first and then copies it to the control. During a drag the captured
        /// screen is the background and only the moving overlay is drawn. Otherwise all outlines
        /// and points are redrawn on white.
        /// </summary>
        private void ImageControl_Paint(object sender, PaintEventArgs e)
        {
            // Exceptions are swallowed, so a failed paint leaves the control as it was last
            // painted.
            try
            {
                // When the control has no image, the size check throws and the catch skips the
                // whole paint.
                if (cp_image == null || cp_image.Size != _pic.Image.Size)
                    cp_image = new Bitmap(_pic.Image.Width, _pic.Image.Height);
                Graphics G = Graphics.FromImage(cp_image);

                if (DrawFromImage) //For moving BOC or Cp.
                    G.DrawImage(BufferImage, 0, 0);
                else
                    G.Clear(Color.White);
                G.Dispose();

                G = Graphics.FromImage(cp_image);
                G.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                G.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

                System.Drawing.Drawing2D.Matrix transformMatrix = new System.Drawing.Drawing2D.Matrix();
                // The pan is divided by zoom before the scale is appended, so the combined
                // transform maps p to p*zoom + Pan, matching ZoomTranslate.
                transformMatrix.Translate(clsFunction.Pan.X / zoom_scale, clsFunction.Pan.Y / zoom_scale);
                // For example, with zoom 2 and Pan (10,20) the matrix translates by (5,10) and
                // then scales, so image point (3,4) is drawn at (16,28).
                transformMatrix.Scale(zoom_scale, zoom_scale, System.Drawing.Drawing2D.MatrixOrder.Append);

                G.Transform = transformMatrix;
                if (DrawFromImage)
                {
                    // While dragging, only the moving overlay, the add-mode points and the select
                    // rectangle are drawn. The captured screen supplies the rest.
                    funDrawMovingBCCP(G);

                    funDrawBCAddControlPoints(G);
                    funDrawRectangleSelect(G);
                }
                else
                {
                    if (ShowOrgOutline)
                    {
                        // The background is cloned on every paint, and both copies are disposed
                        // before the next one is made.
                        using (Bitmap org_clone = (Bitmap)org_image.Clone())
                        using (Bitmap org_copy = new Bitmap(org_clone))
                            G.DrawImage(org_copy, 0, 0, org_copy.Width, org_copy.Height);
                    }

                    funDrawBezierCurves(G);

                    funDrawBCControlPoints(G);
                }

                // The composed image is copied without the transform, because cp_image already
                // holds the zoomed drawing.
                e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                e.Graphics.Clear(Color.White);
                e.Graphics.DrawImage(cp_image, 0, 0);

                G.Dispose();
            }
            catch
            { }
        }

        #endregion

        #region " NewOutline Actions "

        //選擇後才能觸發，滑鼠下一個CP動作
        public void BCAdd()
        {
            // BCAddEnabled is true only when nothing is selected. ActiveControlFlag clears add
            // mode, so it runs before BCAddStart is set, never after.
            if (BCAddEnabled)
            {
                UnSelectedAll();
                ActiveUITools();
                ActiveControlFlag();

                BCAddEnabled = false;
                BCAddStart = true;

                if (_host.Name.CompareTo("PicStitchMain") == 0)
                {
                    PicStitchMain ps = (PicStitchMain)Convert.ChangeType(_host, typeof(PicStitchMain));
                    ps.ChangeActiveBCTools();
                }
            }
        }

        /// <summary>
        /// Finishes a freehand outline. It needs at least three clicked points, which are fitted to
        /// Bezier points.
        /// </summary>
        private bool BCAdd_Complete()
        {
            try
            {
                bool addsuccess = false;
                // At least three points are needed. With fewer, nothing is added and add mode
                // continues.
                if (BCPoints.Count > 2)
                {
                    // The clicked points are turned into Bezier points by GeoMath, then into
                    // ControlPoints for storage.
                    List<PointF> lines = GeoMath.GetBezierCurvePoints(BCPoints);
                    List<ControlPoint> newpoints = clsFunction.ConvertToControlPoint(lines);

                    addsuccess = BCAdd_Complete(newpoints);
                }

                return addsuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds the outline, deciding whether it is closed from its own ends, and selects it.
        /// </summary>
        private bool BCAdd_Complete(List<ControlPoint> cpoints)
        {
            try
            {
                bool addsuccess = false;

                // The new outline gets a connect row and column of 0. Endpoints that touch other
                // outlines stay unlinked until BCConnect is run.
                int newidx = AddCPList(cpoints, clsFunction.IsClosedLoop(cpoints), true);
                if (newidx >= 0)
                {
                    clsBezierSelector.clsSelectedBCInfo bc = new clsBezierSelector.clsSelectedBCInfo(newidx,
                            CPsF[newidx], CP_closestate[newidx], GetRelationList(newidx));
                    // The Selector entry and CPs_Selected are set together, so the drawing and
                    // BCMoved agree on what is selected.
                    Selector.AddBC(bc);
                    CPs_Selected[newidx] = true;

                    addsuccess = true;
                    ActiveUITools();
                    ActiveControlFlag();
                }
                return addsuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes every selected outline, taking the highest index first so that the collected
        /// indices stay valid.
        /// </summary>
        public bool BCRemoved()
        {
            try
            {
                if (!Selector.Exist())
                    return false;

                // Indexes are collected first, because RemoveCPList shifts every later outline
                // down by one.
                List<int> bc_idx = new List<int>();
                for (int idx = 0; idx < Selector.SelectedObj.Count; idx++)
                    bc_idx.Add(Selector.SelectedObj[idx].CPs_Idx);

                // For example, with selected outlines [4,1,6] the removal order is 6, 4, 1.
                // Removing 1 first would turn outline 4 into 3.
                bc_idx.Sort();
                for (int idx = bc_idx.Count - 1; idx >= 0; idx--)
                    RemoveCPList(bc_idx[idx]);

                UnSelectedAll();
                ActiveUITools();
                ActiveControlFlag();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Moves every selected outline by the drag offset. An endpoint that is joined to an
        /// outline outside the selection stays put, so connections are not torn apart.
        /// </summary>
        private bool BCMoved()
        {
            try
            {
                if (!Selector.Exist() || ((move_x == 0) && (move_y == 0)))
                    return false;

                // The offset is in whole units, as it is built in MouseMove.
                float move_fx = Convert.ToSingle(move_x);
                float move_fy = Convert.ToSingle(move_y);

                int conn_size = CPs.Count;
                for (int sidx = 0; sidx < Selector.SelectedObj.Count; sidx++)
                {
                    clsBezierSelector.clsSelectedBCInfo scp = Selector.SelectedObj[sidx];
                    int bc_idx = scp.CPs_Idx;

                    List<ControlPoint> moving_cps = CPs[bc_idx];
                    for (int k = 0; k < moving_cps.Count; k++)
                    {
                        //End points moves are relations to control points
                        if ((k==0 || k==(moving_cps.Count-1))  && IsACrossPoint(bc_idx, k))
                        {
                            //Cross Point's other BCs is not selected.
                            bool groupmove = false;
                            for (int idx = 0; idx < conn_size; idx++)
                            {
                                // The row of this outline in connect is scanned for any relation
                                // that uses the endpoint being moved.
                                int connid = connect[bc_idx, idx];
                                int conn_bcid = -1;
                                if (connid != 0)
                                {
                                    if (k == 0)
                                    {
                                        // For the start point, codes 1, 2, 5 and 6 mean another
                                        // outline touches there; for the end point, codes 3, 4, 5
                                        // and 6.
                                        if ((connid == 1) || (connid == 2) || (connid == 5) || (connid == 6))
                                            conn_bcid = idx;
                                    }
                                    else
                                    {
                                        if ((connid == 3) || (connid == 4) || (connid == 5) || (connid == 6))
                                            conn_bcid = idx;
                                    }
                                }

                                if (conn_bcid != -1)
                                {
                                    // For example, if outline 0's end is joined to outline 1's
                                    // start (code 3) and only outline 0 is selected, every point
                                    // of 0 moves except its last. When both outlines are selected,
                                    // both endpoints move together.
                                    if (!CPs_Selected[conn_bcid])
                                    {
                                        groupmove = true;
                                        break;
                                    }
                                }
                            }                            
                            if (groupmove)
                                continue;
                        }
                        
                        // Points are changed in place; UpdateCPList then stores a copy and
                        // regenerates CPsF.
                        moving_cps[k].x += move_fx;
                        moving_cps[k].y += move_fy;
                    }
                    UpdateCPList(bc_idx, moving_cps);

                    // The selection entry holds its own point list, so it is refreshed from CPsF
                    // after the move.
                    scp.CPsF = new List<PointF>(CPsF[bc_idx]);
                    Selector.SelectedObj[sidx] = scp;
                }
                _pic.Invalidate();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Closes each selected open outline with at least four points. Outlines with a joined
        /// endpoint are refused. The message and result describe only the last outline handled.
        /// </summary>
        public bool BCClosed(out string strMsg)
        { 
            try
            {
                strMsg = "";

                bool fsuccess = false;
                if (!Selector.Exist())
                {
                    strMsg = "Please Select Any Opened Outline!";
                    return false;
                }

                for (int Bidx = 0; Bidx < Selector.SelectedObj.Count; Bidx++)
                {
                    clsBezierSelector.clsSelectedBCInfo scp = Selector.SelectedObj[Bidx];
                    int CPs_idx = scp.CPs_Idx;

                    List<ControlPoint> cps = CPs[CPs_idx];

                    // For example, a 4-point outline is a single segment; fewer points cannot form
                    // one, so the outline is refused.
                    if (cps.Count >= 4)
                    {
                        if (IsACrossPoint(CPs_idx, 0) || IsACrossPoint(CPs_idx, cps.Count-1))
                        {
                            strMsg = "Exist Cross Points,Closed Outline Action Is Not Allow!";
                            fsuccess = false;
                            continue;
                        }

                        // ClosedCPList either appends a closing segment or snaps the last point,
                        // and sets the closed state.
                        ClosedCPList(CPs_idx);
                        scp.CPsF = new List<PointF>(CPsF[CPs_idx]);
                        scp.CP_closestate = true;
                        Selector.SelectedObj[Bidx] = scp;

                        ActiveUITools();
                        ActiveControlFlag();

                        strMsg = "";
                        fsuccess = true;
                    }
                    else
                    {
                        strMsg = "Control Points Less Than 4,Close Outline Action Is Not Allow!";
                        fsuccess = false;
                    }
                }

                _pic.Invalidate();
                return fsuccess;
            }
            catch
            {
                strMsg = "Closed Outlines Action Error!";
                return false;
            }
        }

        /// <summary>
        /// Splits an outline. On a curve it first inserts a knot at CP_t, as InsertCP does; the
        /// split is then made at that new knot, at knot_idx+3. On a knot it splits there. A single
        /// result replaces the outline in place and is marked open; two results become separate
        /// outlines.
        /// </summary>
        public bool BCSplit()
        {
            try
            {
                if (!Selector.Exist())
                    return false;

                // Only the first selected entry is split.
                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int my_pidx = bc.CPs_Idx;
                int bc_idx = bc.CP_Idx;
                int knot_idx = bc.CP_knot1;
                float csher_val = bc.CP_t;
                int cp_idx = bc.cp_idx;

                List<ControlPoint> cps = CPs[my_pidx];
                int rst_idx_at = knot_idx; //default spilit at knot_1

                PointF[] new_bz_pts = new PointF[4];
                PointF[] csher_pts = new PointF[7];
                if (OnBC)
                {
                    new_bz_pts[0] = new PointF(cps[knot_idx].x, cps[knot_idx].y);
                    new_bz_pts[1] = new PointF(cps[knot_idx + 1].x, cps[knot_idx + 1].y);
                    new_bz_pts[2] = new PointF(cps[knot_idx + 2].x, cps[knot_idx + 2].y);
                    new_bz_pts[3] = new PointF(cps[knot_idx + 3].x, cps[knot_idx + 3].y);

                    csher_pts = clsFunction.GenSplitBezierCurves(new_bz_pts, csher_val).ToArray();
                    
                    // The two old handles at knot_idx+1 and knot_idx+2 are removed, and points 5
                    // down to 1 of the split are inserted at knot_idx+1 in reverse, so they end up
                    // in order. For example, with knot_idx 3 the new knot lands at index 6.
                    rst_idx_at = knot_idx + 1;
                    cps.RemoveAt(rst_idx_at);
                    cps.RemoveAt(rst_idx_at);

                    for (int i = 5; i > 0; i--)
                    {
                        ControlPoint ctrip = new ControlPoint(csher_pts[i].X, csher_pts[i].Y);
                        cps.Insert(rst_idx_at, ctrip);
                    }

                    rst_idx_at = knot_idx + 3;
                }
                else if (OnCP)
                    rst_idx_at = knot_idx;

                List<List<ControlPoint>> results = clsFunction.GenSplitBezierCurves(
                    cps, rst_idx_at, CP_closestate[my_pidx]);
                if (results.Count == 1)
                    UpdateCPList(my_pidx, results[0], false);
                else
                    SplitCPList(my_pidx, results[0], results[1]);


                // The selection is cleared because its indexes and point lists are out of date
                // after the split.
                UnSelectedAll();
                ActiveUITools();
                ActiveControlFlag();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Without a point selected, clears every relation of each selected outline. With an
        /// endpoint selected, only the relations on that end are removed. A double link 5 or 6 is
        /// reduced to the single code of the other end, with the mirror codes kept for 2 and 3.
        /// </summary>
        public bool BCDisconnect()
        { 
            if (!Selector.Exist())
                return false;

            try
            {
                int CPe_idx, BC_idx;
                // The table's own size is used, which matches the number of outlines while the
                // parallel lists are kept in step.
                int c_size = connect.GetUpperBound(0) + 1;

                // With no point selected, every relation of each selected outline is cleared in
                // both directions, whatever end it uses.
                if (!OnCP)
                {
                    for (int Sidx = 0; Sidx < Selector.SelectedObj.Count; Sidx++)
                    {
                        clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[Sidx];
                        CPe_idx = bc.CPs_Idx;
                        BC_idx = bc.CP_Idx;

                        for (int Cidx = 0; Cidx < c_size; Cidx++)
                        {
                            int conn_val = connect[CPe_idx, Cidx];
                            if (conn_val != 0)
                            {
                                connect[Cidx, CPe_idx] = 0;
                                connect[CPe_idx, Cidx] = 0;
                            }
                        }
                    }

                    UnSelectedAll();
                }
                else
                {
                    clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                    CPe_idx = bc.CPs_Idx;
                    BC_idx = bc.CP_Idx;
                    int OtherCP_pidx = 0;
                    // OtherCP_pidx is 1 only when the selected point is the outline's last index.
                    // Any other point is treated as the start.
                    if (BC_idx == CPs[CPe_idx].Count - 1)
                        OtherCP_pidx = 1;

                    for (int Cidx = 0; Cidx < c_size; Cidx++)
                    {
                        int conn_val = connect[CPe_idx, Cidx];

                        // Single codes on the chosen end are removed in both directions.
                        if (((OtherCP_pidx == 0) && (conn_val == 1 || conn_val == 2)) ||
                           ((OtherCP_pidx == 1) && (conn_val == 3 || conn_val == 4))
                            )
                        {
                            connect[Cidx, CPe_idx] = 0;
                            connect[CPe_idx, Cidx] = 0;
                            continue;
                        }

                        if (conn_val == 5)
                        {
                            if (OtherCP_pidx == 0)
                            {
                                // For example, code 5 joins start to start and end to end.
                                // Disconnecting the start leaves end-to-end, code 4; disconnecting
                                // the end leaves code 1.
                                connect[Cidx, CPe_idx] = 4;
                                connect[CPe_idx, Cidx] = 4;
                            }
                            else
                            {
                                connect[Cidx, CPe_idx] = 1;
                                connect[CPe_idx, Cidx] = 1;
                            }
                        }
                        else if (conn_val == 6)
                        {
                            if (OtherCP_pidx == 0)
                            {
                                // For code 6, disconnecting the start leaves this outline's end on
                                // the other's start: 3 in this outline's row and 2 in the mirror
                                // entry. Disconnecting the end gives the reverse.
                                connect[Cidx, CPe_idx] = 2;
                                connect[CPe_idx, Cidx] = 3;
                            }
                            else
                            {
                                connect[Cidx, CPe_idx] = 3;
                                connect[CPe_idx, Cidx] = 2;
                            }
                        }
                    }

                    // The selection entry's relation list is refreshed, so ActiveUITools sees the
                    // reduced relations.
                    bc.connect = GetRelationList(CPe_idx);
                    Selector.SelectedObj[0] = bc;
                }

                ActiveUITools();
                ActiveControlFlag();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Connects the selected outlines pairwise within 5 units with the same codes as
        /// GenRelational, snapping the first outline of each pair onto the second. Closed outlines
        /// are not refused here, and the first pair that matches nothing stops only the inner loop,
        /// leaving a message.
        /// </summary>
        private bool BCConnect_Old(out string strMsg)
        {
            try
            {
                strMsg = "";

                // With a threshold of 5, every "threshold > 0" test below is true, so matched ends
                // are always snapped.
                double threshold = 5.0;
                bool addrelation = false;
                int i, j;
                PointF r_cps, r_cpe, l_cps, l_cpe;
                int Aidx, Bidx;

                // Any selected outline whose own ends are within the threshold stops the whole
                // action before any relation is written.
                for (i = 0; i < Selector.SelectedObj.Count; i++)
                {
                    Aidx = Selector.SelectedObj[i].CPs_Idx;

                    List<PointF> plist = CPsF[Aidx];
                    r_cps = plist[0];
                    r_cpe = plist[plist.Count - 1];
                    if (clsFunction.GetTwoPointDistance(r_cps, r_cpe) <= threshold)
                    {
                        strMsg = "曲線頭尾端點太近，無法做Connection判定!";
                        return false;
                    }
                }

                for (i = 0; i < Selector.SelectedObj.Count; i++)
                {
                    Aidx = Selector.SelectedObj[i].CPs_Idx;

                    List<PointF> plist_A = CPsF[Aidx];
                    r_cps = plist_A[0];
                    r_cpe = plist_A[plist_A.Count - 1];

                    for (j = (i + 1); j < Selector.SelectedObj.Count; j++)
                    {
                        clsBezierSelector.clsSelectedBCInfo addCP = Selector.SelectedObj[j];
                        Bidx = addCP.CPs_Idx;

                        List<PointF> plist_B = CPsF[Bidx];
                        l_cps = plist_B[0];
                        l_cpe = plist_B[plist_B.Count - 1];

                        double r_sl = clsFunction.GetTwoPointDistance(r_cps, l_cps);
                        double r_sr = clsFunction.GetTwoPointDistance(r_cps, l_cpe);
                        double r_el = clsFunction.GetTwoPointDistance(r_cpe, l_cps);
                        double r_er = clsFunction.GetTwoPointDistance(r_cpe, l_cpe);

                        if ((r_sl < threshold) && (r_er < threshold))
                        {
                            connect[Aidx, Bidx] = 5;
                            connect[Bidx, Aidx] = 5;

                            if (threshold > 0.0)
                            {
                                plist_A[0] = new PointF(plist_B[0].X, plist_B[0].Y);
                                plist_A[plist_A.Count - 1] = new PointF(plist_B[plist_B.Count - 1].X, plist_B[plist_B.Count - 1].Y);
                            }

                            addrelation = true;
                        }
                        else if ((r_sr < threshold) && (r_el < threshold))
                        {
                            connect[Aidx, Bidx] = 6;
                            connect[Bidx, Aidx] = 6;

                            if (threshold > 0.0)
                            {
                                plist_A[0] = new PointF(plist_B[plist_B.Count - 1].X, plist_B[plist_B.Count - 1].Y);
                                plist_A[plist_A.Count - 1] = new PointF(plist_B[0].X, plist_B[0].Y);
                            }

                            addrelation = true;
                        }
                        else if (r_sl < threshold)
                        {
                            connect[Aidx, Bidx] = 1; // R_s to L_s
                            connect[Bidx, Aidx] = 1;

                            if (threshold > 0.0)
                                plist_A[0] = new PointF(plist_B[0].X, plist_B[0].Y);

                            addrelation = true;
                        }
                        else if (r_sr < threshold)
                        {
                            connect[Aidx, Bidx] = 2; // R_s to L_e
                            connect[Bidx, Aidx] = 3;

                            if (threshold > 0.0)
                                plist_A[0] = new PointF(plist_B[plist_B.Count - 1].X, plist_B[plist_B.Count - 1].Y);

                            addrelation = true;
                        }
                        else if (r_el < threshold)
                        {
                            connect[Aidx, Bidx] = 3; // R_e to L_s
                            connect[Bidx, Aidx] = 2;

                            if (threshold > 0.0)
                                plist_A[plist_A.Count - 1] = new PointF(plist_B[0].X, plist_B[0].Y);

                            addrelation = true;
                        }
                        else if (r_er < threshold)
                        {
                            connect[Aidx, Bidx] = 4; // R_e to L_e
                            connect[Bidx, Aidx] = 4;
                            if (threshold > 0.0)
                                plist_A[plist_A.Count - 1] = new PointF(plist_B[plist_B.Count - 1].X, plist_B[plist_B.Count - 1].Y);

                            addrelation = true;
                        }
                        else
                        {
                            strMsg = "無法完成Connection作業，請移動控制點，以確認連結關係!";
                            break;
                        }
                        // Outline A's lists are rewritten after every pair, and CPs is rebuilt
                        // from the PointF list.
                        CPsF[Aidx] = new List<PointF>(plist_A);
                        CPs[Aidx] = clsFunction.ConvertToControlPoint(plist_A);
                    }
                }
                // On success the selection is cleared and the control repainted. On failure
                // without a message, a default message is set.
                if (addrelation)
                {
                    UnSelectedAll();
                    _pic.Invalidate();
                }
                else if (strMsg == "")
                    strMsg = "無法確認連結關係!";

                return addrelation;
            }
            catch
            {
                strMsg = "Connect Outlines Action Error!";
                return false;
            }
        }

        /// <summary>
        /// Joins each pair of selected open outlines whose ends are within 5 units, snapping them.
        /// Pairs already related are left as they are. The first pair that cannot be joined stops
        /// the whole action.
        /// </summary>
        public bool BCConnect(out string strMsg)
        {
            strMsg = "";
            bool fsuccess = false;
            try
            {
                int i, j, ci, cj;
                clsBezierSelector.clsSelectedBCInfo bci, bcj;
                double threshold = 5.0;

                // Every selected outline is checked first, so a closed or nearly closed outline
                // refuses the action before any relation is written.
                for (i = 0; i < Selector.SelectedObj.Count; i++)
                {
                    bci = Selector.SelectedObj[i];

                    List<PointF> plist = CPsF[bci.CPs_Idx];
                    PointF p_s = plist[0];
                    PointF p_e = plist[plist.Count - 1];

                    //Closed Outline Connect Deny.
                    if (bci.CP_closestate)
                    {
                        strMsg = "封閉輪廓不可與其他輪廓建立串聯關係!";
                        return false;
                    }

                    // For example, an outline whose ends are 4 units apart is refused, because
                    // with a 5-unit threshold either end could match.
                    if (clsFunction.GetTwoPointDistance(p_s, p_e) <= threshold)
                    {
                        strMsg = "曲線頭尾端點太近，無法做Connection判定!";
                        return false;
                    }
                }

                // Each unordered pair of selected outlines is visited once, with i before j in
                // selection order.
                for (i = 0; i < Selector.SelectedObj.Count - 1; i++)
                {
                    fsuccess = false;
                    strMsg = "";
                    bci = Selector.SelectedObj[i];
                    ci = bci.CPs_Idx;                    
                    for (j = (i + 1); j < Selector.SelectedObj.Count; j++)
                    {
                        bcj = Selector.SelectedObj[j];
                        cj = bcj.CPs_Idx;

                        //Relation with connect_cp_index
                        if (!(connect[ci, cj] > 0))
                        {
                            // GenRelational snaps outline ci's endpoints onto cj's when they are
                            // within 5 units. Pairs already linked count as success without being
                            // touched.
                            fsuccess = GenRelational(ci, cj, threshold);
                            if (!fsuccess)
                            {
                                strMsg = "無法完成Connection作業，請移動控制點，以確認連結關係!";
                                break;
                            }
                            else
                            {
                                // The pair's relation is recomputed after each link, so the
                                // selection entry is refreshed to hold the new relations.
                                GenRelationTable(new List<int> { ci, cj });
                                bci = new clsBezierSelector.clsSelectedBCInfo(ci, CPsF[ci], CP_closestate[ci],
                                               GetRelationList(ci));
                                Selector.SelectedObj[i] = bci;
                            }
                        }
                        else
                            fsuccess = true;
                    }

                    // The first pair that cannot be linked stops all further pairs, and relations
                    // made before it are kept.
                    if (!fsuccess)
                    {
                        break;
                    }                    
                }

                // On success the toolbar and drag flags are recomputed. The selection is kept,
                // holding the refreshed relation lists.
                if (fsuccess)
                {                    
                    ActiveUITools();
                    ActiveControlFlag();
                }
                else if (strMsg == "")
                    strMsg = "無法確認連結關係!";

                return fsuccess;
            }
            catch
            {
                strMsg = "Connect Outlines Action Error!";
                return fsuccess;
            }
        }

        /// <summary>
        /// Merges related outlines into one. With more than two, the chain starts at an outline
        /// that has exactly one selected neighbour, when there is one, and follows the relations.
        /// Double links 5 and 6 cannot be chained. Each piece is reversed as needed so that the end
        /// of one meets the start of the next.
        /// </summary>
        public bool BCMerge()
        { 
            try
            {
                // At least two outlines must be selected.
                if (!Selector.Exist() || (Selector.SelectedObj.Count == 1))
                    return false;

                List<int> selectCps = Selector.GetAllCPsIdxValue();
                int cp_idx = selectCps[0];
                int CP_RelationType = 0;
                List<int> mergeOrder = new List<int>();

                if (selectCps.Count == 2)
                {
                    // For two outlines, the code is read from the first outline's row; 0 means
                    // they are not linked and nothing is merged.
                    CP_RelationType = connect[selectCps[0], selectCps[1]];
                    if (CP_RelationType <= 0)
                        return false;

                    mergeOrder.Add(selectCps[0]);
                    mergeOrder.Add(selectCps[1]);
                }
                else if (selectCps.Count > 2)
                {
                    List<List<int>> SelectCpsRelation = new List<List<int>>();
                    for (int i = 0; i < selectCps.Count; i++)
                        SelectCpsRelation.Add(GetRelationCPsIdx(selectCps[i]));


                    // For each selected outline, this counts how many other selected outlines list
                    // it among their relations. The two ends of a chain have a count of 1.
                    List<int> connectivity = new List<int>();
                    for (int i = 0; i < selectCps.Count; i++)
                    {
                        cp_idx = selectCps[i];
                        connectivity.Add(0);
                        for (int j = 0; j < SelectCpsRelation.Count; j++)
                        {
                            if (i == j)
                                continue;
                            if (SelectCpsRelation[j].Contains(cp_idx))
                                connectivity[i]++;
                        }
                    }

                    cp_idx = -1;
                    // The loop does not stop early, so the last outline in selection order with a
                    // count of 1 starts the chain. For example, in a chain A–B–C with counts 1, 2
                    // and 1, C is taken.
                    for (int i = 0; i < connectivity.Count; i++)
                    {
                        if (connectivity[i] == 1)
                            cp_idx = selectCps[i];
                    }
                    if (cp_idx == -1)
                        cp_idx = selectCps[0];

                    List<int> rest_cps = new List<int>(selectCps);
                    mergeOrder.Add(cp_idx);
                    rest_cps.Remove(cp_idx);

                    int i2 = 0;
                    while (true)
                    {
                        // Greedy walk: from the current outline, the first remaining outline
                        // linked to it is appended and becomes current, and the scan starts over.
                        // Outlines never reached are not merged and stay as they are.
                        int up_idx = rest_cps[i2];
                        CP_RelationType = connect[cp_idx, up_idx];
                        if (CP_RelationType > 0)
                        {
                            // A double link 5 or 6 refuses the whole merge.
                            if (CP_RelationType == 5 || CP_RelationType == 6)
                                return false;
                            mergeOrder.Add(up_idx);
                            rest_cps.Remove(up_idx);

                            cp_idx = up_idx;
                            if (rest_cps.Count > 0)
                            {
                                i2 = 0;
                                continue;
                            }
                            else
                                break;
                        }

                        i2++;
                        if (i2 >= rest_cps.Count)
                            break;
                    }
                }

                if (mergeOrder.Count > 0)
                {
                    List<ControlPoint> temppoints = new List<ControlPoint>();
                    for (int k = 1; k < mergeOrder.Count; k++)
                    {
                        // The code is read from the previous outline's row, so it tells which end
                        // of each piece forms the joint.
                        CP_RelationType = connect[mergeOrder[(k - 1)], mergeOrder[k]];
                        if (k == 1)
                        {
                            temppoints = clsFunction.ControlPointsListCopy(CPs[mergeOrder[(k - 1)]]);
                            // The first piece is reversed when it is joined at its start, so that
                            // its end becomes the joining point.
                            if ((CP_RelationType == 1) || (CP_RelationType == 2))
                                temppoints.Reverse(); //Connect n_CPs based on connect type.
                        }

                        // For example, if A's end meets B's start (code 3), both are appended as
                        // they are. If A's start meets B's end (code 2), both are reversed, so
                        // reversed A ends at its old start and reversed B begins at its old end.
                        List<ControlPoint> affpoints = clsFunction.ControlPointsListCopy(CPs[mergeOrder[k]]);
                        if ((CP_RelationType == 2) || (CP_RelationType == 4) ||
                            (CP_RelationType == 5))
                            affpoints.Reverse(); //Connect n_CPs based on connect type.


                        // The merged outline is closed when its first and last points are equal
                        // after appending.
                        temppoints = clsFunction.PointsAppend(temppoints, affpoints);
                    }

                    // Exact float equality is used, so ends that are only close leave the merged
                    // outline open.
                    Boolean closedflag = false;
                    if (temppoints[0].x ==  temppoints[temppoints.Count-1].x && 
                        temppoints[0].y == temppoints[temppoints.Count - 1].y)
                        closedflag = true;

                    // Sources are removed from the highest index first, and the merged outline is
                    // then added at the end.
                    mergeOrder.Sort();
                    for (int k = mergeOrder.Count - 1; k >= 0; k--)
                        RemoveCPList(mergeOrder[k]);
                    UnSelectedAll();
                    

                    // The merged outline is added with an empty connect row, so relations the
                    // pieces had with unmerged outlines are not carried over.
                    AddCPList(temppoints, closedflag,true);

                    ActiveUITools();
                    ActiveControlFlag();

                    return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Straightens whole outlines on a region selection. On a knot or curve it straightens the
        /// segment starting at knot1. When the selection is the knot itself, the segment ending at
        /// it is straightened too, and on a closed outline the first knot's segment wraps to the
        /// last one.
        /// </summary>
        public bool BCToStraight()
        {
            if (!Selector.Exist())
                return false;

            try
            {
                Boolean fsuccess = false;
                for (int i = 0; i < Selector.SelectedObj.Count; i++)
                {
                    clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[i];
                    int cp_idx = bc.CPs_Idx;

                    if (OnRegion)
                    {
                        // On a region selection every segment of the outline is straightened by
                        // projecting its handles onto the chord, through CPListToStraight(int).
                        fsuccess = CPListToStraight(cp_idx);
                    }
                    else if (OnCP || OnBC)
                    {
                        //Selected or middle Point
                        int knot1_idx = bc.CP_knot1;
                        // On a knot or curve only one segment is straightened, by moving both of
                        // its handles to the chord midpoint.
                        fsuccess = CPListToStraight(cp_idx, knot1_idx);

                        if (bc.cp_idx==0)
                        {
                            // For example, a closed outline of 10 points whose first knot is
                            // selected wraps to the segment 6..9. The Count > 4 test keeps a
                            // one-segment closed outline from wrapping onto the same segment.
                            int knot_prev = knot1_idx - 3;
                            if (knot_prev < 0 && CP_closestate[cp_idx] && CPs[cp_idx].Count > 4)
                                knot_prev = CPs[cp_idx].Count - 4;
                            if (knot_prev >= 0)                        
                                fsuccess = CPListToStraight(cp_idx, knot_prev);
                        }
                    }

                    // fsuccess is overwritten for each outline, so the final result reflects the
                    // last outline handled.
                    if (fsuccess)
                    {
                        bc.CPsF = new List<PointF>(CPsF[cp_idx]);
                        Selector.SelectedObj[i] = bc;
                    }
                }

                if (fsuccess)
                {
                    ActiveUITools();
                    ActiveControlFlag();
                    GetRelativeBC();
                }

                return fsuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Smooths the selected knot by spreading its two handles until they lie in a straight line
        /// through it, with factors 0.5. On a closed outline the handles at the first knot wrap to
        /// Count-2 and to 1.
        /// </summary>
        public bool BCToCurve()
        {
            if (!Selector.Exist() || !OnCP)
                return false;

            try
            {
                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                // Only a knot (point kind 0) can be smoothed; handles are refused.
                if (bc.cp_idx != 0)
                    return false;

                int cp_idx = bc.CPs_Idx;
                int knot1_idx = bc.CP_Idx;
                Boolean closedflag = CP_closestate[cp_idx];
                List<ControlPoint> cps = CPs[cp_idx];

                // The handles on each side of the knot are at knot-1 and knot+1. On a closed
                // outline index 0 wraps to Count-2.
                int setnext_idx = knot1_idx-1;
                int setpost_idx = knot1_idx+1;
                if (setnext_idx < 0 & closedflag)
                    setnext_idx = cps.Count - 2;

                // An index past the end is replaced by 1, the first segment's handle.
                if (setpost_idx > (cps.Count - 1))
                    setpost_idx = 1;

                if (setnext_idx < 0 || setpost_idx < 0)
                    return false;

                PointF pre = new PointF(cps[setnext_idx].x, cps[setnext_idx].y);
                PointF main = new PointF(cps[knot1_idx].x, cps[knot1_idx].y);
                PointF post = new PointF(cps[setpost_idx].x, cps[setpost_idx].y);
                PointF nPre = new PointF(pre.X, pre.Y);
                PointF nPost = new PointF(post.X, post.Y);
                // The new handle positions come back through nPre and nPost. When the call returns
                // false, the outline is left unchanged.
                if (clsFunction.GetAngleEnlargedTo180(pre, main, post, 0.5f, 0.5f, ref nPre, ref nPost))
                {
                    //Replace CPs and Update NewLine
                    cps[setnext_idx] = new ControlPoint(nPre.X, nPre.Y);
                    cps[setpost_idx] = new ControlPoint(nPost.X, nPost.Y);
                    UpdateCPList(cp_idx, cps);
                    bc.CPsF = new List<PointF>(CPsF[cp_idx]);
                    Selector.SelectedObj[0] = bc;

                    ActiveUITools();
                    ActiveControlFlag();
                    GetRelativeBC();

                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Straightens every cubic segment. Segments start at every third index: 0, 3, 6 and so on.
        /// </summary>
        private bool CPListToStraight(int CPsIdx)
        {
            try
            {
                // For example, 7 points give segments starting at 0 and 3, and 10 points give 0, 3
                // and 6. The result of each inner call is not checked.
                List<ControlPoint> points = CPs[CPsIdx];
                for (int j = 0; j < (points.Count - 1); j += 3)
                    CPListToStraight(ref points, j);

                UpdateCPList(CPsIdx, points);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Straightens one segment by placing both of its handles on the chord midpoint. GetRange
        /// throws when fewer than four points follow CPIdx, and false is returned.
        /// </summary>
        private bool CPListToStraight(int CPsIdx, int CPIdx)
        {
            try
            {
                List<ControlPoint> points = CPs[CPsIdx];
                // GetRange needs the knot, both handles and the next knot. A start index closer
                // than four points to the end throws, and false is returned.
                List<ControlPoint> cps = points.GetRange(CPIdx, 4);
                List<PointF> lineF = clsFunction.ConvertToPointFList(cps);

                // For example, knots (0,0) and (6,0) put both handles at (3,0). The corner types
                // of the handles are kept.
                PointF sMid = clsFunction.GetMiddlePoint(lineF[0], lineF[3]);
                points[CPIdx + 1] = new ControlPoint(sMid.X, sMid.Y, points[CPIdx + 1].CornerType);
                points[CPIdx + 2] = new ControlPoint(sMid.X, sMid.Y, points[CPIdx + 2].CornerType);
                // Unlike the ref overload, this one stores the list itself.
                UpdateCPList(CPsIdx, points);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Projects each handle onto its chord: the line through the handle with slope -1/chord
        /// slope is intersected with the chord. Changes the list in place without storing it, so
        /// the caller must call UpdateCPList.
        /// </summary>
        private bool CPListToStraight(ref List<ControlPoint> points, int CPIdx)
        {
            try
            {
                List<ControlPoint> cps = points.GetRange(CPIdx, 4);
                List<PointF> lineF = clsFunction.ConvertToPointFList(cps);

                // The handle is moved along a line perpendicular to the chord. For example, chord
                // (0,0)–(4,4) has slope 1, so the handle (0,2) moves along slope -1 and lands at
                // (1,1).
                double slp = Convert.ToDouble(-1.0 / clsFunction.ConvertToSlope(lineF[0], lineF[3]));
                PointF p1, p2;
                clsFunction.GetIntersection(lineF[0], lineF[3], lineF[1], slp, out p1);
                clsFunction.GetIntersection(lineF[0], lineF[3], lineF[2], slp, out p2);

                points[CPIdx + 1] = new ControlPoint(p1.X, p1.Y, points[CPIdx + 1].CornerType);
                points[CPIdx + 2] = new ControlPoint(p2.X, p2.Y, points[CPIdx + 2].CornerType);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Closes an outline. When the ends are more than ConvertToPixel(50) apart, a closing
        /// segment is appended whose two handles sit on the midpoint and whose last point repeats
        /// the first. Otherwise the last point is simply snapped onto the first.
        /// </summary>
        private void ClosedCPList(int CPsIdx)
        {
            try
            {
                // The stored list itself is changed before UpdateCPList stores a copy of it.
                int cp_size = CPs[CPsIdx].Count;

                List<ControlPoint> points = CPs[CPsIdx];
                PointF firstF = new PointF(points[0].x, points[0].y);
                PointF lastF = new PointF(points[cp_size - 1].x, points[cp_size - 1].y);

                if (clsFunction.GetTwoPointDistance(firstF, lastF) > clsFunction.ConvertToPixel(50f))
                {
                    PointF dummyP = clsFunction.GetMiddlePoint(lastF, firstF);

                    // Three points are appended, so the count stays a multiple of three plus one.
                    // For example, 7 points become 10.
                    points.Add(new ControlPoint(dummyP));
                    points.Add(new ControlPoint(dummyP));
                    points.Add(new ControlPoint(points[0].x, points[0].y, points[0].CornerType));
                }
                else
                    points[points.Count - 1] = new ControlPoint(points[0].x, points[0].y, points[0].CornerType);

                // The closed flag is set here through the three-argument overload.
                UpdateCPList(CPsIdx, points, true);
            }
            catch
            {}
        }

        /// <summary>
        /// Appends an outline to all parallel lists and grows connect by one row and column. The
        /// new row and column stay 0. Returns the new index, or -1 when an exception is thrown.
        /// </summary>
        private int AddCPList(List<ControlPoint> n_CPs, Boolean blnClosed, Boolean Selected)
        {
            try
            {
                CPs.Add(clsFunction.ControlPointsListCopy(n_CPs));
                CPsF.Add(clsFunction.ConvertToPointFList(n_CPs));
                CP_closestate.Add(blnClosed);
                CPs_Selected.Add(Selected);

                // For example, a 3×3 table becomes 4×4, with the old 3×3 block copied into the top
                // left.
                int i, j;
                // The table's current size is used, not CPs.Count, which has just been
                // incremented.
                int imax = connect.GetUpperBound(0) + 1;
                int len = imax + 1;
                int[,] newconnect = new int[len, len];
                for (i = 0; i < imax; i++)
                {
                    // With j running from i and both [i,j] and [j,i] copied, every old entry is
                    // copied once or twice, diagonal included.
                    for (j = i; j < imax; j++)
                    {
                        newconnect[i, j] = connect[i, j];
                        newconnect[j, i] = connect[j, i];
                    }
                }
                connect = newconnect;

                // The new outline is always last, so its index is CPs.Count - 1.
                return (CPs.Count - 1);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Removes outline CPsIdx from every parallel list and drops its row and column from
        /// connect, so later outlines shift down by one. Callers removing several outlines must go
        /// from the highest index to the lowest.
        /// </summary>
        private bool RemoveCPList(int CPsIdx)
        {
            try
            {
                // Selector entries keep their old indexes, so callers clear the selection
                // afterwards, as BCRemoved and BCMerge do.
                CPs.RemoveAt(CPsIdx);
                CPsF.RemoveAt(CPsIdx);
                CPs_Selected.RemoveAt(CPsIdx);
                CP_closestate.RemoveAt(CPsIdx);

                int[,] newconnect;
                // When the last outline goes, the table becomes 0×0 rather than negative in size.
                if (CPs.Count <= 0)
                {
                    newconnect = new int[0, 0];
                    connect = newconnect;
                }
                else
                {
                    int imax = connect.GetUpperBound(0) + 1;
                    newconnect = new int[imax - 1, imax - 1];
                    // For example, removing outline 1 from a 3×3 table keeps rows and columns 0
                    // and 2, which become 0 and 1 in a 2×2 table.
                    int l = 0;
                    for (int i = 0; i < imax; i++)
                    {
                        if (i == CPsIdx)
                            continue;

                        int n = 0;
                        for (int j = 0; j < imax; j++)
                        {
                            if (j == CPsIdx)
                                continue;

                            newconnect[l, n] = connect[i, j];
                            n++;
                        }
                        l++;
                    }

                    connect = newconnect;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores a copy and regenerates the PointF mirror, so CPs and CPsF always stay
        /// index-for-index equal.
        /// </summary>
        private void UpdateCPList(int CPsIdx, List<ControlPoint> n_CPs)
        {
            // A copy is stored, so the caller may keep changing its own list without affecting the
            // data.
            CPs[CPsIdx] = clsFunction.ControlPointsListCopy(n_CPs);
            CPsF[CPsIdx] = clsFunction.ConvertToPointFList(CPs[CPsIdx]);
        }

        /// <summary>
        /// Same as above, but it also sets the closed state, which is how splits and closes change
        /// it.
        /// </summary>
        private void UpdateCPList(int CPsIdx, List<ControlPoint> n_CPs, Boolean IsClosed)
        {
            CPs[CPsIdx] = clsFunction.ControlPointsListCopy(n_CPs);
            CPsF[CPsIdx] = clsFunction.ConvertToPointFList(CPs[CPsIdx]);
            CP_closestate[CPsIdx] = IsClosed;
        }

        /// <summary>
        /// Outline CPsIdx keeps the front piece and a new outline gets the back piece; both are
        /// marked open. Relations at the old start stay with CPsIdx, and relations at the old end
        /// move to NewIdx. For example, code 5 becomes 1 on the front piece and 4 on the back.
        /// </summary>
        private void SplitCPList(int CPsIdx, List<ControlPoint> Pre_points, List<ControlPoint> Nex_points)
        {
            try
            {
                // The front piece keeps the old index, so relations at the old start need no new
                // row.
                UpdateCPList(CPsIdx, Pre_points, false);
                // The back piece goes last, with a row and column of 0 that the loop below fills
                // in.
                int NewIdx = AddCPList(Nex_points, false, false);

                // The row is read before it is cleared, because the loop overwrites the same
                // entries it decides on.
                List<int> conn_relat = GetRelationList(CPsIdx);
                // The saved row has one entry per outline, with NewIdx included as 0, so every
                // entry of both rows is reset.
                for (int i = 0; i < conn_relat.Count; i++)
                {
                    connect[CPsIdx, i] = 0;
                    connect[i, CPsIdx] = 0;
                    connect[NewIdx, i] = 0;
                    connect[i, NewIdx] = 0;

                    int conn_val = conn_relat[i];
                    if (conn_val > 0)
                    {
                        switch (conn_val)
                        {
                            case 1:
                                connect[CPsIdx, i] = 1;
                                connect[i, CPsIdx] = 1;
                                break;
                            case 2:
                                connect[CPsIdx, i] = 2;
                                connect[i, CPsIdx] = 3;
                                break;
                            // Code 3 joins the old end to the other's start. The back piece now
                            // owns that end, so it takes code 3 and the mirror 2. Code 6 splits
                            // the same way: 2 on the front piece and 3 on the back.
                            case 3:
                                connect[NewIdx, i] = 3;
                                connect[i, NewIdx] = 2;
                                break;
                            case 4:
                                connect[NewIdx, i] = 4;
                                connect[i, NewIdx] = 4;
                                break;
                            case 5:
                                connect[CPsIdx, i] = 1;
                                connect[i, CPsIdx] = 1;
                                connect[NewIdx, i] = 4;
                                connect[i, NewIdx] = 4;
                                break;
                            case 6:
                                connect[CPsIdx, i] = 2;
                                connect[i, CPsIdx] = 3;
                                connect[NewIdx, i] = 3;
                                connect[i, NewIdx] = 2;
                                break;
                        }
                    }
                }
            }
            catch
            {}
        }

        /// <summary>
        /// Links two open outlines whose endpoints lie within thres of each other and snaps outline
        /// CPE_1's endpoints onto CPE_2's. Codes in connect[a,b]: 1 start-start, 2 a's start to b's
        /// end, 3 a's end to b's start, 4 end-end, 5 both start-start and end-end, 6 both start-end
        /// and end-start. Codes 2 and 3 are mirror images, so connect[b,a] holds 3 when
        /// connect[a,b] is 2.
        /// </summary>
        private Boolean GenRelational(int CPE_1, int CPE_2, double thres)
        {
            try
            {
                bool fsuccess = false;

                // pe1 is the stored list itself, so snapped points are written into CPsF before
                // the write-back below.
                List<PointF> pe1 = CPsF[CPE_1];
                PointF pe1_s = pe1[0];
                PointF pe1_e = pe1[pe1.Count - 1];                
                // Closed outlines and outlines whose own ends are within thres never take a
                // relation, because otherwise it would be unclear which end is meant.
                if (CP_closestate[CPE_1])
                    return false;
                if (clsFunction.GetTwoPointDistance(pe1_s, pe1_e) <= thres)
                    return false;

                List<PointF> pe2 = CPsF[CPE_2];
                PointF pe2_s = pe2[0];
                PointF pe2_e = pe2[pe2.Count - 1];
                if (CP_closestate[CPE_2])
                    return false;
                if (clsFunction.GetTwoPointDistance(pe2_s, pe2_e) <= thres)
                    return false;

                double r_sl = clsFunction.GetTwoPointDistance(pe1_s, pe2_s);
                double r_sr = clsFunction.GetTwoPointDistance(pe1_s, pe2_e);
                double r_el = clsFunction.GetTwoPointDistance(pe1_e, pe2_s);
                // For example, pe1 from (0,0) to (50,0) and pe2 from (52,1) to (100,0) give r_el ≈
                // 2.24 < 5, so code 3 is stored for pe1 and code 2 for pe2, and pe1's end moves to
                // (52,1).
                double r_er = clsFunction.GetTwoPointDistance(pe1_e, pe2_e);

                // The double-link cases are checked before the single ones so that an outline
                // touching at both ends gets 5 or 6 rather than only its first match.
                if ((r_sl < thres) && (r_er < thres))
                {
                    connect[CPE_1, CPE_2] = 5;
                    connect[CPE_2, CPE_1] = 5;
                    // An end already exactly on the target is not rewritten.
                    if (r_sl > 0.0)
                        pe1[0] = new PointF(pe2[0].X, pe2[0].Y);
                    if (r_er > 0.0)
                        pe1[pe1.Count - 1] = new PointF(pe2[pe2.Count - 1].X, pe2[pe2.Count - 1].Y);
                    

                    fsuccess = true;
                }
                else if ((r_sr < thres) && (r_el < thres))
                {
                    connect[CPE_1, CPE_2] = 6;
                    connect[CPE_2, CPE_1] = 6;
                    if (r_sr > 0.0)
                        pe1[0] = new PointF(pe2[pe2.Count - 1].X, pe2[pe2.Count - 1].Y);
                    if (r_el > 0.0)
                        pe1[pe1.Count - 1] = new PointF(pe2[0].X, pe2[0].Y);

                    fsuccess = true;
                }
                else if (r_sl < thres)
                {
                    connect[CPE_1, CPE_2] = 1;
                    connect[CPE_2, CPE_1] = 1;
                    if (r_sl > 0.0)
                        pe1[0] = new PointF(pe2[0].X, pe2[0].Y);

                    fsuccess = true;
                }
                else if (r_sr < thres)
                {
                    connect[CPE_1, CPE_2] = 2;
                    connect[CPE_2, CPE_1] = 3;
                    if (r_sr > 0.0)
                        pe1[0] = new PointF(pe2[pe2.Count - 1].X, pe2[pe2.Count - 1].Y);

                    fsuccess = true;
                }
                else if (r_el < thres)
                {
                    connect[CPE_1, CPE_2] = 3;
                    connect[CPE_2, CPE_1] = 2;
                    if (r_el > 0.0)
                        pe1[pe1.Count - 1] = new PointF(pe2[0].X, pe2[0].Y);

                    fsuccess = true;
                }
                else if (r_er < thres)
                {
                    connect[CPE_1, CPE_2] = 4;
                    connect[CPE_2, CPE_1] = 4;
                    if (r_er > 0.0)
                        pe1[pe1.Count - 1] = new PointF(pe2[pe2.Count - 1].X, pe2[pe2.Count - 1].Y);

                    fsuccess = true;
                }

                // CPs is rebuilt from the snapped PointF list, so any CornerType values on this
                // outline are reset by the conversion.
                if (fsuccess)
                {
                    CPsF[CPE_1] = new List<PointF>(pe1);
                    CPs[CPE_1] = clsFunction.ConvertToControlPoint(pe1);
                }

                return fsuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the whole table from exact float equality of endpoints. It needs GenRelational
        /// to have snapped the endpoints first, or outlines that are only near each other get 0.
        /// When several tests match, the later one wins, so 5 and 6 override the single codes.
        /// </summary>
        private void GenRelationTable()
        {
            try
            {
                int cpe_size = CPsF.Count;
                int[,] conn_table = new int[cpe_size, cpe_size];

                PointF lS, lE, rS, rE;
                for (int i = 0; i < cpe_size; i++)
                {
                    // Closed outlines are skipped, so their rows and columns stay 0.
                    if (CP_closestate[i])
                        continue;

                    for (int j = (i + 1); j < cpe_size; j++)
                    {
                        if ((i == j) || CP_closestate[j])
                            continue;

                        lS = CPsF[i][0];
                        lE = CPsF[i][CPsF[i].Count - 1];
                        rS = CPsF[j][0];
                        rE = CPsF[j][CPsF[j].Count - 1];

                        int i2j = 0, j2i = 0;
                        // For example, when lS equals rS and lE equals rE, the tests set 1, then
                        // 4, then 5, so 5 is stored.
                        if ((lS.X == rS.X) && (lS.Y == rS.Y))
                        { i2j = 1; j2i = 1; }
                        if ((lS.X == rE.X) && (lS.Y == rE.Y))
                        { i2j = 2; j2i = 3; }
                        if ((lE.X == rS.X) && (lE.Y == rS.Y))
                        { i2j = 3; j2i = 2; }
                        if ((lE.X == rE.X) && (lE.Y == rE.Y))
                        { i2j = 4; j2i = 4; }
                        if ((lS.X == rS.X) && (lS.Y == rS.Y) &&
                            (lE.X == rE.X) && (lE.Y == rE.Y))
                        { i2j = 5; j2i = 5; }
                        if ((lS.X == rE.X) && (lS.Y == rE.Y) &&
                            (lE.X == rS.X) && (lE.Y == rS.Y))
                        { i2j = 6; j2i = 6; }

                        conn_table[i, j] = i2j;
                        conn_table[j, i] = j2i;
                    }
                }

                // The new table is sized by CPsF.Count, replacing the old one whole.
                connect = conn_table;
            }
            catch
            {}
        }

        /// <summary>
        /// Recomputes relations only among the listed outlines, comparing endpoints rounded to
        /// three decimals. All other entries are kept from the current table.
        /// </summary>
        private void GenRelationTable(List<int> conn_cpsidx)
        {
            try
            {
                int cpe_size = CPsF.Count;
                int[,] conn_table = new int[cpe_size, cpe_size];
                // The clone replaces the freshly sized array, so conn_table always has connect's
                // dimensions, not CPsF.Count.
                conn_table = (int[,])connect.Clone();

                PointF lS, lE, rS, rE;
                // Pairs are taken in list order. Entries between listed and unlisted outlines are
                // kept from the current table. Closed outlines are not skipped here.
                for (int i = 0; i < conn_cpsidx.Count; i++)
                {
                    int iidx = conn_cpsidx[i];

                    for (int j = (i + 1); j < conn_cpsidx.Count; j++)
                    {
                        int jidx = conn_cpsidx[j];

                        lS = CPsF[iidx][0];
                        lE = CPsF[iidx][CPsF[iidx].Count - 1];
                        rS = CPsF[jidx][0];
                        rE = CPsF[jidx][CPsF[jidx].Count - 1];

                        int i2j = 0, j2i = 0;
                        // Comparing formatted text treats values as equal when they round alike.
                        // For example, 1.0004 and 0.9996 both give "1.000".
                        if (((lS.X.ToString("0.000")) == (rS.X.ToString("0.000"))) &&
                            ((lS.Y.ToString("0.000")) == (rS.Y.ToString("0.000"))))
                        { i2j = 1; j2i = 1; }
                        if (((lS.X.ToString("0.000")) == (rE.X.ToString("0.000"))) &&
                            ((lS.Y.ToString("0.000")) == (rE.Y.ToString("0.000"))))
                        { i2j = 2; j2i = 3; }
                        if (((lE.X.ToString("0.000")) == (rS.X.ToString("0.000"))) &&
                            ((lE.Y.ToString("0.000")) == (rS.Y.ToString("0.000"))))
                        { i2j = 3; j2i = 2; }
                        if (((lE.X.ToString("0.000")) == (rE.X.ToString("0.000"))) &&
                            ((lE.Y.ToString("0.000")) == (rE.Y.ToString("0.000"))))
                        { i2j = 4; j2i = 4; }
                        if (((lS.X.ToString("0.000")) == (rS.X.ToString("0.000"))) &&
                            ((lS.Y.ToString("0.000")) == (rS.Y.ToString("0.000"))) &&
                            ((lE.X.ToString("0.000")) == (rE.X.ToString("0.000"))) &&
                            ((lE.Y.ToString("0.000")) == (rE.Y.ToString("0.000"))))
                        { i2j = 5; j2i = 5; }
                        if (((lS.X.ToString("0.000")) == (rE.X.ToString("0.000"))) &&
                            ((lS.Y.ToString("0.000")) == (rE.Y.ToString("0.000"))) &&
                            ((lE.X.ToString("0.000")) == (rS.X.ToString("0.000"))) &&
                            ((lE.Y.ToString("0.000")) == (rS.Y.ToString("0.000"))))
                        { i2j = 6; j2i = 6; }

                        conn_table[iidx, jidx] = i2j;
                        conn_table[jidx, iidx] = j2i;
                    }
                }

                connect = conn_table;
            }
            catch
            { }
        }

        /// <summary>
        /// An endpoint counts as a cross point when some relation uses that end. Start uses codes
        /// 1, 2, 5 and 6, end uses 3, 4, 5 and 6. Any index other than 0 or Count-1 always returns
        /// false.
        /// </summary>
        public Boolean IsACrossPoint(int CPsIdx, int CPIdx)
        {
            try
            {
                // The whole row of CPsIdx is scanned; the first code that uses the given end
                // returns true.
                int imax = connect.GetUpperBound(0) + 1;

                for (int i = 0; i < imax; i++)
                {
                    if (connect[CPsIdx, i] != 0)
                    {
                        if (((CPIdx == 0) && ((connect[CPsIdx, i] == 1) || (connect[CPsIdx, i] == 2) ||
                             (connect[CPsIdx, i] == 5) || (connect[CPsIdx, i] == 6))) ||
                            ((CPIdx == (CPs[CPsIdx].Count - 1)) && ((connect[CPsIdx, i] == 3) ||
                             (connect[CPsIdx, i] == 4) || (connect[CPsIdx, i] == 5) || (connect[CPsIdx, i] == 6))))
                            return true;
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the indexes of every outline with a positive code in this outline's row, in
        /// ascending order, selected or not.
        /// </summary>
        private List<int> GetRelationCPsIdx(int cps_idx)
        {
            List<int> res_ary = new List<int>();
            for (int i = 0; i < CPsF.Count; i++)
            {
                if (connect[cps_idx, i] > 0)
                    res_ary.Add(i);
            }
            return res_ary;
        }

        /// <summary>
        /// Returns the full relation row, one entry per outline. If an exception occurs, the
        /// entries collected so far are returned.
        /// </summary>
        private List<int> GetRelationList(int cps_idx)
        {
            List<int> res_ary = new List<int>();
            try
            {
                for (int i = 0; i < CPsF.Count; i++)
                    res_ary.Add(connect[cps_idx, i]);
            }
            catch
            { }

            return res_ary;
        }

        /// <summary>
        /// Filters the relation row down to codes that touch one end: knottype 0 is the start and 1
        /// is the end. Codes 5 and 6 touch both ends and are always kept.
        /// </summary>
        private List<int> GetRelationList(int cps_idx, int knottype)
        {
            List<int> res_ary = new List<int>();
            try
            {
                // For example, the row [0,3,5,1] with knottype 1 gives [0,3,5,0]: the start-only
                // code 1 is zeroed.
                for (int i = 0; i < CPsF.Count; i++)
                {
                    int val = connect[cps_idx, i];
                    if (val == 5 || val == 6 ||
                       (knottype == 0 && (val == 1 || val == 2)) ||
                       (knottype == 1 && (val == 3 || val == 4)))
                        res_ary.Add(val);
                    else
                        res_ary.Add(0);
                }
            }
            catch
            { }

            return res_ary;
        }

        //Get the control point & relative points for selected CP.
        private void GetRelativeBC()
        {
            // Both lists are replaced first, so the preview is empty whenever no point is
            // selected.
            KnotRelBeziers = new List<List<PointF>>();
            KnotPoleLine = new List<List<PointF>>();            

            if (!Selector.Exist() || !OnCP)
                return;

            try
            {
                List<List<PointF>> knotBCs = new List<List<PointF>>();
                List<List<PointF>> poleLine = new List<List<PointF>>();

                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cps_Idx = bc.CPs_Idx;
                int cp_Idx = bc.CP_Idx;
                int knot1_idx = bc.CP_knot1;
                int knot_pt = bc.cp_idx;

                // A negative point index means no point is selected, so the preview stays empty.
                if (cp_Idx < 0) return;

                Boolean connectMode = false;
                // Point kinds 0 and 3 gather every segment meeting at the knot; a handle uses only
                // its own segment.
                if ((knot_pt == 0) || (knot_pt == 3))
                {
                    connectMode = true;                    
                }

                Boolean crossPoint = IsACrossPoint(cps_Idx, cp_Idx);

                if (connectMode)
                    knotBCs = GetConnectBC(cps_Idx, knot1_idx);
                else
                {
                    List<PointF> lines = CPsF[cps_Idx];
                    List<PointF> line = lines.GetRange(knot1_idx, 4);
                    // For handle kind 2 the segment [k1,h1,h2,k2] becomes [k2,h2,h1,k1], so
                    // element 0 is the knot that owns the handle and element 1 is the handle.
                    if (knot_pt == 2)
                        line.Reverse();
                    knotBCs.Add(line);
                }

                if (knot_pt >= 0)
                {
                    for (int i = 0; i < knotBCs.Count; i++)
                    {
                        List<PointF> temp = new List<PointF>();
                        temp.Add(knotBCs[i][0]);
                        temp.Add(knotBCs[i][1]);
                        poleLine.Add(temp);
                    }

                    //Add for first point and Closed loop.
                    if (knotBCs.Count == 1 && knotBCs[0].Count == 4 &&
                        (cp_Idx == 0 || cp_Idx == knotBCs[0].Count - 1) &&
                        bc.CP_closestate)
                    {
                        // The second pole line joins the knot to handle 2, which belongs to the
                        // same knot because the first and last points coincide.
                        List<PointF> temp = new List<PointF>();
                        temp.Add(knotBCs[0][0]);
                        temp.Add(knotBCs[0][2]);
                        poleLine.Add(temp);
                    }
                }

                KnotRelBeziers = knotBCs;
                KnotPoleLine = poleLine;
            }
            catch
            {}
        }

        /// <summary>
        /// Collects the segments that meet at knot CPIdx, each ordered so that element 0 is the
        /// knot and element 1 its handle. Segments of connected outlines at that end are added too,
        /// giving the editor every curve to redraw while dragging.
        /// </summary>
        private List<List<PointF>> GetConnectBC(int CPsIdx, int CPIdx)
        {
            List<List<PointF>> knotBCs = new List<List<PointF>>();

            try
            {
                // A copy is taken so that reversing it does not change CPsF.
                List<PointF> lines = new List<PointF>(CPsF[CPsIdx]);
                int cp_size = lines.Count;
                Boolean closedflag = CP_closestate[CPsIdx];

                Boolean crossPoint = IsACrossPoint(CPsIdx, CPIdx);

                int my_pidx = 0;
                // my_pidx 1 marks the last index; any other knot counts as the start end.
                if (CPIdx == (cp_size - 1))
                    my_pidx = 1;

                // A single-segment outline is reversed when the knot is its end, so index 0 stays
                // the dragged knot.
                if (cp_size == 4)
                {
                    if (my_pidx == 1)
                        lines.Reverse();
                    knotBCs.Add(lines);
                }
                else
                {
                    // idx1 is the segment that starts at the knot and idx2 the one that ends
                    // there. On a closed outline the first knot wraps to the last segment, and the
                    // two are never taken twice.
                    int idx2 = CPIdx - 3;
                    // For example, at knot 3 of an open 10-point outline, idx1 is 3 (points 3..6)
                    // and idx2 is 0, reversed to 3,2,1,0. At knot 0 of a closed 10-point outline,
                    // idx1 is 0 and idx2 wraps to 6, reversed to 9,8,7,6.
                    int idx1 = CPIdx;
                    if (idx2 < 0 && closedflag)
                        idx2 = cp_size - 4;
                    if (idx1 == (cp_size - 1))
                    {
                        if (closedflag)
                            idx1 = 0;
                        else
                            idx1 = -1;
                    }
                    if (idx2 == idx1)
                        idx1 = -1;

                    List<PointF> onelines = new List<PointF>();
                    if (idx1 >= 0 && idx1 + 4 <= lines.Count)
                    {
                        onelines = lines.GetRange(idx1, 4);
                        knotBCs.Add(onelines);
                    }

                    if (idx2 >= 0 && idx2 + 4 <= lines.Count)
                    {
                        onelines = lines.GetRange(idx2, 4);
                        onelines.Reverse();
                        knotBCs.Add(onelines);
                    }
                }

                // my_pidx is only ever 0 or 1 here, so the != 2 test never excludes anything.
                if (my_pidx != 2 && crossPoint)
                {
                    // Only relations on this knot's end are kept, so neighbours linked at the
                    // other end are not added.
                    List<int> other_knotidx = GetRelationList(CPsIdx, my_pidx);
                    for (int i = 0; i < other_knotidx.Count; i++)
                    {
                        int flag = other_knotidx[i];
                        if (flag > 0)
                        {
                            lines = new List<PointF>(CPsF[i]);
                            // A connected outline is reversed when it meets this knot at its own
                            // end, so its first four points are the touching segment.
                            if (((my_pidx == 0) && (flag == 6)) ||
                                ((my_pidx == 1) && (flag == 5)) ||
                                ((my_pidx == 0) && (flag == 2)) ||
                                ((my_pidx == 1) && (flag == 4)))
                                lines.Reverse();

                            // For example, a 7-point neighbour reversed because it joins at its
                            // own end gives points 6,5,4,3, with 6 on the shared knot.
                            List<PointF> onelines = lines.GetRange(0, 4);
                            knotBCs.Add(onelines);
                        }
                    }
                }

                return knotBCs;
            }
            catch
            {
                return knotBCs;
            }
        }

        /// <summary>
        /// Lists the outline index and point index of every connected endpoint that sits on this
        /// outline's start (knottype 0) or end (1). These points must move together with the
        /// dragged knot.
        /// </summary>
        private Boolean GetConnectBC(int CPsIdx, int knottype, ref List<int> update_cpeidx, ref List<int> update_idx)
        {
            try
            {
                // The row is filtered to relations on the given end before it is mapped to point
                // indexes.
                List<int> other_knotidx = GetRelationList(CPsIdx, knottype);
                for (int i = 0; i < other_knotidx.Count; i++)
                {
                    int flag = other_knotidx[i];                    
                    if (flag > 0)
                    {
                        List<ControlPoint> points = CPs[i];
                        // For the start end, codes 1 and 5 touch the neighbour's start (index 0)
                        // and codes 2 and 6 its end (last index). For the end end, codes 3 and 6
                        // touch its start, and 4 and 5 its end.
                        if (knottype == 0)
                        {
                            if (flag == 1 || flag == 5)
                            {
                                update_cpeidx.Add(i);
                                update_idx.Add(0);
                            }
                            else if (flag == 2 || flag == 6)
                            {
                                update_cpeidx.Add(i);
                                update_idx.Add(points.Count - 1);
                            }
                        }
                        else
                        {
                            if (flag == 3 || flag == 6)
                            {
                                update_cpeidx.Add(i);
                                update_idx.Add(0);
                            }
                            else if (flag == 4 || flag == 5)
                            {
                                update_cpeidx.Add(i);
                                update_idx.Add(points.Count - 1);
                            }
                        }
                    }
                }

                if (update_cpeidx.Count > 0)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the nearest free endpoint of another open outline within close_thres of P, for
        /// snapping the dragged end. It records its outline, which end it is, and that end's
        /// relations for MoveCP. Returns PointF.Empty when nothing is near, so a candidate lying
        /// exactly at (0,0) is also treated as none.
        /// </summary>
        private PointF GetCloserKnot(PointF P, double close_thres)
        {            
            // The stored target is reset on every call, so MoveCP never uses a target from an
            // earlier drag position.
            CloserOne_Relation = new List<int>();
            CloserOne_Knottype = -1;
            CloserOne_CPsIdx = -1;
            PointF closer_p = PointF.Empty;
            try
            {
                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cps_Idx = bc.CPs_Idx;
                int cp_Idx = bc.CP_Idx;
                int knot_type = 0;
                if (cp_Idx == CPsF[cps_Idx].Count - 1)
                    knot_type = 1;
                // Relations already on the dragged end are read, so outlines joined there are
                // skipped below.
                List<int> connectCPsRelation = GetRelationList(cps_Idx, knot_type);

                int Aidx = -1, Bidx = -1;
                // The search limit shrinks to each better distance, so the nearest qualifying end
                // wins.
                double dist_val = close_thres;
                for (int i = 0; i < CPsF.Count; i++)
                {
                    if (i == cps_Idx) continue;

                    // Outlines already joined to this end are skipped.
                    int k = connectCPsRelation[i];
                    if (k > 0) continue;

                    int ctype = connect[cps_Idx, i];
                    bool ConnectAvailible_L = false, ConnectAvailible_R = false;
                    // The remaining nonzero codes describe this outline's other end. They mark
                    // which end of outline i is already joined to it: codes 2 and 4 take i's end,
                    // and codes 1 and 3 take i's start.
                    if (ctype == 2 || ctype == 4) ConnectAvailible_R = true;
                    else if (ctype == 1 || ctype == 3) ConnectAvailible_L = true;

                    List<PointF> points = CPsF[i];
                    PointF checkP_S = new PointF(points[0].X, points[0].Y);
                    PointF checkP_E = new PointF(points[points.Count - 1].X, points[points.Count - 1].Y);

                    // Outlines whose own ends are closer than the threshold are ignored, as in
                    // GenRelational.
                    if (clsFunction.GetTwoPointDistance(checkP_S, checkP_E) > close_thres)
                    {
                        double dist_s = clsFunction.GetTwoPointDistance(P, checkP_S);
                        double dist_e = clsFunction.GetTwoPointDistance(P, checkP_E);

                        // The start is tried first; the end is tested only when the start was not
                        // taken as the new best.
                        if (!ConnectAvailible_L && dist_s < dist_val)
                        {
                            dist_val = dist_s;
                            closer_p = checkP_S;
                            Aidx = i;
                            Bidx = 0;
                        }
                        else if (!ConnectAvailible_R && dist_e < dist_val)
                        {
                            dist_val = dist_e;
                            closer_p = checkP_E;
                            Aidx = i;
                            Bidx = 1;
                        }
                    }
                }

                // A target is recorded only when one was found, so MoveCP sees -1 for an empty
                // search.
                if (!closer_p.IsEmpty && Aidx != -1 && Bidx != -1)
                {
                    CloserOne_Knottype = Bidx;
                    CloserOne_CPsIdx = Aidx;
                    CloserOne_Relation = GetRelationList(Aidx, Bidx);
                }

                return closer_p;
            }
            catch
            {
                return closer_p;
            }
        }
        #endregion

        #region "NewOutline Modified Control Points"
        /// <summary>
        /// Applies the drag held in move_x and move_y to the selected point. A knot carries its
        /// handles along unless Ctrl is held. A cross point carries the matching endpoints of
        /// connected outlines. A snapped endpoint is moved exactly onto the target and the
        /// relations are rebuilt.
        /// </summary>
        private Boolean MoveCP()
        {
            try
            {
                if (!Selector.Exist() || ((move_x == 0) && (move_y == 0)))
                    return false;

                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cp_idx = bc.CPs_Idx;
                int knot_idx = bc.CP_Idx;
                int knot_p = bc.cp_idx;
                Boolean closedflag = bc.CP_closestate;
                List<PointF> points = CPsF[cp_idx];
                // Only knots (point kind 0) carry handles or connected endpoints; a handle moves
                // alone.
                Boolean anchorflag = (knot_p == 0);

                Boolean crossPoint = IsACrossPoint(cp_idx, knot_idx);

                int pnums = CPs[cp_idx].Count;
                int cp_end = -1;
                // cp_end is -1 for an interior knot; GetConnectBC is only reached for cross
                // points, which are always endpoints.
                if (knot_idx == 0) cp_end = 0;
                else if (knot_idx == pnums - 1) cp_end = 1;

                List<int> update_cpeidx = new List<int>();
                List<int> update_idx = new List<int>();
                // The selected point is always the first entry of the lists of points to move.
                update_cpeidx.Add(cp_idx);
                update_idx.Add(knot_idx);
                if (anchorflag)
                {
                    if (crossPoint)
                    {
                        List<int> o_cpeidx = new List<int>();
                        List<int> o_idx = new List<int>();
                        // At a cross point, the matching endpoints of connected outlines are
                        // added, but the knot's own handles are not.
                        if (GetConnectBC(cp_idx, cp_end, ref o_cpeidx, ref o_idx))
                        {
                            update_cpeidx.AddRange(o_cpeidx);
                            update_idx.AddRange(o_idx);
                        }
                    }
                    else if (!CtrlKey)
                    {
                        // Without Ctrl, the knot's two handles move with it. The Contains checks
                        // keep a point from being listed twice.
                        int nextCPindex = knot_idx - 1;
                        int postCPindex = knot_idx + 1;
                        // On a closed outline the first and last knots coincide, so the handle
                        // before index 0 is at Count-2 and the handle after the last is at index
                        // 1.
                        if (nextCPindex < 0)
                        {
                            if (closedflag)
                                nextCPindex = pnums - 2;
                            else
                                nextCPindex = -1;
                        }
                        if (postCPindex > (pnums - 1))
                        {
                            if (closedflag)
                                postCPindex = 1;
                            else
                                postCPindex = -1;
                        }

                        if (nextCPindex >= 0 && !(update_idx.Contains(nextCPindex)))
                        {
                            update_cpeidx.Add(cp_idx);
                            update_idx.Add(nextCPindex);
                        }
                        if (postCPindex >= 0 && !(update_idx.Contains(postCPindex)))
                        {
                            update_cpeidx.Add(cp_idx);
                            update_idx.Add(postCPindex);
                        }
                    }
                }

                // The snap branch runs only when a snap target was found during the drag and its
                // relation list was filled.
                if (CPConnectMove && CloserOne_CPsIdx != -1 && CloserOne_Knottype != -1 && CloserOne_Relation.Count > 0)
                {
                    points = CPsF[CloserOne_CPsIdx];
                    PointF closer_p = points[0];
                    if (CloserOne_Knottype == 1) closer_p = points[points.Count - 1];

                    // The snap offset is measured from the stored position, not from the mouse, so
                    // the endpoint lands on the target exactly.
                    float MoveFinalX = closer_p.X - CPsF[bc.CPs_Idx][knot_idx].X;
                    float MoveFinalY = closer_p.Y - CPsF[bc.CPs_Idx][knot_idx].Y;

                    // The same offset is applied to every collected point, so linked endpoints
                    // stay together on the target.
                    for (int i = 0; i < update_cpeidx.Count; i++)
                    {
                        cp_idx = update_cpeidx[i];
                        knot_idx = update_idx[i];
                        
                        PointF p = CPsF[cp_idx][knot_idx];

                        // CPs and CPsF are written directly, not through UpdateCPList, so corner
                        // types are kept.
                        CPs[cp_idx][knot_idx] = new ControlPoint(p.X + MoveFinalX, p.Y + MoveFinalY,
                            CPs[cp_idx][knot_idx].CornerType);
                        CPsF[cp_idx][knot_idx] = new PointF(p.X + MoveFinalX, p.Y + MoveFinalY);


                        // On a closed outline index 0 and the last index are the same knot, so
                        // whichever one moved is copied to the other.
                        if (CP_closestate[cp_idx] && (knot_idx == 0 || knot_idx == CPs[cp_idx].Count - 1))
                        {
                            int k = 0;
                            if (knot_idx == 0)
                                k = CPs[cp_idx].Count - 1;
                            CPs[cp_idx][k] = new ControlPoint(p.X + MoveFinalX, p.Y + MoveFinalY,
                                CPs[cp_idx][knot_idx].CornerType);
                            CPsF[cp_idx][k] = new PointF(p.X + MoveFinalX, p.Y + MoveFinalY);
                        }
                    }


                    // conn_order is built in ascending index order from the moved outlines.
                    List<int> conn_order = new List<int>();

                    List<int> update_cpeidx2 = new List<int>();
                    List<int> update_idx2 = new List<int>();  //knot_idx
                    // Endpoints already linked to the target end, and the target itself, join the
                    // set whose relations are recomputed, so that the new joint receives its code.
                    if (GetConnectBC(CloserOne_CPsIdx, CloserOne_Knottype,
                                     ref update_cpeidx2, ref update_idx2))
                        update_cpeidx.AddRange(update_cpeidx2);


                    // The target outline is added so that its new joint receives a code.
                    update_cpeidx.Add(CloserOne_CPsIdx);

                    for (int i = 0; i < CPsF.Count; i++)
                    {
                        if (update_cpeidx.Contains(i))
                            conn_order.Add(i);
                    }
                    // Only relations among these outlines are recomputed; all other entries are
                    // kept.
                    GenRelationTable(conn_order);

                    ActiveUITools();
                }
                else
                {
                    // Without snapping, the raw offset from the drag or nudge is applied.
                    float MoveFinalX = Convert.ToSingle(move_x);
                    float MoveFinalY = Convert.ToSingle(move_y);
                    // A lone handle moved under a constraint takes the projected position already
                    // computed in KnotRelBeziers rather than the raw delta.
                    if (update_cpeidx.Count == 1 && !CPMoveFree)
                    {
                        // Element 1 of the first preview segment is the handle's projected
                        // position, computed in GetCPMoveInfo.
                        PointF p = KnotRelBeziers[0][1];
                        CPs[cp_idx][knot_idx] = new ControlPoint(p.X, p.Y, CPs[cp_idx][knot_idx].CornerType);
                        CPsF[cp_idx][knot_idx] = new PointF(p.X, p.Y);
                    }
                    else
                    {
                        for (int i = 0; i < update_cpeidx.Count; i++)
                        {
                            cp_idx = update_cpeidx[i];
                            knot_idx = update_idx[i];

                            PointF p = CPsF[cp_idx][knot_idx];

                            CPs[cp_idx][knot_idx] = new ControlPoint(p.X + MoveFinalX, p.Y + MoveFinalY,
                                CPs[cp_idx][knot_idx].CornerType);
                            CPsF[cp_idx][knot_idx] = new PointF(p.X + MoveFinalX, p.Y + MoveFinalY);

                            if (CP_closestate[cp_idx] && (knot_idx == 0 || knot_idx == CPs[cp_idx].Count - 1))
                            {
                                int k = 0;
                                if (knot_idx == 0)
                                    k = CPs[cp_idx].Count - 1;
                                CPs[cp_idx][k] = new ControlPoint(p.X + MoveFinalX, p.Y + MoveFinalY,
                                    CPs[cp_idx][knot_idx].CornerType);
                                CPsF[cp_idx][k] = new PointF(p.X + MoveFinalX, p.Y + MoveFinalY);
                            }
                        }
                    }
                }

                // The selection entry keeps its own copy of the points, so it is refreshed after
                // the move.
                bc.CPsF = new List<PointF>(CPsF[bc.CPs_Idx]);
                Selector.SelectedObj[0] = bc;

                _pic.Invalidate();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Splits the hovered segment at parameter CP_t. Its two handles are replaced by the five
        /// inner points of the split (left handles, new knot, right handles), so the outline grows
        /// by three points. The new knot, at knot_idx+3, becomes the selected control point.
        /// </summary>
        public Boolean InsertCP()
        {
            try
            {
                if (!Selector.Exist() || !OnBC)
                    return false;

                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cp_idx = bc.CPs_Idx;
                int bc_idx = bc.CP_Idx;
                int knot_idx = bc.CP_knot1;
                int knot2_idx = bc.CP_knot2;
                float d_value = bc.CP_t;

                List<ControlPoint> points = CPs[cp_idx];

                PointF[] bpoints = new PointF[4];
                int idx = knot_idx;
                bpoints[0] = new PointF(points[idx].x, points[idx].y);
                bpoints[1] = new PointF(points[idx + 1].x, points[idx + 1].y);
                bpoints[2] = new PointF(points[idx + 2].x, points[idx + 2].y);
                bpoints[3] = new PointF(points[idx + 3].x, points[idx + 3].y);

                PointF[] values = new PointF[7];
                values = clsFunction.GenSplitBezierCurves(bpoints, d_value).ToArray();

                // For example, with knot_idx 3 a 10-point outline becomes 13 points. The old
                // handles at 4 and 5 are replaced by five points at 4..8.
                int i1 = knot_idx + 1;
                points.RemoveAt(i1);
                points.RemoveAt(i1);

                //Insert from the end to front.
                for (idx = 5; idx > 0; idx--)
                {
                    ControlPoint mp = new ControlPoint(values[idx].X, values[idx].Y);
                    points.Insert(i1, mp);
                }

                UpdateCPList(cp_idx, points);
                bc = new clsBezierSelector.clsSelectedBCInfo(cp_idx,
                    CPsF[cp_idx], CP_closestate[cp_idx], GetRelationList(cp_idx));
                // i1 + 2 equals knot_idx + 3, the index of the new knot.
                bc.CP_knot2 = bc.CP_knot1 = bc.CP_Idx = i1 + 2;
                bc.cp_idx = 0;
                // CP_t is cleared because the selection is now a knot, not a position on a curve.
                bc.CP_t = float.NaN;
                Selector.SelectedObj[0] = bc;

                // Switching to point mode lets the next drag move the new knot, and GetRelativeBC
                // builds its preview.
                OnTargetLock = OnBC = OnRegion = false;
                OnCP = true;
                ActiveUITools();
                ActiveControlFlag();

                GetRelativeBC();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Removes the selected knot together with its two handles. An open outline that would fall
        /// below four points is removed whole, and cross points are refused.
        /// </summary>
        public Boolean DeleteCP(ref string Msg)
        {
            Msg = "";
            try
            {
                if (!Selector.Exist() || !OnCP)
                    return false;

                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cp_idx = bc.CPs_Idx;
                int bc_idx = bc.CP_Idx;
                Boolean closedflag = CP_closestate[cp_idx];

                List<ControlPoint> points = CPs[cp_idx];
                int cp_size = points.Count;

                //For remove outline rather than control point.
                if (!closedflag && cp_size == 4)
                {
                    // An open single segment has no knot that can go alone, so the selected
                    // outline is removed.
                    return BCRemoved();                    
                }
                else if (bc.cp_idx != 0)
                {
                    Msg = "Please Select Bold Point to Delete!";
                    return false;
                }

                Boolean crosspoint = IsACrossPoint(cp_idx, bc_idx);
                if (crosspoint)
                {
                    Msg = "Cross Point : Can't be Deleted!";
                    return false;
                }

                //find out what CPs needs to be removed
                List<int> delidx = new List<int>();
                // Indexes are listed from high to low, so each RemoveAt leaves the later ones
                // valid. For example, knot 6 of 13 points removes 7, 6 and 5, leaving 10 points.
                if ((bc_idx == 0) || (bc_idx == (cp_size - 1)))
                {
                    if (!closedflag)
                    {
                        if (bc_idx == 0)
                        {
                            delidx.Add(2);
                            delidx.Add(1);
                            delidx.Add(0);
                        }
                        else if (bc_idx == (cp_size - 1))
                        {
                            delidx.Add(cp_size - 1);
                            delidx.Add(cp_size - 2);
                            delidx.Add(cp_size - 3);
                        }
                    }
                    else
                    {
                        // For example, a closed outline of 10 points (with 9 equal to 0) removes
                        // 9, 8, 1 and 0, leaving the old points 2..7.
                        delidx.Add((cp_size - 1));
                        delidx.Add(cp_size - 2);
                        delidx.Add(1);
                        delidx.Add(0);
                    }
                }
                else
                {
                    delidx.Add(bc_idx + 1);
                    delidx.Add(bc_idx);
                    delidx.Add(bc_idx - 1);
                }

                //Less than four ControlPoints to remove outline
                if (!closedflag && ((cp_size - delidx.Count) < 4))
                {
                    // An open outline left with fewer than four points is removed whole.
                    return BCRemoved();
                }
                else
                {
                    //remove CPs
                    for (int i = 0; i < delidx.Count; i++)
                        points.RemoveAt(delidx[i]);

                    //Add two dummy Control Points to form a pair for closed BC handles
                    if (delidx.Count == 4)
                    {
                        // The old handle 2 and knot 3 are copied to the end and the leading handle
                        // is dropped, so the list becomes knot 3, 4, 5, 6, 7, 2, 3: seven points,
                        // closed on knot 3.
                        ControlPoint mp = new ControlPoint(points[0].x, points[0].y);
                        mp.PE_idx = points[0].PE_idx;
                        mp.CornerType = points[0].CornerType;
                        points.Add(mp);
                        mp = new ControlPoint(points[1].x, points[1].y);
                        mp.PE_idx = points[1].PE_idx;
                        mp.CornerType = points[1].CornerType;
                        points.Add(mp);
                        points.RemoveAt(0);
                    }
                }

                UpdateCPList(cp_idx, points);

                // The selection is reset to the outline alone, because the point indexes have
                // shifted.
                Selector.RemoveAll();
                bc = new clsBezierSelector.clsSelectedBCInfo(cp_idx,
                    CPsF[cp_idx], CP_closestate[cp_idx], GetRelationList(cp_idx));

                Selector.AddBC(bc);

                ActiveUITools();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Handles a left click. Hit-tests through the selector, then decides whether a repeated
        /// click on the same outline locks the target or moves on to the next overlapping outline.
        /// A click on the same control point again, or on the same outline's curve, locks the
        /// target and keeps the selection.
        /// </summary>
        private Boolean Select()
        {
            try
            {
                int mX = MousePosition.X;
                int mY = MousePosition.Y;

                //OnSelect_Before
                clsBezierSelector.SelectTarget B_Type = clsBezierSelector.SelectTarget.None;
                int B_Idx = -1;
                int P_Idx = -1;
                // The state before this click is recorded from the last selected entry, so
                // repeated clicks can be compared with it.
                if (Selector.Exist())
                {
                    if (OnRegion) B_Type = clsBezierSelector.SelectTarget.OnRegion;
                    if (OnBC) B_Type = clsBezierSelector.SelectTarget.OnBC;
                    if (OnCP) B_Type = clsBezierSelector.SelectTarget.OnCP;

                    B_Idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CPs_Idx;
                    P_Idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CP_Idx;
                }

                //OnSelect_After
                int A_Idx = -1;
                int C_Idx = -1;
                clsBezierSelector.SelectTarget A_Type = clsBezierSelector.SelectTarget.None;

                //有按CTRL情況，不需動作
                if (!MultiBCSelect)
                    A_Type = Selector.Select(mX, mY);

                //確認點選對象，並判定是否需要進一步點選動作。
                OnTargetLock = OnRegion = OnBC = OnCP = false;

                // OnCP, OnBC and OnRegion were just cleared; only the switch below sets one again.
                Boolean checknextselect = false;
                if (!MultiBCSelect && A_Type != clsBezierSelector.SelectTarget.None && Selector.Exist())
                {
                    A_Idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CPs_Idx;
                    C_Idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CP_Idx;

                    // A point clicked again after a point locks the target and keeps the
                    // selection.
                    if (B_Type == clsBezierSelector.SelectTarget.OnCP && A_Type == clsBezierSelector.SelectTarget.OnCP)
                    {
                        OnTargetLock = true;
                    }
                    else if ((B_Type == clsBezierSelector.SelectTarget.OnRegion ||
                        B_Type == clsBezierSelector.SelectTarget.OnBC) &&
                        (A_Type == clsBezierSelector.SelectTarget.OnRegion ||
                        A_Type == clsBezierSelector.SelectTarget.OnBC) && (B_Idx == A_Idx))
                    {
                        // A repeated click on the same outline's curve always locks the target.
                        if (A_Type == clsBezierSelector.SelectTarget.OnBC)
                            OnTargetLock = true;
                        else
                        {
                            // A region click that hits only one outline locks it; with several
                            // candidates the click moves on through them.
                            if (NewSelectCandidate().Count == 1)
                                OnTargetLock = true;
                            else
                                checknextselect = true;
                        }
                    }
                }
                else
                    checknextselect = true;

                if (checknextselect)
                {
                    // NewSelect works from the previous outline index. The click is then treated
                    // as a region hit, and landing on the same outline again locks it.
                    if (NewSelect(B_Idx))
                    {
                        A_Type = clsBezierSelector.SelectTarget.OnRegion;
                        A_Idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CPs_Idx;
                        C_Idx = Selector.SelectedObj[Selector.SelectedObj.Count - 1].CP_Idx;
                        if (B_Idx == A_Idx)
                            OnTargetLock = true;
                    }
                }

                // A point or curve hit from the selector, or a region hit from NewSelect, sets the
                // matching flag.
                switch (A_Type)
                {
                    case clsBezierSelector.SelectTarget.OnRegion:
                        OnRegion = true;
                        break;

                    case clsBezierSelector.SelectTarget.OnCP:
                        OnCP = true;
                        break;

                    case clsBezierSelector.SelectTarget.OnBC:
                        OnBC = true;
                        break;

                    default:
                        break;
                }//switch-end

                ActiveUITools();
                ActiveControlFlag();
                // The drag flags and the preview are rebuilt for the new target.
                GetRelativeBC();

                if (A_Type == clsBezierSelector.SelectTarget.None)
                    return false;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the index of every outline that the selector's rough test finds near the mouse.
        /// </summary>
        private List<int> NewSelectCandidate()
        {
            // Candidates come from the selector's rough test, in ascending outline index.
            List<int> idx_onselect = new List<int>();
            try
            {
                Point mouse_p = new Point(MousePosition.X, MousePosition.Y);
                for (int i = 0; i < CPsF.Count; i++)
                {
                    if (Selector.SelectRoughly(CPsF[i], CP_closestate[i], mouse_p))
                        idx_onselect.Add(i);
                }

                return idx_onselect;
            }
            catch
            {
                return idx_onselect;
            }
        }

        /// <summary>
        /// Picks which outline a click adds or toggles. Outlines not yet selected are preferred.
        /// Among several, the search starts after Last_CPsIdx in sorted order and prefers one whose
        /// curve is within 10 units, so repeated clicks step through stacked outlines.
        /// </summary>
        private Boolean NewSelect(int Last_CPsIdx)
        {
            try
            {
                List<int> inorder = new List<int>();
                // The earlier selection is saved before it may be cleared, so the fallback below
                // can test it.
                if (Selector.Exist())
                    inorder = Selector.GetAllCPsIdxValue();

                // Without multi-select, the click replaces the selection; with it, the earlier
                // selection is kept.
                if (!MultiBCSelect)
                    UnSelectedAll();

                // The candidates are split into outlines that are not yet selected and outlines
                // that already are.
                List<int> idx_unselst = new List<int>();
                List<int> idx_selsted = new List<int>();
                List<int> idx_onselect = NewSelectCandidate();

                for (int i = 0; i < idx_onselect.Count; i++)
                {
                    int idx = idx_onselect[i];
                    if (!CPs_Selected[idx])
                        idx_unselst.Add(idx);
                    else
                        idx_selsted.Add(idx);
                }

                Point mouse_p = new Point(MousePosition.X, MousePosition.Y);

                // new_idx stays -1 when no outline qualifies, and NewSelect then returns false.
                int new_idx = -1;
                // When nothing is under the mouse, the click falls back to a previously selected
                // outline whose region contains the point.
                if (idx_unselst.Count <= 0 && idx_selsted.Count <= 0)
                {
                    for (int i = 0; i < inorder.Count; i++)
                    {
                        if (clsFunction.CheckPointInOutlineRegion(
                            CPsF[inorder[i]].ToArray(), mouse_p, 10.0f))
                        {
                            new_idx = inorder[i];
                            break;
                        }
                    }
                }
                else if (idx_unselst.Count > 0 || idx_selsted.Count > 0)
                {
                    List<int> select_list = new List<int>();
                    // Unselected candidates are preferred, so with multi-select a click on stacked
                    // outlines adds a new one before it toggles one off.
                    if (idx_unselst.Count > 0)
                        select_list = new List<int>(idx_unselst);
                    else
                        select_list = new List<int>(idx_selsted);

                    if (select_list.Count == 1)
                        new_idx = select_list[0];
                    else
                    {
                        select_list.Sort();
                        // The list is rotated to begin just after the last picked outline, leaving
                        // that outline out. For example, [2,5,7] with last 5 becomes [7,2].
                        int first = select_list.IndexOf(Last_CPsIdx);
                        if (first >= 0)
                        {
                            // When the last outline is first or last in the sorted list, it is
                            // just dropped. For example, [2,5,7] with last 2 gives [5,7], and with
                            // last 7 gives [2,5].
                            if (first == 0)
                                select_list = select_list.GetRange(1, select_list.Count - 1);
                            else if (first == (select_list.Count - 1))
                                select_list = select_list.GetRange(0, select_list.Count - 1);
                            else
                            {
                                List<int> temp = new List<int>();
                                temp = select_list.GetRange(first + 1, select_list.Count - first - 1);
                                temp.AddRange(select_list.GetRange(0, first));
                                select_list = temp;
                            }
                        }

                        // The first outline in rotated order whose curve lies within 10 units of
                        // the click wins.
                        for (int i = 0; i < select_list.Count; i++)
                        {
                            int j = select_list[i];
                            if (j == Last_CPsIdx)
                                continue;

                            if (clsFunction.CheckPointOnBC(
                                CPsF[select_list[i]], mouse_p, 10.0f, 1.0f))
                            {
                                new_idx = j;
                                break;
                            }
                        }

                        // When no curve is close enough, the first outline in rotated order is
                        // taken.
                        if (new_idx < 0)
                        {
                            if (!select_list.Contains(Last_CPsIdx))
                                new_idx = select_list[0];
                            else
                            {
                                for (int i = 0; i < select_list.Count; i++)
                                {
                                    if (select_list[i] == Last_CPsIdx)
                                    {
                                        if ((i + 1) < select_list.Count)
                                            new_idx = select_list[i + 1];
                                        else
                                            new_idx = select_list[0];
                                        break;
                                    }
                                }
                            }
                        }

                    }

                }

                if (new_idx != -1)
                {
                    // Selecting an already selected outline removes it, which is how Ctrl-click
                    // toggles.
                    if (!CPs_Selected[new_idx])
                    {
                        clsBezierSelector.clsSelectedBCInfo bc = new clsBezierSelector.clsSelectedBCInfo(
                                        new_idx, CPsF[new_idx], CP_closestate[new_idx],
                                               GetRelationList(new_idx));

                        Selector.AddBC(bc);
                        CPs_Selected[new_idx] = true;
                    }
                    else
                    {
                        Selector.RemoveBC(new_idx);
                        CPs_Selected[new_idx] = false;
                    }

                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public void SelectedAll()
        {
            try
            {
                // Every flag is set and the selector is rebuilt in index order. The hit flags are
                // left unchanged.
                for (int i = 0; i < CPs_Selected.Count; i++)
                    CPs_Selected[i] = true;

                Selector.RemoveAll();
                for (int i = 0; i < CPsF.Count; i++)
                {
                    clsBezierSelector.clsSelectedBCInfo bc = new clsBezierSelector.clsSelectedBCInfo(
                                            i, CPsF[i], CP_closestate[i],
                                                   GetRelationList(i));

                    Selector.AddBC(bc);
                }
            }
            catch
            {}
        }

        public void UnSelectedAll()
        {
            try
            {
                // The flags and the selector are cleared together, so they stay in step.
                for (int i = 0; i < CPs_Selected.Count; i++)
                    CPs_Selected[i] = false;

                Selector.RemoveAll();
            }            
            catch
            {}
        }

        /// <summary>
        /// Selects each unselected outline whose knots (every third point) all lie inside the
        /// dragged rectangle. The rectangle is normalized so that a drag up or left still gets
        /// positive size.
        /// </summary>
        private void NewSelectBySquareSelect()
        {
            try
            {
                // For example, a press at (50,40) with an offset of (-20,10) gives a rectangle at
                // x 30, y 40, width 20 and height 10.
                Point ul_point = MousePosition;

                if (move_x < 0)
                    ul_point.X = MousePosition.X + move_x;
                if (move_y < 0)
                    ul_point.Y = MousePosition.Y + move_y;

                Rectangle bRectangle = new Rectangle(ul_point.X, ul_point.Y,
                    Convert.ToInt32(Math.Abs(move_x)), Convert.ToInt32(Math.Abs(move_y)));
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                path.AddRectangle(bRectangle);

                Boolean fSelected = false;
                for (int cp_idx = 0; cp_idx < CPsF.Count; cp_idx++)
                {
                    if (!CPs_Selected[cp_idx])
                    {
                        Boolean checkNextBC = false;
                        List<PointF> bc = CPsF[cp_idx];

                        // checkNextBC starts false and stays false for an empty outline, so empty
                        // outlines are never box-selected.
                        for (int index = 0; index < CPsF[cp_idx].Count; index += 3)
                        {
                            // Only knots are tested, so handles outside the rectangle do not stop
                            // an outline from being selected.
                            PointF checkP = CPsF[cp_idx][index];
                            if (!path.IsVisible(checkP))
                            {
                                checkNextBC = false;
                                break;
                            }
                            else
                                checkNextBC = true;
                        }

                        // Outlines already selected are skipped, so box selection only adds.
                        if (checkNextBC)
                        {
                            Selector.AddBC(new clsBezierSelector.clsSelectedBCInfo(cp_idx,
                                CPsF[cp_idx], CP_closestate[cp_idx], GetRelationList(cp_idx)));
                            CPs_Selected[cp_idx] = true;
                            fSelected = true;
                        }
                    }
                }

                if (fSelected)
                {
                    ActiveUITools();
                }
            }
            catch
            { }
        }

        //繪圖作
        private void funDrawBezierCurves(Graphics G)
        {
            try
            {
                // A pen width of 1/zoom draws a one-pixel line at any zoom.
                Pen MPen = new Pen(Color.Black, 1.0f / zoom_scale);
                Pen SPen = new Pen(Color.Red, 1.0f / zoom_scale);

                for (int i = 0; i < CPs.Count; i++)
                {
                    System.Drawing.Drawing2D.GraphicsPath curves = new System.Drawing.Drawing2D.GraphicsPath();
                    List<PointF> cPoints = CPsF[i];
                    Boolean SelectedFlag = CPs_Selected[i];
                    Boolean ClosedFlag = CP_closestate[i];

                    if (cPoints.Count > 0)
                    {
                        if (ClosedFlag)
                        {
                            // GraphicsPath.AddBeziers needs 1 + 3n points. Another count throws,
                            // and the catch ends drawing for the remaining outlines.
                            curves.AddBeziers(cPoints.ToArray());
                            curves.CloseFigure();
                        }
                        else
                            curves.AddBeziers(cPoints.ToArray());

                        // Selected outlines are drawn in red, the others in black.
                        if (!SelectedFlag)
                            G.DrawPath(MPen, curves);
                        else
                            G.DrawPath(SPen, curves);
                    }
                    curves.Dispose();
                }

                MPen.Dispose();
                SPen.Dispose();
            }
            catch
            { }
        }

        //繪圖作
        private void funDrawBCControlPoints(Graphics G)
        {
            try
            {
                Pen R_Pen = new Pen(Color.Red, 1.0f / zoom_scale);
                Pen B_Pen = new Pen(Color.Blue, 1.0f / zoom_scale);
                Pen B_EPen = new Pen(Color.Blue, 1.0f / zoom_scale);
                Pen R_EPen = new Pen(Color.Red, 1.0f / zoom_scale);

                SolidBrush W_Brush = new SolidBrush(Color.White);
                SolidBrush B_Brush = new SolidBrush(Color.Blue);
                SolidBrush R_Brush = new SolidBrush(Color.Red);
                SolidBrush E_Brush = new SolidBrush(Color.Gold);
                SolidBrush D_Brush = new SolidBrush(Color.Gray);

                PointF pointF;
                int idx, idy;

                // Endpoint circles are drawn at 1.5 times the knot marker size.
                float EndPSize = pt_size * 1.5f;
                float EndPSize_half = EndPSize / 2;

                Pen BCPen = new Pen(Color.DarkRed, 2.0f / zoom_scale);
                BCPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                BCPen.DashPattern = new float[] { 4, 3 };
                Pen BCPole_A = (Pen)BCPen.Clone();
                Pen BCPole_B = (Pen)BCPen.Clone();
                BCPole_B.Color = Color.Gray;
                BCPole_B.Width = 1.0f / zoom_scale;

                float pt_half = pt_size / 2f;

                for (idx = 0; idx < CPs.Count; idx++)
                {
                    List<PointF> cPoints = CPsF[idx];
                    int cp_size = cPoints.Count;
                    Boolean SelectedFlag = CPs_Selected[idx];
                    Boolean ClosedFlag = CP_closestate[idx];

                    // Only knots (every third point) get markers; handles are shown only for the
                    // selected knot below.
                    for (idy = 0; idy < cp_size; idy += 3)
                    {
                        pointF = cPoints[idy];

                        Pen dPen;
                        SolidBrush dBrush;

                        // Open endpoints are drawn as circles, filled gold when they are cross
                        // points. Interior knots and closed ends are drawn as squares.
                        if ((idy == 0 || idy == cp_size - 1) && !ClosedFlag)
                        {
                            Boolean crosspoint = IsACrossPoint(idx, idy);
                            if (crosspoint)
                                G.FillEllipse(E_Brush, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);

                            if (SelectedFlag)
                                G.DrawEllipse(R_EPen, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);
                            else
                                G.DrawEllipse(B_EPen, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);
                        }
                        else
                        {
                            if (SelectedFlag)
                            {
                                dBrush = R_Brush;
                                dPen = R_Pen;
                            }
                            else
                            {
                                dBrush = B_Brush;
                                dPen = B_Pen;
                            }

                            G.FillRectangle(dBrush, pointF.X - pt_half, pointF.Y - pt_half, pt_size, pt_size);
                            G.DrawRectangle(dPen, pointF.X - pt_half, pointF.Y - pt_half, pt_size, pt_size);
                        }
                    }
                }

                // Each selected outline gets a thin gray bounding box while a point, curve or
                // region is targeted.
                for (idx = 0; idx < CPs_Selected.Count; idx++)
                {
                    if (CPs_Selected[idx])
                    {
                        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                        path.AddBeziers(CPsF[idx].ToArray());
                        RectangleF bRectangle = path.GetBounds();

                        if ((OnBC || OnRegion) || OnCP)
                            G.DrawRectangle(BCPole_B, bRectangle.X, bRectangle.Y, bRectangle.Width, bRectangle.Height);
                    }
                }

                // With a point selected, the first selection entry's saved point list supplies the
                // knot, its handles and the focus marker.
                if (OnCP)
                {
                    clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                    List<PointF> cPoints = bc.CPsF;
                    int cp_size = cPoints.Count;
                    Boolean closedflag = bc.CP_closestate;

                    int cp_Idx, knot1;
                    cp_Idx = knot1 = -1;

                    cp_Idx = bc.CP_Idx;
                    knot1 = bc.CP_knot1; //Anchor point
                    // Handle kind 2 belongs to knot2, so that knot's handles are the ones shown.
                    if (bc.cp_idx == 2) knot1 = bc.CP_knot2; //Anchor point

                    if (knot1 != -1)
                    {
                        pointF = cPoints[knot1];

                        // As in MoveCP, the handle before index 0 is at Count-2 and the handle
                        // after the last is at 1 on a closed outline; open ends have none.
                        int next_idx = knot1 - 1;
                        int post_idx = knot1 + 1;
                        if (next_idx < 0)
                        {
                            if (closedflag)
                                next_idx = cp_size - 2;
                            else
                                next_idx = -1;
                        }
                        if (post_idx > (cp_size - 1))
                        {
                            if (closedflag)
                                post_idx = 1;
                            else
                                post_idx = -1;
                        }

                        if (next_idx >= 0)
                        {
                            G.FillRectangle(W_Brush, cPoints[next_idx].X - pt_half, cPoints[next_idx].Y - pt_half, pt_size, pt_size);
                            G.DrawRectangle(R_Pen, cPoints[next_idx].X - pt_half, cPoints[next_idx].Y - pt_half, pt_size, pt_size);

                            G.DrawLine(R_Pen, pointF, cPoints[next_idx]);
                        }

                        if (post_idx >= 0)
                        {
                            G.FillRectangle(W_Brush, cPoints[post_idx].X - pt_half, cPoints[post_idx].Y - pt_half, pt_size, pt_size);
                            G.DrawRectangle(R_Pen, cPoints[post_idx].X - pt_half, cPoints[post_idx].Y - pt_half, pt_size, pt_size);

                            G.DrawLine(R_Pen, pointF, cPoints[post_idx]);
                        }
                    }

                    //Main focus BC
                    if (cp_Idx != -1)
                    {
                        // The focused point gets a larger gray marker, a circle for an open
                        // endpoint and a square otherwise.
                        pointF = cPoints[cp_Idx];
                        if ((cp_Idx == 0 || cp_Idx == cp_size - 1) && !closedflag)
                        {
                            G.FillEllipse(D_Brush, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);
                            G.DrawEllipse(R_EPen, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);
                        }
                        else
                        {
                            G.FillRectangle(D_Brush, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);
                            G.DrawRectangle(R_Pen, pointF.X - EndPSize_half, pointF.Y - EndPSize_half, EndPSize, EndPSize);
                        }
                    }
                }

                R_Pen.Dispose();
                B_Pen.Dispose();
                B_EPen.Dispose();
                R_EPen.Dispose();

                W_Brush.Dispose();
                B_Brush.Dispose();
                R_Brush.Dispose();
                E_Brush.Dispose();
                D_Brush.Dispose();

                BCPen.Dispose();
                BCPole_A.Dispose();
                BCPole_B.Dispose();
            }
            catch
            {}
        }

        private void funDrawMovingBCCP(Graphics G)
        {
            // Nothing is drawn unless an outline move or a point move is in progress.
            if (!BCMoveStart && !CPMoveStart) return;

            Pen BCPen = new Pen(Color.DarkRed, 2.0f / zoom_scale);
            BCPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            BCPen.DashPattern = new float[] { 4, 3 };

            int idx;
            // An outline move shows only dashed bounding boxes shifted by the offset; the data
            // does not change until mouse-up.
            if (!OnCP)
            {
                for (idx = 0; idx < CPs_Selected.Count; idx++)
                {
                    if (CPs_Selected[idx])
                    {
                        System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                        path.AddBeziers(CPsF[idx].ToArray());
                        RectangleF bRectangle = path.GetBounds();

                        G.DrawRectangle(BCPen, bRectangle.X + move_x, bRectangle.Y + move_y,
                            bRectangle.Width, bRectangle.Height);
                    }
                }
            }
            else
            {
                // A point move shows each preview segment and its pole line. Each segment has
                // exactly four points.
                for (idx = 0; idx < KnotRelBeziers.Count; idx++)
                    G.DrawBeziers(BCPen, KnotRelBeziers[idx].ToArray());

                Pen BCPole_A = new Pen(Color.DarkRed, 1.0f / zoom_scale);
                for (idx = 0; idx < KnotPoleLine.Count; idx++)
                    G.DrawLine(BCPole_A, KnotPoleLine[idx][0], KnotPoleLine[idx][1]);
                BCPole_A.Dispose();
            }

            BCPen.Dispose();
        }

        private void funDrawBCAddControlPoints(Graphics G)
        {
            try
            {
                // In add mode a dashed polyline joins the clicked points in order, and each point
                // gets a red square.
                if (BCAddStart && BCPoints.Count > 0)
                {
                    List<PointF> cpoints = new List<PointF>(BCPoints);
                    if (cpoints.Count > 1)
                    {
                        Pen BCPole = new Pen(Color.Gray, 1.0f / zoom_scale);
                        BCPole.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                        BCPole.DashPattern = new float[] { 3, 3 };
                        G.DrawLines(BCPole, cpoints.ToArray());
                    }


                    float pt_half = pt_size / 2;
                    for (int i = 0; i < cpoints.Count; i++)
                        G.DrawRectangle(Pens.Red, cpoints[i].X - pt_half, cpoints[i].Y - pt_half, pt_size, pt_size);
                }

            }
            catch
            {}
        }

        private void funDrawRectangleSelect(Graphics G)
        {
            try
            {
                // The rectangle is normalized the same way as in NewSelectBySquareSelect, so what
                // is shown matches what is selected.
                if (ShowSquareSelect)
                {
                    //矩形框繪製
                    Pen CPen = new Pen(Color.SlateGray, 1.0f / zoom_scale);
                    CPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                    CPen.DashPattern = new float[] { 3, 3 };
                    Point ul_point = MousePosition;
                    if (move_x < 0)
                        ul_point.X = MousePosition.X + move_x;
                    if (move_y < 0)
                        ul_point.Y = MousePosition.Y + move_y;
                    Rectangle bRectangle = new Rectangle(ul_point.X, ul_point.Y,
                        Convert.ToInt32(Math.Abs(move_x)), Convert.ToInt32(Math.Abs(move_y)));
                    G.DrawRectangle(CPen, bRectangle);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Draws each stored pixel edge as a gray polyline joining consecutive points.
        /// </summary>
        private void funDrawOriginalOutline(Graphics G)
        {
            try
            {
                Pen OPen = new Pen(Color.Gray, 1.0f / zoom_scale);

                for (int C_idx = 0; C_idx < PEdges.Count; C_idx++)
                {
                    List<Point> pEdge = PEdges[C_idx];

                    for (int i = 1; i < pEdge.Count; i++)
                    {
                        int X = pEdge[i - 1].X;
                        int Y = pEdge[i - 1].Y;
                        Point fPoint = new Point(X, Y);

                        X = pEdge[i].X;
                        Y = pEdge[i].Y;
                        Point tPoint = new Point(X, Y);

                        G.DrawLine(OPen, fPoint, tPoint);
                    }
                }
            }
            catch
            { }
        }
        #endregion

        /// <summary>
        /// Marker size in image units; the Zoom setter keeps it at least 2.
        /// </summary>
        float pt_size = 4f;

        #region "PE_Editor Common Function"
        /// <summary>
        /// True while the captured screen is the paint background. Mouse-up clears it, and so does
        /// the Zoom setter in add mode.
        /// </summary>
        Boolean DrawFromImage = false;

        /// <summary>
        /// Captures the control's current on-screen pixels as the background for drag frames. It
        /// copies from the screen, so anything covering the control is captured too.
        /// </summary>
        void DrawImageBuffer()
        {
            try
            {
                // The buffer has the image's size and is copied from the control's area on screen,
                // so it includes the outlines as last painted. Their old positions stay visible
                // under the moving overlay.
                BufferImage = new Bitmap(_pic.Image.Width, _pic.Image.Height);
                Graphics bufG = Graphics.FromImage(BufferImage);

                Rectangle sourceScreenPixels = _pic.RectangleToScreen(new Rectangle(new Point(0,0),_pic.Image.Size));
                bufG.CopyFromScreen(sourceScreenPixels.X, sourceScreenPixels.Y, 0, 0, _pic.Image.Size);
                bufG.Dispose();
            }
            catch
            { }
        }

        /// <summary>
        /// Recomputes which toolbar actions are available from the selection and tells the host
        /// form to refresh. Every flag is reset first, so none carries over from an earlier
        /// selection.
        /// </summary>
        private void ActiveUITools()
        {
            BCMoveEnalbed = false;
            CPAddEnabled = false;
            CPDelEnabled = false;
            SplitEnabled = false;

            ConnectEnabled = false;
            DisconnectEnabled = false;

            BCAddEnabled = false;
            BCRemovedEnabled = false;
            BCMergeEnabled = false;

            ClosedEnabled = false;

            ToSmoothEnabled =false;
            ToStraightEnabled = false;

            // With nothing selected, only adding an outline is offered.
            if (!Selector.Exist())
            {
                BCAddEnabled = true;
            }
            else
            {
                BCRemovedEnabled = true;
                ToStraightEnabled = true;
                // With several outlines selected, connect and move are offered. Any closed outline
                // turns connect off again below.
                if (Selector.SelectedObj.Count > 1)
                {
                    ConnectEnabled = true;                    
                    BCMoveEnalbed = true;
                    for (int i = 0; i < Selector.SelectedObj.Count; i++)
                    {
                        clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[i];
                        int cp_idx = bc.CPs_Idx;
                        int cp_size = CPsF[cp_idx].Count;
                        bool isclosed = bc.CP_closestate;
                        List<int> connectflags = bc.connect;

                        for (int j = 0; j < connectflags.Count; j++)
                        {
                            if (connectflags[j] != 0)
                            {
                                DisconnectEnabled = true;                                
                                break;
                            }
                        }

                        if (isclosed)
                            ConnectEnabled = false;

                        // An outline with its ends within 15 units, or a closed single segment,
                        // cannot be straightened as a whole.
                        if ((cp_size == 4 & isclosed) ||
                            (!isclosed && clsFunction.GetTwoPointDistance(CPsF[cp_idx][0], CPsF[cp_idx][cp_size - 1]) <= 15.0))
                            ToStraightEnabled = false;

                        // Close is offered when any selected outline is open and has no joined
                        // endpoint.
                        if (!isclosed && !IsACrossPoint(cp_idx, 0) && !IsACrossPoint(cp_idx, cp_size - 1))
                            ClosedEnabled = true;

                        // Merge is offered when any selected outline has a joined endpoint.
                        if (IsACrossPoint(cp_idx, 0) || IsACrossPoint(cp_idx, cp_size - 1))
                            BCMergeEnabled = true;
                    }
                }
                else
                {
                    // A single selection is judged from its point kind and the hit flags.
                    clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                    int cp_idx = bc.CPs_Idx;
                    int CP_idx = bc.CP_Idx;
                    int knot1_idx = bc.CP_knot1;
                    int cp_size = CPsF[cp_idx].Count;
                    List<int> connectflags = bc.connect;
                    bool isclosed = bc.CP_closestate;

                    if (!isclosed && !IsACrossPoint(cp_idx, 0) && !IsACrossPoint(cp_idx, cp_size - 1))
                        ClosedEnabled = true;

                    for (int i = 0; i < connectflags.Count; i++)
                    {
                        if (connectflags[i] != 0)
                        {
                            DisconnectEnabled = true;
                            break;
                        }
                    }

                    // Straighten is turned off here only for a one-segment outline, not for longer
                    // ones with close ends as in the multi-selection case.
                    if (cp_size == 4)
                    {
                        if (isclosed || (!isclosed && clsFunction.GetTwoPointDistance(
                            CPsF[cp_idx][0], CPsF[cp_idx][cp_size - 1]) <= 15.0))
                            ToStraightEnabled = false;
                    }

                    // A curve hit allows inserting a knot and splitting there.
                    if (OnBC)
                    {
                        CPAddEnabled = true;
                        SplitEnabled = true;
                    }

                    if (OnBC || OnRegion)
                        BCMoveEnalbed = true;

                    // A knot allows smoothing and splitting, except at an open endpoint. Delete
                    // needs more than one segment.
                    if (OnCP)
                    {
                        if (bc.cp_idx == 0)
                        {
                            ToSmoothEnabled = true;
                            SplitEnabled = true;
                            if ((CP_idx == 0 || CP_idx == (cp_size - 1)) && !isclosed)
                            {
                                SplitEnabled = false;
                                ToSmoothEnabled = false;
                            }

                            if (cp_size > 4)
                                CPDelEnabled = true;

                            if ((CP_idx == 0 && (connectflags.Contains(1) || connectflags.Contains(2) || connectflags.Contains(5)))
                                || (CP_idx == cp_size - 1 && (connectflags.Contains(3) || connectflags.Contains(4) || connectflags.Contains(6))))
                                DisconnectEnabled = true;
                        }
                        else if (bc.cp_idx == 1 || bc.cp_idx == 2)
                        {
                            ToSmoothEnabled = false;
                        }
                    }
                }
            }

            if (_host.Name.CompareTo("PicStitchMain") == 0)
            {
                PicStitchMain ps = (PicStitchMain)Convert.ChangeType(_host, typeof(PicStitchMain));
                ps.ChangeActiveBCTools();
            }

            // The control is repainted so the new state is shown.
            _pic.Invalidate();
        }

        /// <summary>
        /// Sets drag behaviour for the current selection and cancels any freehand add in progress.
        /// Open endpoints may snap to other outlines. Knots move with their handles unless Ctrl is
        /// held or they are cross points. Handles stay mirrored unless Ctrl is held.
        /// </summary>
        private void ActiveControlFlag()
        {
            // Defaults apply to a multiple or empty selection: free movement, handles moving with
            // their knot, and no snapping. The stored snap target is reset too.
            CPMoveFree = true;
            CPMoveALL = true;
            CPConnectMove = false;

            CloserOne_Relation = new List<int>();
            CloserOne_Knottype = -1;
            CloserOne_CPsIdx = -1;

            // Add mode always ends here, whatever the selection.
            BCAddStart = false;
            BCPoints = new List<PointF>();

            if (!Selector.Exist() || Selector.SelectedObj.Count > 1)
                return;

            if (Selector.Exist() && Selector.SelectedObj.Count == 1 && OnCP)
            {
                clsBezierSelector.clsSelectedBCInfo bc = Selector.SelectedObj[0];
                int cp_idx = bc.CPs_Idx;
                int cp_pidx = bc.CP_Idx;
                Boolean closedflag = bc.CP_closestate;
                int cp_size = CPsF[cp_idx].Count;

                Boolean crossPoint = IsACrossPoint(cp_idx, cp_pidx);

                if (OnCP)
                {
                    if (bc.cp_idx == 0)
                    {
                        // Only the start or end knot of an open outline may snap to another
                        // outline.
                        if ((cp_pidx == 0 || cp_pidx == cp_size - 1) && !closedflag)
                            CPConnectMove = true;                            

                        if (CtrlKey | crossPoint)
                            CPMoveALL = false;
                    }
                    else if (bc.cp_idx == 1 || bc.cp_idx == 2)
                    {
                        // A handle moves alone; without Ctrl it also slides along its pole line.
                        CPMoveALL = false;
                        if (!CtrlKey)
                            CPMoveFree = false;
                    }
                }
                    
            }
        }

        //-----Translate Image Point to Display Position-----
        void ZoomTranslate(ref PointF P)
        {
            // Image coordinates to control coordinates. For example, with zoom 2 and Pan (10,20),
            // (0,0) maps to (10,20).
            P.X = P.X * zoom_scale + clsFunction.Pan.X;
            P.Y = P.Y * zoom_scale + clsFunction.Pan.Y;
        }

        void ZoomTranslate(ref Point P)
        {
            // Results must fit Int16, since Convert.ToInt16 throws outside -32768..32767. Values
            // are rounded to the nearest integer, with ties to even.
            P.X = Convert.ToInt16(Convert.ToSingle(P.X) * zoom_scale + clsFunction.Pan.X);
            P.Y = Convert.ToInt16(Convert.ToSingle(P.Y) * zoom_scale + clsFunction.Pan.Y);
        }

        /// <summary>
        /// Turns control coordinates into image coordinates, the inverse of ZoomTranslate. For
        /// example, with Pan (10,20) and zoom 2, (30,60) becomes (10,20).
        /// </summary>
        void ZoomTranslateBack(ref PointF P)
        {
            P.X = (P.X - clsFunction.Pan.X) / zoom_scale;
            P.Y = (P.Y - clsFunction.Pan.Y) / zoom_scale;
        }

        void ZoomTranslateBack(ref Point P)
        {
            // The same Int16 range and rounding apply as in the integer ZoomTranslate.
            P.X = Convert.ToInt16((Convert.ToSingle(P.X) - clsFunction.Pan.X) / zoom_scale);
            P.Y = Convert.ToInt16((Convert.ToSingle(P.Y) - clsFunction.Pan.Y) / zoom_scale);
        }
        #endregion
    }
}
