/*
 * Holds one recorded edit for the undo system: the target shape, the operation type, an UndoID and
 * whichever before/after values that kind of edit needs. Each constructor fills only one group of
 * fields (order, move, flip, rotation, points, colour, image adjustment, text layout, start/end
 * positions, jigsaw items or a painted region), and every other field keeps its default. Code that
 * replays an entry must therefore read the fields that match Op and the constructor that built it.
 * Point lists are copied on construction, while order lists and jigsaw item lists passed in as
 * lists are stored by reference.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
using CommonLib.FloodFill;
using static CommonLib.ImageHandler;

namespace WorkSystem
{
    public class UndoObject
    {

        /// <summary>
        /// RefObject is the shape the edit targets. OldObject and NewObject hold whole shape states
        /// and are set only by the first constructor; every other constructor leaves them null.
        /// </summary>
        public GraphicShape RefObject;
        public GraphicShape OldObject;
        public GraphicShape NewObject;
        public OPType Op;
        public int UndoID;
        public int OldOrderIdx;
        public int NewOrderIdx;

        /// <summary>
        /// These are the caller's list instances, not copies, so any later change made to those
        /// lists shows up in this record.
        /// </summary>
        public List<shapeStitch> OldOrderList;
        public List<shapeStitch> NewOrderList;

        /// <summary>
        /// Offset of a move edit, set only by the constructor taking two floats.
        /// </summary>
        public float MoveDx;
        public float MoveDy;
       
        /// <summary>
        /// Set only by the constructor taking a byte.
        /// </summary>
        public byte FlipType;

        public int OldRotation;
        public int NewRotation;

        public bool OldBoolean;
        public bool NewBoolean;

        public Color OldColor;
        public Color NewColor;
        /// <summary>
        /// Set only by the point-list constructor, together with OldRotation; there is no
        /// new-centre counterpart.
        /// </summary>
        public PointF OldCenter;

        /// <summary>
        /// The thread brand, name and number are kept only for the old state; no new values are
        /// stored.
        /// </summary>
        public string OldBrandName;
        public string OldColorName;
        public string OldColorNo;

        public RectangleF OldSizeRectangle;
        public RectangleF NewSizeRectangle;
        public RectangleF OldEditRectangle;
        public RectangleF NewEditRectangle;
        public ImageProcessType OldImageType;
        public ImageProcessType NewImageType;
        public int OldTransparence;
        public int NewTransparence;
        public int OldBrightness;
        public int NewBrightness;
        public int OldContrast;
        public int NewContrast;

        public int OldSpace;
        public int NewSpace;
        public short OldAlignType;
        public short NewAlignType;
        public short OldLetterAlign;
        public short NewLetterAlign;
        public short OldHType;
        public short NewHType;
        public short OldVType;
        public short NewVType;
        public bool OldLetterRotated;
        public bool NewLetterRotated;
        public bool OldOtherSide;
        public bool NewOtherSide;

        /// <summary>
        /// Start and end positions as a point, an index and a float t, each with an old and a new
        /// value. Only the constructor taking all twelve values fills them.
        /// </summary>
        public PointF OldStartPt;
        public PointF NewStartPt;
        public float OldStart_t;
        public float NewStart_t;
        public int OldStartIdx;
        public int NewStartIdx;
        public PointF OldEndPt;
        public PointF NewEndPt;
        public float OldEnd_t;
        public float NewEnd_t;
        public int OldEndIdx;
        public int NewEndIdx;

        /// <summary>
        /// These lists are created when the field is initialised, so they are empty rather than
        /// null in every constructor. Because of that, Dispose can clear UndoPointList without a
        /// null check.
        /// </summary>
        public List<int> PointIdxList = new List<int>();
        public List<clsStitchPoint> OldPointList = new List<clsStitchPoint>();
        public List<clsStitchPoint> NewPointList = new List<clsStitchPoint>();

        public int PointIdx;
        public List<clsStitchPoint> UndoPointList = new List<clsStitchPoint>();

        /// <summary>
        /// Both indices stay -1 unless the single-item jigsaw constructor sets them.
        /// </summary>
        public int BoardXIdx = -1;
        public int BoardYIdx = -1;

        public List<clsJigsawItem> OldJigsawItemList;
        public List<clsJigsawItem> NewJigsawItemList;

        public BlockRegion OldBlockRegionData;
        public BlockRegion NewBlockRegionData;


        /// <summary>
        /// Records a swap between two whole shape states, along with the shape's old and new
        /// positions in the order. Both indices are stored exactly as given.
        /// </summary>
        public UndoObject(GraphicShape refObj, GraphicShape oldObj, GraphicShape newObj, OPType op, int undoID, int oldOrderIdx, int newOrderIdx)
        {
            this.RefObject = refObj;
            this.OldObject = oldObj;
            this.NewObject = newObj;
            this.Op = op;
            this.UndoID = undoID;
            this.OldOrderIdx = oldOrderIdx;
            this.NewOrderIdx = newOrderIdx;
        }

        /// <summary>
        /// One int pair serves two kinds of edit: for Rotate the values go to
        /// OldRotation/NewRotation, and for Order they go to OldOrderIdx/NewOrderIdx. For any other
        /// op the two numbers are discarded. Example: (shape, Order, 7, 2, 5) stores OldOrderIdx 2
        /// and NewOrderIdx 5 and leaves both rotations at 0.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, int oldInteger, int newInteger)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;

            if (op == OPType.Rotate)
            {
                OldRotation = oldInteger;
                NewRotation = newInteger;
            }
            else if (op == OPType.Order)
            {
                OldOrderIdx = oldInteger;
                NewOrderIdx = newInteger;
            }
        }

        /// <summary>
        /// Records a reorder of the whole shape list. RefObject is not set here, so it stays null.
        /// </summary>
        public UndoObject(OPType op, int UndoID, List<shapeStitch> OldOrderList, List<shapeStitch> NewOrderList)
        {
            this.Op = op;
            this.UndoID = UndoID;
            this.OldOrderList = OldOrderList;
            this.NewOrderList = NewOrderList;
        }

        public UndoObject(GraphicShape refObj, OPType op, int undoID, float moveDx, float moveDy)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.MoveDx = moveDx;
            this.MoveDy = moveDy;
        }

        public UndoObject(GraphicShape refObj, OPType op, int undoID, byte flipType)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.FlipType = flipType;
        }

        public UndoObject(GraphicShape refObj, OPType op, int undoID)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
        }

        /// <summary>
        /// Records a point edit. The index list is copied element by element. Each point is rebuilt
        /// from its Code and Pt, so the record holds its own clsStitchPoint objects rather than the
        /// caller's. Null entries are kept as null, so each stored list has the same length and
        /// order as its input. OldRotation and OldCenter capture the state before the edit; no new
        /// rotation is stored.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, List<int> pointIdxList, List<clsStitchPoint> oldPointList, List<clsStitchPoint> newPointList, int oldRotation, PointF oldCenter)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.OldRotation = oldRotation;
            this.OldCenter = oldCenter;

            foreach (int idx in pointIdxList)
            {
                this.PointIdxList.Add(idx);
            }

            foreach (clsStitchPoint oldPt in oldPointList)
            {
                if (oldPt == null)
                {
                    this.OldPointList.Add(null);
                }
                else
                {
                    clsStitchPoint pt = new clsStitchPoint(oldPt.Code, oldPt.Pt);
                    this.OldPointList.Add(pt);
                }
            }

            foreach (clsStitchPoint newPt in newPointList)
            {
                if (newPt == null)
                {
                    this.NewPointList.Add(null);
                }
                else
                {
                    clsStitchPoint pt = new clsStitchPoint(newPt.Code, newPt.Pt);
                    this.NewPointList.Add(pt);
                }
            }
        }

        /// <summary>
        /// Uses the same copy rule as above for one index and one saved point list, including
        /// keeping null entries in place.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, int pointIdx, List<clsStitchPoint> undoPointList)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.PointIdx = pointIdx;

            foreach (clsStitchPoint oldPt in undoPointList)
            {
                if (oldPt == null)
                {
                    this.UndoPointList.Add(null);
                }
                else
                {
                    clsStitchPoint pt = new clsStitchPoint(oldPt.Code, oldPt.Pt);
                    this.UndoPointList.Add(pt);
                }
            }
        }

        /// <summary>
        /// Only OldBoolean is stored; NewBoolean stays false.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, bool bTF)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.OldBoolean = bTF;
        }

        /// <summary>
        /// In this signature the new colour comes before the old one, and likewise the new boolean
        /// before the old one. The brand, name and number strings go to the Old fields only. The
        /// booleans are kept only when op is FillColor; for any other op both stay false.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, Color newColor, Color oldColor, string BrandName, string ColorName, string ColorNo, bool newBoolean, bool oldBoolean)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.OldColor = oldColor;
            this.NewColor = newColor;
            this.OldBrandName = BrandName;
            this.OldColorName = ColorName;
            this.OldColorNo = ColorNo;

            if (op == OPType.FillColor)
            {
                OldBoolean = oldBoolean;
                NewBoolean = newBoolean;
            }
        }

        /// <summary>
        /// Records a picture adjustment: the size and edit rectangles, process type, transparency,
        /// brightness and contrast, each as an old and new value assigned one to one.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, 
            RectangleF oldSizeRectangle, RectangleF newSizeRectangle, RectangleF oldEditRectangle, RectangleF newEditRectangle, ImageProcessType oldImageType, ImageProcessType newImageType, int oldTranparence, int newTransparence, int oldBrightness, int newBrightness, int oldContrast, int newContrast
            )
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.OldSizeRectangle = oldSizeRectangle;
            this.NewSizeRectangle = newSizeRectangle;
            this.OldEditRectangle = oldEditRectangle;
            this.NewEditRectangle = newEditRectangle;
            this.OldImageType = oldImageType;
            this.NewImageType = newImageType;
            this.OldTransparence = oldTranparence;
            this.NewTransparence = newTransparence;
            this.OldBrightness = oldBrightness;
            this.NewBrightness = newBrightness;
            this.OldContrast = oldContrast;
            this.NewContrast = newContrast;
        }

        /// <summary>
        /// Records a text layout edit. Each old/new pair (rotation, spacing, AlignType,
        /// LetterAlign, HType, VType, LetterRotated and OtherSide) is copied straight into its
        /// fields.
        /// </summary>
        public UndoObject(GraphicShape refObj, OPType op, int undoID, int oldRotation, int newRotation,
            int oldSpace, int newSpace, Int16 oldAlignType, Int16 newAlignType, Int16 oldLetterAlign, Int16 newLetterAlign, Int16 oldHType, Int16 newHType, Int16 oldVType, Int16 newVType, bool oldLetterRotated, bool newLetterRotated, bool oldOtherSide, bool newOtherSide)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.OldRotation = oldRotation;
            this.NewRotation = newRotation;
            this.OldSpace = oldSpace;
            this.NewSpace = newSpace;
            this.OldAlignType = oldAlignType;
            this.NewAlignType = newAlignType;
            this.OldLetterAlign = oldLetterAlign;
            this.NewLetterAlign = newLetterAlign;
            this.OldHType = oldHType;
            this.NewHType = newHType;
            this.OldVType = oldVType;
            this.NewVType = newVType;
            this.OldLetterRotated = oldLetterRotated;
            this.NewLetterRotated = newLetterRotated;
            this.OldOtherSide = oldOtherSide;
            this.NewOtherSide = newOtherSide;
        }

        public UndoObject(GraphicShape refObj, OPType op, int undoID, PointF oldStartPt, PointF newStartPt, int oldStartIdx, int newStartIdx, float oldStart_t, float newStart_t, PointF oldEndPt, PointF newEndPt, int oldEndIdx, int newEndIdx, float oldEnd_t, float newEnd_t)
        {
            this.RefObject = refObj;
            this.OldObject = null;
            this.NewObject = null;
            this.Op = op;
            this.UndoID = undoID;
            this.OldStartPt = oldStartPt;
            this.NewStartPt = newStartPt;
            this.OldStartIdx = oldStartIdx;
            this.NewStartIdx = newStartIdx;
            this.OldStart_t = oldStart_t;
            this.NewStart_t = newStart_t;
            this.OldEndPt = oldEndPt;
            this.NewEndPt = newEndPt;
            this.OldEndIdx = oldEndIdx;
            this.NewEndIdx = newEndIdx;
            this.OldEnd_t = oldEnd_t;
            this.NewEnd_t = newEnd_t;

        }

        /// <summary>
        /// Records a change to the jigsaw board cell at XIdx, YIdx. The item is stored as the
        /// result of Clone(true) rather than as the item itself. A null item gives an empty list,
        /// not a null one.
        /// </summary>
        public UndoObject(clsJigsawItem JigsawItem, OPType op, int undoID, int XIdx, int YIdx)
        {
            OldJigsawItemList = new List<clsJigsawItem>();

            if (JigsawItem != null)
            {
                OldJigsawItemList.Add(JigsawItem.Clone(true));
            }

            this.Op = op;
            this.UndoID = undoID;
            this.BoardXIdx = XIdx;
            this.BoardYIdx = YIdx;

        }

        /// <summary>
        /// Unlike the single-item constructor, this stores the given list itself without copying
        /// the list or its items, and both board indices stay -1.
        /// </summary>
        public UndoObject(List<clsJigsawItem> JigsawItemList, OPType op, int undoID)
        {
            OldJigsawItemList = JigsawItemList;
            this.Op = op;
            this.UndoID = undoID;
        }

        /// <summary>
        /// Stores a new BlockRegion built from PaintRegion rather than the caller's instance.
        /// </summary>
        public UndoObject(BlockRegion PaintRegion, OPType op, int undoID)
        {
            this.OldBlockRegionData = new BlockRegion(PaintRegion, false);
            this.Op = op;
            this.UndoID = undoID;
        }

        /// <summary>
        /// Disposes both stored shape states and empties UndoPointList; RefObject is not disposed.
        /// An exception from either Dispose call ends the method at that step and is not passed on
        /// to the caller.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this.OldObject != null) this.OldObject.Dispose();
                if (this.NewObject != null) this.NewObject.Dispose();
                this.UndoPointList.Clear();
            }
            catch
            {

            }

        }

    }
}
