using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLib;
 
 
 
namespace WorkSystem
{
    public partial class GraphicsList
    {
        /// <summary>
        /// Records a move as its offset, MoveDx and MoveDy, rather than as an old and a new
        /// position. Like every AddToUndoBuffer_ method in this file, it builds one UndoObject,
        /// adds it to _UndoBuffer and sets DataIsChanged.
        /// </summary>
        public void AddToUndoBuffer_Move(GraphicShape shapeObj, int UndoID, 
                                  float MoveDx, float MoveDy)
        {
            UndoObject undoObj=new UndoObject(shapeObj,OPType.Move,UndoID,MoveDx,MoveDy);
            _UndoBuffer.AddUndoObject(undoObj);
            // Recording an undo step is also what flags the list as changed, so a caller that
            // edits shapes without recording an undo entry leaves DataIsChanged as it was.
            DataIsChanged=true;
        }

        // rotate
        public void AddToUndoBuffer_Rotate(GraphicShape shapeObj, int UndoID, 
                                    int OldRoatiotn,int NewRotation)
        {
            // A rotation entry keeps both the old and the new angle as whole numbers, and the
            // parameter name OldRoatiotn is passed on unchanged.
            UndoObject undoObj=new UndoObject(shapeObj,OPType.Rotate,UndoID,
                                           OldRoatiotn,NewRotation);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged=true;
        }

        // flip
        public void AddToUndoBuffer_Flip(GraphicShape shapeObj, int UndoID,byte bFlipType)
        {
            // Unlike rotation, a flip stores only the single flip type byte and no old/new pair.
            UndoObject undoObj = new UndoObject(shapeObj, OPType.Flip, UndoID,bFlipType);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        // reverse pts
        public void AddToUndoBuffer_ReversePts(GraphicShape shapeObj, int UndoID)
        {
            // Reversing the point order needs no data beyond the shape and the undo ID, so only
            // those two are stored.
            UndoObject undoObj = new UndoObject(shapeObj, OPType.ReversePts, UndoID);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        // edit pts change
        public void AddToUndoBuffer_EditPoint(GraphicShape shapeObj,int UndoID,
                       List<int> EditIdxList,
                       List<clsStitchPoint> OldPointList,
                       List<clsStitchPoint> NewPointList,
                       int OldRotation, PointF OldCenter)
        {
            // An edit-point entry carries the indexes that were edited, the point lists from
            // before and after the edit, and the rotation and center the shape had before the
            // edit, all passed on as the caller gives them.
            UndoObject undoObj = new UndoObject(shapeObj, OPType.EditPt, UndoID, 
                        EditIdxList,
                       OldPointList,
                       NewPointList,
                       OldRotation, OldCenter);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        /// <summary>
        /// The caller passes the operation type, so this one method records both point deletion and
        /// point insertion; PointIdx is the position involved and UndoPointList holds the points
        /// for that entry.
        /// </summary>
        public void AddToUndoBuffer_DeleteOrAddPoint(GraphicShape shapeObj, OPType OP, int UndoID, 
                                              int PointIdx, List<clsStitchPoint> UndoPointList)
        {
            UndoObject undoObj = new UndoObject(shapeObj, OP, UndoID, PointIdx, 
                                                UndoPointList);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        // boolean
        public void AddToUndoBuffer_Boolean(GraphicShape shapeObj, OPType OP, int UndoID,bool bTF)
        {
            // Serves any operation whose state is a single true/false value; the caller supplies
            // both the operation type and the value.
            UndoObject undoObj = new UndoObject(shapeObj, OP, UndoID,bTF);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        /// <summary>
        /// The new color comes before the old one in both the parameter list and the constructor
        /// call, and the same order holds for the filled flags. Brand name, color name and color
        /// number are given only once, not as an old/new pair.
        /// </summary>
        public void AddToUndoBuffer_Color(GraphicShape shapeObj, OPType OP, int UndoID,
                                        Color NewColor,Color OldColor,
                                        string BrandName,string ColorName,string ColorNo,
                                        bool NewFilled,bool OldFilled )
        {
            UndoObject undoObj = new UndoObject(shapeObj, OP, UndoID, NewColor, OldColor,
                                                BrandName, ColorName, ColorNo,
                                                NewFilled,OldFilled);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        public void AddToUndoBuffer_ImageParameter(GraphicShape shapeObj, int UndoID,
                                        RectangleF OldSizeRectangle, RectangleF NewSizeRectangle,
                                        RectangleF OldEditRectangle, RectangleF NewEditRectangle,
                                       ImageHandler.ImageProcessType OldImageType,
                                       ImageHandler.ImageProcessType NewImageType,
            int OldTransparence,int NewTransparence,int OldBrightness,int NewBrightness,
            int OldContrast,int NewContrast)
        {
            // An image-parameter entry stores old and new values for six properties together: size
            // rectangle, edit rectangle, processing type, transparence, brightness and contrast,
            // so one undo restores all of them.
            UndoObject undoObj = new UndoObject(shapeObj, OPType.ImageParameter, UndoID, 
                  OldSizeRectangle, NewSizeRectangle,
                  OldEditRectangle, NewEditRectangle,
                              OldImageType, NewImageType,
            OldTransparence, NewTransparence, OldBrightness, NewBrightness,
            OldContrast, NewContrast);
            
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }
        /// <summary>
        /// Text-design changes are recorded as eight old/new pairs in one entry, covering rotation,
        /// spacing, alignment, letter alignment, horizontal and vertical type, letter rotation and
        /// the other-side flag.
        /// </summary>
        public void AddToUndoBuffer_TextDesignParameter(GraphicShape shapeObj, int UndoID,
                                      int OldRoatiotn, int NewRotation,
                                      int OldSpace, int NewSpace,
                                      short OldAlignType, short NewAlignType,
                                      short OldLetterAlign, short NewLetterAlign,
                                      short OldHType, short NewHType,
                                      short OldVType, short NewVType,
                                      bool OldLetterRotated, bool NewLetterRotated,
                                      bool OldOtherSide, bool NewOtherSide)
        {
            UndoObject undoObj = new UndoObject(shapeObj, OPType.TextParameter, UndoID,
                                      OldRoatiotn, NewRotation,
                                      OldSpace, NewSpace,
                                      OldAlignType, NewAlignType,
                                      OldLetterAlign, NewLetterAlign,
                                      OldHType, NewHType,
                                      OldVType, NewVType,
                                      OldLetterRotated, NewLetterRotated,
                                      OldOtherSide, NewOtherSide);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }

        /// <summary>
        /// Records an update to one jigsaw item together with its XIdx and YIdx grid position,
        /// using the QuiltUpdate operation type.
        /// </summary>
        public void AddToUndoBuffer_UpdateJisawItem(clsJigsawItem JigsawItem, int UndoID
            , int XIdx, int YIdx)
        {
            UndoObject undoObj = new UndoObject(JigsawItem, OPType.QuiltUpdate, UndoID
                , XIdx,YIdx);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }
        /// <summary>
        /// Overload for a whole list of jigsaw items; it stores no grid position and uses the same
        /// QuiltUpdate type as the single-item form.
        /// </summary>
        public void AddToUndoBuffer_UpdateJisawItem(List<clsJigsawItem> JigsawItemList, int UndoID)
        {
            UndoObject undoObj = new UndoObject(JigsawItemList, OPType.QuiltUpdate, UndoID);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }
        /// <summary>
        /// Deletion of jigsaw items is recorded for a list only, under the QuiltDelete type.
        /// </summary>
        public void AddToUndoBuffer_DeleteJisawItem(List<clsJigsawItem> JigsawItemList, int UndoID)
        {
            UndoObject undoObj = new UndoObject(JigsawItemList, OPType.QuiltDelete, UndoID);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }
        /// <summary>
        /// A block region from the flood fill is recorded as newly added under BlockAdd; the update
        /// case below differs only in using BlockUpdate.
        /// </summary>
        public void AddToUndoBuffer_AddBlockRegion(CommonLib.FloodFill.BlockRegion BlockRegionData,
                                                    int UndoID)
        {
            UndoObject undoObj = new UndoObject(BlockRegionData, OPType.BlockAdd, UndoID);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }
        public void AddToUndoBuffer_UpdateBlockRegion(CommonLib.FloodFill.BlockRegion BlockRegionData,
                                                       int UndoID)
        {
            // Uses BlockUpdate with the same data and ID as the add case, so only the operation
            // type tells the two entries apart.
            UndoObject undoObj = new UndoObject(BlockRegionData, OPType.BlockUpdate, UndoID);
            _UndoBuffer.AddUndoObject(undoObj);
            DataIsChanged = true;
        }
        // save paramerer to undo buffer
        public void SaveObjectsToUndoBuffer()
        {
            // All selected objects in both layers share one undo ID, so one undo restores them
            // together.
            int ID=_UndoBuffer.GetNewUndoID();

            // design layer
            foreach (GraphicShape s in _DesignLayerList)
			{
                // Only selected shapes are recorded. With nothing selected, an ID is still drawn
                // from the buffer, but no entry is added under it.
                if (s.Selected)
                {
                    // The -1 values for both index arguments mean that no list position is
                    // recorded for an update.
                    AddToUndoBuffer(s, OPType.Update, ID, -1,-1);
                }
            }

            // stitch layer
            foreach (GraphicShape s in _StitchLayerList)
            {
                // Stitch-layer shapes are recorded after all design-layer shapes, still under the
                // same ID.
                if (s.Selected)
                {
                    AddToUndoBuffer(s, OPType.Update, ID, -1, -1);
                }
            }
        }

      
        /// <summary>
        /// The count is passed straight to the buffer, which decides how many trailing entries it
        /// drops.
        /// </summary>
        public void RemoveLastUndoObject(int iCount)
        {
            _UndoBuffer.RemoveLastUndoObject(iCount);
        }

        /// <summary>
        /// A fresh undo ID is drawn here and passed to SetPenColor, so the pen change is tied to
        /// its own new ID rather than to an earlier step.
        /// </summary>
        public void RedrawPenColor(Color PenColor)
        {
            int SetID = _UndoBuffer.GetNewUndoID();

            SetPenColor(SetID, PenColor);
           
        }

        /// <summary>
        /// Works like RedrawPenColor, but passes both the fill color and the filled flag to
        /// SetFillColor under a new ID.
        /// </summary>
        public void RedrawFillColor(Color FillColor,bool bFilled)
        {
            int SetID = _UndoBuffer.GetNewUndoID();

            SetFillColor(SetID, FillColor,bFilled);
        }

        public void SetProperty(int fillType, bool bChangeFill, Color fillColor,
                                bool bChangePen, Color penColor,
                                bool bCanRotate, int rotation)
        {
            // An ID is drawn even when none of the three changes applies, in which case nothing
            // uses it.
            int SetID = _UndoBuffer.GetNewUndoID();

            // A fillType of -1 means the fill is left unchanged. Otherwise 1 means filled. All the
            // changes share one undo ID, so they undo as a single step.
            if (fillType != -1 && bChangeFill)
            {
                // Any fillType other than -1 and 1, such as 0, sets the fill color with the filled
                // flag off; for example fillType 0 with bChangeFill true changes the color and
                // clears the fill.
                SetFillColor(SetID, fillColor, fillType == 1);
            }

            // The pen change is independent of the fill change and is applied after it, under the
            // same ID.
            if (bChangePen)
            {
                SetPenColor(SetID, penColor);
            }

            // Rotation is applied last, and only when bCanRotate allows it; rotation itself is not
            // range-checked here.
            if (bCanRotate)
            {
                SetRotation(SetID, rotation);
            }
        }
        public bool Undo()
        {
            // The selection is cleared before undo and redo, and its undo ID is handed to the
            // buffer. After a successful step, the stitch order is rebuilt from the restored
            // layers.
            int ID = UnselectAll();
            // The buffer receives this list so that it can change the layers, plus the ID returned
            // by UnselectAll.
            bool bOK = _UndoBuffer.Undo(this,ID);
            if (bOK)
            {
                // The stitch order is rebuilt only when the buffer reports success, so a failed or
                // empty undo leaves the order list untouched.
                ReSetStitchesOrder();
            }
            return bOK;
        }

        public bool Redo()
        {
            // Mirrors Undo step for step, with Redo in place of Undo on the buffer.
            int ID = UnselectAll();
            bool bOK = _UndoBuffer.Redo(this, ID);
            if (bOK)
            {
                // As in Undo, the stitch order is rebuilt only after a successful step.
                ReSetStitchesOrder();
            }
            return bOK;
        }

        //------  for UndoObjects
        public void UndoNew_RedoDelete(GraphicShape shapeObj)
        {
             // Stitch objects, and groups that hold stitches, live in the stitch layer. Everything
             // else lives in the design layer. RedoNew and UndoGraphicObject route objects the
             // same way.
             if (shapeObj.StitchInGroup(false)
                 || shapeObj.GetType().Name == "shapeStitch")
             {
                 // List.Remove takes out only the first matching entry and does nothing if the
                 // shape is not in the list.
                 _StitchLayerList.Remove(shapeObj);
             }
             else
             {
                 _DesignLayerList.Remove(shapeObj);
             }
        }

        /// <summary>
        /// Puts a shape back into the layer its type belongs to, at insertIdx when that index is
        /// valid.
        /// </summary>
        public void RedoNew(GraphicShape shapeObj,int insertIdx)
        {
            if (shapeObj.StitchInGroup(false)
                || shapeObj.GetType().Name == "shapeStitch")
            {
                // An index that is out of range, including -1, appends the object instead of
                // inserting it.
                if (insertIdx >= 0 && insertIdx < _StitchLayerList.Count)
                {
                    // An index equal to Count is treated as out of range and appended, which gives
                    // the same position: with three items and index 3, Add places the shape at
                    // index 3.
                    _StitchLayerList.Insert(insertIdx, shapeObj);
                }
                else
                {
                    _StitchLayerList.Add(shapeObj);
                }
            }
            else
            {
                if (insertIdx >= 0 && insertIdx < _DesignLayerList.Count)
                {
                    _DesignLayerList.Insert(insertIdx, shapeObj);
                }
                else
                {
                    _DesignLayerList.Add(shapeObj);
                }
            }
        }

        /// <summary>
        /// Moves a shape within its layer when bOrder is set, and otherwise only inserts it, using
        /// the same layer routing and index rule as RedoNew.
        /// </summary>
        public void UndoGraphicObject(GraphicShape shapeObj, int insertIdx, bool bOrder)
        {
            if (shapeObj.StitchInGroup(false)
                || shapeObj.GetType().Name == "shapeStitch")
            {
                // When bOrder is set, the object is removed first so that reinserting it moves it
                // instead of duplicating it.
                if (bOrder)
                {
                    // The range check below runs after this removal, so it is made against the
                    // shortened list. For example, moving C in [A, B, C] to index 2: removal gives
                    // [A, B] with Count 2, index 2 fails the check, and Add gives [A, B, C].
                    _StitchLayerList.Remove(shapeObj);
                }

                if (insertIdx >= 0 && insertIdx < _StitchLayerList.Count)
                {
                    _StitchLayerList.Insert(insertIdx, shapeObj);
                }
                else
                {
                    _StitchLayerList.Add(shapeObj);
                }
                
            }
            else
            {
                if (bOrder)
                {
                    // The design-layer branch follows the same remove-then-insert order as the
                    // stitch layer, so the same index example holds here.
                    _DesignLayerList.Remove(shapeObj);
                }

                if (insertIdx >= 0 && insertIdx < _DesignLayerList.Count)
                {
                    _DesignLayerList.Insert(insertIdx, shapeObj);
                }
                else
                {
                    _DesignLayerList.Add(shapeObj);
                }
            }
        }

        //--------

        public int GetNewUndoID()
        {
            // Exposes the buffer's ID source, so callers can group several recording calls under
            // one ID, as the outline and stitch builders below do.
            return _UndoBuffer.GetNewUndoID();
        }


        // for Image
        internal void ClearImageObjects()
        {
            // The loop goes backwards so that RemoveAt does not skip the element that shifts into
            // the removed slot.
            for (int i = _DesignLayerList.Count-1; i >=0; i--)
            {
                // The match is on the exact runtime class name, so a subclass of shapeImage with
                // another name is not removed.
                if (_DesignLayerList[i].GetType().Name == "shapeImage")
                {
                    _DesignLayerList.RemoveAt(i);
                }
            }                   
        }

        /// <summary>
        /// Returns as soon as one image is found; the loop direction does not change the result.
        /// </summary>
        public bool IsExistImage()
        {
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                if (_DesignLayerList[i].GetType().Name == "shapeImage")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only shapes whose runtime type name is exactly shapeImage are affected; all other shapes
        /// are skipped by the switch.
        /// </summary>
        internal void LockAllImage(bool bLock)
        {
            foreach (GraphicShape s in _DesignLayerList)
            {
                switch (s.GetType().Name)
                {
                    case ("shapeImage"):
                        s.Locked = bLock;
                        // A locked image also cannot be selected and loses any current selection,
                        // so it cannot be moved by mistake.
                        s.CanSelect = !bLock;
                        if (bLock)
                        {
                            // Unlocking makes the image selectable again but does not reselect it.
                            s.Selected = false;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Traces the black parts of a bitmap into point lists and shifts them by (x, y) into
        /// design coordinates.
        /// </summary>
        public List<List<PointF>> GetImageOutline(Bitmap bmpSource, float x,float y,bool bThinning)
        {
            List<List<PointF>> resultOutLines = new List<List<PointF>>();

            try
            {
                // The bitmap is turned black and white in place with a threshold of 200, so the
                // caller's bitmap is changed. Only black is then traced.
                ImageHandler.SetBlackWhite(bmpSource, 200);
                List<Color> colorList = new List<Color>();
                colorList.Add(Color.Black);

                // CreateBezierCurves is given the thresholded bitmap, the single-color list and
                // the thinning flag, and returns one point list per traced line.
                PicStitch.clsBCGenerator bcGenerator = new PicStitch.clsBCGenerator();
                List<List<PointF>> fillLines = bcGenerator.CreateBezierCurves(bmpSource, colorList, bThinning);
               
                for (int i = 0; i < fillLines.Count; i++)
                {
                    // A new list is built for each line instead of shifting fillLines in place, so
                    // the generator's own lists are left unchanged.
                    List<PointF> lines = new List<PointF>();
                    List<PointF> line = fillLines[i];
                    for (int j = 0; j < line.Count; j++)
                    {
                        // PointF is a struct, so pt is a copy and the offset below changes only
                        // the value added to the new list.
                        PointF pt = line[j];
                        // The traced points are relative to the bitmap, so they are moved by the
                        // image's top-left corner into design coordinates.
                        pt.X += x;
                        pt.Y += y;
                        lines.Add(pt);
                    }
                    resultOutLines.Add(lines);
                }
            }
            catch (Exception ex)
            {
                // On failure an empty or partial list is returned after the message. Callers check
                // Count before using it.
                MessageBox.Show("Error : " + ex.Message,"Get Image Outline");
            }

            return resultOutLines;
        }

      
        /// <summary>
        /// Traces the single image object returned by IsOneImageObject and adds each outline as a
        /// blue Bezier shape; nothing happens when that call returns null.
        /// </summary>
        internal void GetImageBezierOutline()
        {                         
            // Any exception ends the method without a message, and shapes already added before it
            // stay in the list.
            try
            {
                shapeImage shapeImageObj=IsOneImageObject();
                if (shapeImageObj != null)
                {
                    // Get Outline object by Image
                    Bitmap bmpSource = shapeImageObj.GetEditImage();
                    
                    // The image's edit bitmap is traced at the top-left corner of its size
                    // rectangle, and no thinning is applied.
                    List<List<PointF>> imageOutlines = GetImageOutline(bmpSource,
                                    shapeImageObj.SizeRectangle.X, 
                                    shapeImageObj.SizeRectangle.Y,false);
                    // An empty trace adds nothing and draws no undo ID.
                    if (imageOutlines.Count > 0)
                    {
                        // add outlines data to graphic structure
                        List<shapeBezier> outlineObjectList = new List<shapeBezier>();
                        for (int i = 0; i < imageOutlines.Count; i++)
                        {
                            List<PointF> outLine = imageOutlines[i];

                            // rotate
                            if (shapeImageObj.Rotation > 0)
                            {
                                // The traced outlines are in unrotated image space, so each point
                                // is turned about the image center to match the image as it is
                                // shown.
                                for(int j=0;j<outLine.Count;j++)
                                {
                                    // Each point is rotated by the image's Rotation in
                                    // degrees-as-float around the image center and written back
                                    // into the same list.
                                    PointF ptRotate = GeoMath.Rotate(outLine[j],
                                            shapeImageObj.Center,
                                            (float)shapeImageObj.Rotation);
                                    // outLine is the list held in imageOutlines, so this write
                                    // changes the traced data in place.
                                    outLine[j] = ptRotate;
                                }
                            }

                            // Each outline becomes its own blue shapeBezier with a fresh ID from
                            // GetAvailableID.
                            shapeBezier shapeBezierObj = new shapeBezier(outLine, Color.Blue);
                            shapeBezierObj.ID = GetAvailableID();
                            outlineObjectList.Add(shapeBezierObj);
                        }
                        // All outline shapes share this one undo ID, so a single undo takes back
                        // the whole set.
                        int ID = GetNewUndoID();
                        // save outline objects to undo buffer and objects list
                        do
                        {
                            // Each pass picks the outline whose bounding box starts furthest left.
                            // Because the test is strict, ties keep the earlier one. For X values
                            // 30, 10, 20 the shapes are added in the order 10, 20, 30.
                            int sel = 0;
                            float minX = outlineObjectList[0].SizeRectangle.X;
                            for (int j = 1; j < outlineObjectList.Count; j++)
                            {
                                if (outlineObjectList[j].SizeRectangle.X < minX)
                                {
                                    sel = j;
                                    minX = outlineObjectList[j].SizeRectangle.X;
                                }
                            }
                            // Add places the shape in the list before its undo entry is recorded
                            // with OPType.New and the shared ID.
                            Add(outlineObjectList[sel]);
                            AddToUndoBuffer(outlineObjectList[sel], OPType.New, ID);
                            // The list is not empty on the first pass, since it has one shape per
                            // traced outline and the empty case returned earlier.
                            outlineObjectList.RemoveAt(sel);
                        }
                        while (outlineObjectList.Count > 0);
                    }
                }
            }
            catch
            {               
            }
        }
  
        // add Image outline to graphic object list
        internal void AddImageBezierOutline(List<List<PointF>> imageOutlines)
        {
            // Unlike GetImageBezierOutline, this takes outlines that have already been traced,
            // does not rotate them, and builds shapeOutline objects.
            try
            {
                // A null list throws here and the exception is swallowed by the catch, so nothing
                // is added.
                if (imageOutlines.Count > 0)
                {
                    // add outlines data to graphic structure
                    List<shapeOutline> outlineObjectList = new List<shapeOutline>();                 
                    for (int i = 0; i < imageOutlines.Count; i++)
                    {
                        // Each outline gets a fresh ID as it is built, before any of them is
                        // placed in the list.
                        shapeOutline shapeOutlineObj = new shapeOutline(imageOutlines[i], Color.Blue);
                        shapeOutlineObj.ID = GetAvailableID();
                        outlineObjectList.Add(shapeOutlineObj);
                    }

                    // check image object
                    int insertImageIdx = -1;
                    // Only the first image in the design layer is used as the insertion point.
                    for (int i = 0; i < _DesignLayerList.Count; i++)
                    {
                        if (_DesignLayerList[i].GetType().Name == "shapeImage")
                        {
                            insertImageIdx = i;
                            break;
                        }
                    }

                    // All outlines share one undo ID, so a single undo removes the whole traced
                    // set.
                    int ID = GetNewUndoID();
                    // save outline objects to undo buffer and objects list
                    do
                    {
                        // The same left-to-right selection as in GetImageBezierOutline decides the
                        // order in which outlines are placed.
                        int sel = 0;
                        float minX = outlineObjectList[0].SizeRectangle.X;
                        for (int j = 1; j < outlineObjectList.Count; j++)
                        {
                            if (outlineObjectList[j].SizeRectangle.X < minX)
                            {
                                sel = j;
                                minX = outlineObjectList[j].SizeRectangle.X;
                            }
                        }
                        // check image object exist
                        if (insertImageIdx >= 0)
                        {
                            // The outlines are inserted just before the first image in the design
                            // layer, and the index moves on after each insert so they stay in
                            // left-to-right order. Each undo entry records the index its outline
                            // went into.
                            _DesignLayerList.Insert(insertImageIdx, outlineObjectList[sel]);
                            // For example, with the first image at index 2 and three outlines,
                            // they go into indexes 2, 3 and 4, and the image ends up at index 5.
                            AddToUndoBuffer(outlineObjectList[sel], OPType.New, ID,
                                -1,insertImageIdx);
                            insertImageIdx++;
                        }
                        else
                        {
                            // Without an image, outlines are appended to the end of the design
                            // layer, and -1 is recorded for the index argument.
                            _DesignLayerList.Add(outlineObjectList[sel]);
                            AddToUndoBuffer(outlineObjectList[sel], OPType.New, ID, -1,-1);
                        }
                        outlineObjectList.RemoveAt(sel);
                    }
                    while (outlineObjectList.Count > 0);                                          
                }
            }            
            catch
            {
            }
        }

        /// <summary>
        /// Only shapes whose runtime type is exactly shapeOutline count, so the shapeBezier objects
        /// added by GetImageBezierOutline are not detected here.
        /// </summary>
        public bool IsExistOutline()
        {
            foreach (GraphicShape s in _DesignLayerList)
            {
                if (s.GetType().Name == "shapeOutline")
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Draws either all shapes or only the selected ones into a new white bitmap sized to their
        /// data rectangle, optionally with needle marks on stitches.
        /// </summary>
        internal Bitmap CreateObjectsBitmap(bool bSelected,bool bShowNeed)
        {
            Bitmap bmp=null;
            // The wait cursor stays until the reset after the try block, which runs on success and
            // on caught errors alike.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                // bSelected is passed on, so the rectangle covers only what will be drawn.
                RectangleF rectf = GetDataRectangle(bSelected);
                // A data rectangle with zero width or height gives no bitmap, and null is
                // returned.
                if (rectf.Width > 0 && rectf.Height > 0)
                {
                    // A 10-pixel margin is added to each side of the bitmap size. ptOS centers the
                    // data rectangle in the bitmap: for a 100×50 rectangle at (20, 30), the bitmap
                    // is 110×60 and the offset is (-15, -25).
                    int w = (int)(rectf.Width)+10;
                    int h = (int)(rectf.Height)+10;
                    bmp = new Bitmap(w, h);
                    Graphics g = Graphics.FromImage(bmp);
                    g.Clear(Color.White);
                    // w and h are integers, so w / 2 and h / 2 use integer division; a 111-pixel
                    // width gives a half of 55.
                    PointF ptOS = new PointF(w / 2 - (rectf.X + rectf.Width / 2), h / 2 - (rectf.Y + rectf.Height / 2));

                    // design layer first
                    for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
                    {
                        // The design layer is drawn from its last entry to its first, so the shape
                        // at index 0 is painted last and ends up on top.
                        GraphicShape shapeObj = _DesignLayerList[i];
                        // With bSelected false every shape is drawn; with it true only selected
                        // shapes are drawn.
                        if (!bSelected || (bSelected && shapeObj.Selected))
                        {
                            shapeObj.Draw(g,1.0f,ptOS);
                        }
                    }

                    // stitch layer
                    for (int i = 0; i < _StitchOrderList.Count; i++)
                    {
                        // Stitch objects are drawn after all design shapes and in stitch order, so
                        // they appear over the design layer. The design layer is drawn from its
                        // list, but stitches come from _StitchOrderList.
                        GraphicShape shapeObj = _StitchOrderList[i];
                        if (!bSelected || (bSelected && shapeObj.Selected))
                        {
                            shapeObj.Draw(g, 1.0f, ptOS);
                            // Needle marks are drawn right after each stitch object, only when
                            // bShowNeed is set.
                            if (bShowNeed)
                            {
                                shapeObj.DrawNeedle(g, 1.0f, ptOS);
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // The cursor is reset outside the try block, so it comes back even after an error. In
            // that case bmp may be null or only partly drawn.
            Cursor.Current = Cursors.Arrow;

            return bmp;
        }

        /// <summary>
        /// Counts selected shapes in the design layer only; selection in the stitch layer is not
        /// looked at. Exactly one selected shape gives true, while zero or two give false.
        /// </summary>
        public bool CanBuildStitch()
        {
            int sel = 0;
            foreach (GraphicShape s in _DesignLayerList)
            {
                if (s.Selected)
                {
                    sel++;
                }
            }
            if (sel == 1)
            {
                return true;
            }
            return false;
        }

        public bool BuildStitch(float RealScaleX,float RealScaleY,
                                float UnitScale,string MotifFolder, string myMotifFolder)
        {           
            bool bOK=false;
            try
            {

                // MotifData 
                 List<clsMotifData> MotifDataList=new List<clsMotifData>();
                  
                // The design layer is walked in list order, so the first selected shape in that
                // order is the one that is built.
                foreach (GraphicShape s in _DesignLayerList)
                {
                    if (s.Selected)
                    {
                        switch (s.GetType().Name)
                        {
                            case ("shapeTextDesign"):
                                // Text designs and blocks are built from the horizontal real scale
                                // and the unit scale, while images and other shapes use the motif
                                // list.
                                bOK = BulidTextDesignStitch((shapeTextDesign)s,
                                                            RealScaleX, UnitScale);
                                break;                          
                                
                             case ("shapeBlocks"):
                                 bOK = BulidBlockStitch((shapeBlocks)s,RealScaleX,UnitScale);
                                    break;
                            
                            case ("shapeImage"):
                                    // The motif list is cleared after the image build, just as in
                                    // the default case.
                                    bOK = BulidImageStitch((shapeImage)s, MotifDataList);
                                    MotifDataList.Clear();
                                    break;

                            default:
                                    // The same motif list is passed to the dialog and cleared
                                    // afterwards, so motifs chosen for one build do not carry over
                                    // to the next call.
                                    bOK = BulidShapeStitch(s,  MotifDataList);								    
                                    MotifDataList.Clear();
                                    break;
                        }

                        // The new stitch object is expected at index 0 of the stitch layer list.
                        // This reads that slot without checking that the list is non-empty.
                        if (bOK)
                        {
                            AddStitchToOrderList(_StitchLayerList[0]);
                        }
                        // Only the first selected shape in design-layer order is built.
                        // CanBuildStitch is what keeps the selection down to exactly one shape.
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                // On an exception the message is shown and bOK keeps whatever value it had before
                // the throw.
                MessageBox.Show("Error : "+ex.Message);
            }

            return bOK;
        }

        /// <summary>
        /// Only a selected shapeBlocks is built here; any other selected type leaves bOK false, so
        /// no stitch is added to the order list.
        /// </summary>
        public bool BuildStitchDirectly(float RealScaleX, float RealScaleY,
                                float UnitScale, string MotifFolder, string myMotifFolder)
        {
            bool bOK = false;
            try
            {
                foreach (GraphicShape s in _DesignLayerList)
                {
                    if (s.Selected)
                    {
                        switch (s.GetType().Name)
                        {
                            case ("shapeBlocks"):
                                bOK = BulidBlockStitchDirectly((shapeBlocks)s, RealScaleX, UnitScale);
                                break;
                        }

                        if (bOK)
                        {
                            // As in BuildStitch, the result is taken from index 0 of the stitch
                            // layer list.
                            AddStitchToOrderList(_StitchLayerList[0]);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message);
            }

            return bOK;
        }

        /// <summary>
        /// Builds stitches for a general shape in four stages: gather vector data and parameters,
        /// reset them, let the user edit them in the dialog, then turn the returned stitch points
        /// into stitch objects that replace nothing and are added as one undo step.
        /// </summary>
        private bool BulidShapeStitch(GraphicShape shapeObj,List<clsMotifData> MotifDataList)
        {
            bool bOK = false;
            
            try
            {
                // By default the generated stitch points are shifted by the shape's top-left
                // corner.
                PointF ptOldOS = new PointF(shapeObj.SizeRectangle.X, shapeObj.SizeRectangle.Y);

                // get Stitch parameter
                CommonLib.ZH_StitchGlobal.StitchPara myPara = new CommonLib.ZH_StitchGlobal.StitchPara(true);

                // myPDefault receives the stitch points that the dialog produces, and it is passed
                // to the dialog by reference.
                CommonLib.ZH_StitchGlobal.StitchPoints myPDefault = new CommonLib.ZH_StitchGlobal.StitchPoints(true);

                List<CommonLib.ZH_StitchGlobal.VectorPoints> vList = new List<CommonLib.ZH_StitchGlobal.VectorPoints>();
                List<GraphicShape> objList = new List<GraphicShape>();

                // GetStitchInfo fills the vector list, the parameter block lists and the list of
                // source shapes that the loops below use by index.
                shapeObj.GetStitchInfo(vList, myPara,objList);

                // create OwnerIDList
                for (int i = 0; i < vList.Count; i++)
                {
                    // The inner loop runs over the points of vector set i, and each point is
                    // tagged once per build.
                    for (int j = 0; j < vList[i].Count; j++)
                    {
                        // Every vector point is tagged with the ID of the shape it came from. This
                        // relies on vList and objList being parallel lists of the same length.
                        vList[i].PointList[j].OwnerIDList.Add(objList[i].ID);
                    }
                }
                
                // The old start, end and center points are cleared so that the dialog works them
                // out again for the current geometry. Each parameter entry is tied to its source
                // shape by objList at the same index.
                for (int i = 0; i < myPara.BlockSPara.Count; i++)
                {
                    CommonLib.ZH_StitchGlobal.BlockStitchPara para = myPara.BlockSPara[i];
                    para.StartP = PointF.Empty;
                    para.EndP = PointF.Empty;
                    para.CenterP = PointF.Empty;
                    // Each block parameter is linked to its source shape by ID, which the lookup
                    // after the dialog relies on.
                    para.ObjectID = objList[i].ID;
                    myPara.BlockSPara[i] = para;
                }                

                for (int i = 0; i < myPara.LineSPara.Count; i++)
                {
                    // LineStitchPara is a struct-like value, so it is read, changed and written
                    // back into the list. Changing the local copy alone would be lost.
                    CommonLib.ZH_StitchGlobal.LineStitchPara para = myPara.LineSPara[i];
                    para.StartP = PointF.Empty;
                    para.EndP = PointF.Empty;
                    para.ObjectID = objList[i].ID;
                    myPara.LineSPara[i] = para;
                }

                //   save Owner Parameter
                List<int> ownerObjectList = new List<int>();
                // The owner list keeps objList's order, and that order decides the order in which
                // stitch objects are produced after the dialog.
                for (int i = 0; i < objList.Count; i++)
                {
                    ownerObjectList.Add(objList[i].ID);
                }
                
                // regen all shape Point lst
                PointF pt = new PointF(0, 0);
                // When every shape point list is regenerated relative to a new origin, that origin
                // replaces the shape's top-left corner. It is added back to each generated stitch
                // point.
                if (RegenAllShapePointList(vList,ref pt))
                {
                    ptOldOS = pt;
                }

                // get User Stitch Parameter
                PicStitch.PicStitchMain form1 = new PicStitch.PicStitchMain(vList, ref myPara,
                                                    ref myPDefault, MotifDataList,ownerObjectList);
                // The dialog is modal, so this call blocks until the user closes it.
                DialogResult dlgRes = form1.ShowDialog();
                // The form is disposed before its result is used. Only dlgRes is read afterwards,
                // and the parameter objects were passed by reference.
                form1.Dispose();
                // Any result other than OK builds nothing and leaves bOK false; the parameter
                // objects are still disposed afterwards.
                if (dlgRes == DialogResult.OK)
                {
                    List <GraphicShape>  shapeObjectList=new List<GraphicShape>();
                    
                    // For each owner, its block stitch is built before its line stitch. With
                    // owners A and B each having both, the order is A-block, A-line, B-block,
                    // B-line.
                    for (int i = 0; i < ownerObjectList.Count; i++)
                    {
                        int ID = ownerObjectList[i];

                        // block stitch
                        if (myPDefault.StitchPoints_Block.Count > 0)
                        {
                            // Block parameters are found by owner ID rather than by loop index,
                            // because the dialog may reorder or drop entries. The block stitch
                            // points are taken at the same index as the parameter.
                            CommonLib.ZH_StitchGlobal.BlockStitchPara bSPara = myPara.BlockSPara.Find(delegate(CommonLib.ZH_StitchGlobal.BlockStitchPara x)
                            {
                                return x.ObjectID == ID;
                            }
                            );
                            // Find returns null when no block parameter has this owner ID, and
                            // that owner then gets no block stitch.
                            if (bSPara != null)
                            {
                                // The parameter's position is then used to index
                                // StitchPoints_Block, so both lists must line up by position.
                                int BlockIdx = myPara.BlockSPara.IndexOf(bSPara);
                                if (BlockIdx >= 0)
                                {
                                    List<clsStitchPoint> points = myPDefault.StitchPoints_Block[BlockIdx].StitchPoints;
                                    // An empty point list produces no stitch object for this
                                    // block.
                                    if (points.Count > 0)
                                    {   
                                        Color color = myPara.BlockSPara[BlockIdx].BlockColor;
                                        clsStitchBlock block = new clsStitchBlock();
                                        block.colorR = color.R;
                                        block.colorG = color.G;
                                        block.colorB = color.B;

                                        // Underlay points come first in the stitch path.
                                        // UnderlayPointsCount records how many there are, so the
                                        // underlay can be told apart from the main run later.
                                        List<clsStitchPoint> underPoints = myPDefault.StitchPoints_Block[BlockIdx].UnderlayPoints;
                                        // With no underlay points, neither the underlay run nor
                                        // the link point is added and the path starts at the first
                                        // main point.
                                        if (underPoints.Count > 0)
                                        {
                                            for (int j = 0; j < underPoints.Count; j++)
                                            {
                                                clsStitchPoint stitchpt = new clsStitchPoint(underPoints[j].Code,
                                                                                underPoints[j].Pt.X + ptOldOS.X,
                                                                                underPoints[j].Pt.Y + ptOldOS.Y);
                                                block.StitchPath.Add(stitchpt);
                                            }

                                            // 不含填縫線與輪廓線的連接點
                                            clsStitchPoint ptLink = new clsStitchPoint(CodeTypes.No_Stitch, points[0].Pt.X + ptOldOS.X,
                                                                            points[0].Pt.Y + ptOldOS.Y);
                                            // The link point is coded No_Stitch and sits on the
                                            // first main point, placed between the underlay run
                                            // and the main run.
                                            block.StitchPath.Add(ptLink);
                                        }

                                        // The main points follow, each shifted by ptOldOS like the
                                        // underlay points.
                                        for (int j = 0; j < points.Count; j++)
                                        {
                                            clsStitchPoint stitchpt = new clsStitchPoint(points[j].Code,
                                                                        points[j].Pt.X+ptOldOS.X,
                                                                        points[j].Pt.Y + ptOldOS.Y);
                                                block.StitchPath.Add(stitchpt);
                                        }

                                        // The stitch object takes the built path, the block color
                                        // and the thread brand, name and number from the block
                                        // parameter.
                                        shapeStitch shapeStitchObj = new shapeStitch(block.StitchPath, color, 
                                                                   myPara.BlockSPara[BlockIdx].BrandName,
                                                                   myPara.BlockSPara[BlockIdx].ColorName,
                                                                   myPara.BlockSPara[BlockIdx].ColorNo);
                                        // The link point is not counted. With 5 underlay points
                                        // and 40 main points the path holds 46 points and
                                        // UnderlayPointsCount is 5.
                                        shapeStitchObj.UnderlayPointsCount = underPoints.Count;
                                        // NewSizeData is called after the path is complete, so the
                                        // size data covers every point.
                                        shapeStitchObj.NewSizeData();

                                        shapeStitchObj.Selected = true;
                                        // Each stitch object gets a fresh ID of its own, separate
                                        // from the source shape's ID.
                                        shapeStitchObj.ID = GetAvailableID();
                                        // The chosen block parameters are stored on the stitch
                                        // object, so later code can read the settings it was built
                                        // with.
                                        shapeStitchObj.BSPara = myPara.BlockSPara[BlockIdx];
                                       
                                        // Only bead fills, and modification fills of the
                                        // SatinLineTexChangeButton detail, can take marks.
                                        if (myPara.BlockSPara[BlockIdx].BlockStitchType == CommonLib.ZH_StitchGlobal.BlockStitchOptionType.Bead ||
                                            (myPara.BlockSPara[BlockIdx].BlockStitchType == CommonLib.ZH_StitchGlobal.BlockStitchOptionType.Modification &&
                                            myPara.BlockSPara[BlockIdx].StitchDetailType == CommonLib.ZH_StitchGlobal.BlockStitchDetailType.SatinLineTexChangeButton))
                                        {
                                            // Every other block stitch type keeps CanMark at
                                            // whatever the constructor set.
                                            shapeStitchObj.CanMark=true;
                                        }
                                        
                                        // save edge list
                                        for (int j = 0; j < myPDefault.StitchPoints_Block[BlockIdx].BC.Count; j++)
                                        {
                                            // Each edge curve from BC becomes its own path,
                                            // shifted by the same offset as the stitch points.
                                            clsPathData pathData = new clsPathData();
                                            pathData.PathType = CommonLib.ZH_StitchGlobal.VectorPathType.Path;
                                            List<PointF> edgeL = myPDefault.StitchPoints_Block[BlockIdx].BC[j];

                                            for (int k = 0; k < edgeL.Count; k++)
                                            {
                                                PointF ptn = new PointF(edgeL[k].X + ptOldOS.X, edgeL[k].Y + ptOldOS.Y);
                                                pathData.PointList.Add(ptn);
                                            }
                                            shapeStitchObj.EdgeList.Add(pathData);
                                        }

                                        shapeObjectList.Add(shapeStitchObj);
                                    }
                                }
                            }
                        }

                        // add line stitch
                        if (myPDefault.StitchPoints_Outline.Count > 0)
                        {
                            // Line parameters are looked up by owner ID in the same way as block
                            // parameters.
                            CommonLib.ZH_StitchGlobal.LineStitchPara lSPara = myPara.LineSPara.Find(delegate(CommonLib.ZH_StitchGlobal.LineStitchPara x)
                            {
                                return x.ObjectID == ID;
                            }
                            );
                            if (lSPara != null)
                            {
                                int LineIdx = myPara.LineSPara.IndexOf(lSPara);
                                if (LineIdx >= 0)
                                {
                                    // The line's stitch points are taken at the same position as
                                    // its parameter in LineSPara.
                                    List<clsStitchPoint> points = myPDefault.StitchPoints_Outline[LineIdx].StitchPoints;
                                    if (points.Count > 0)
                                    {
                                        // convert points into clsBlockStitch

                                        Color color = myPara.LineSPara[LineIdx].LineColor;
                                        clsStitchBlock block = new clsStitchBlock();
                                        block.colorR = color.R;
                                        block.colorG = color.G;
                                        block.colorB = color.B;

                                        // Underlay handling for a line follows the same rule as
                                        // for a block, including the No_Stitch link point.
                                        List<clsStitchPoint> underPoints = myPDefault.StitchPoints_Outline[LineIdx].UnderlayPoints;
                                        if (underPoints.Count > 0)
                                        {
                                            for (int j = 0; j < underPoints.Count; j++)
                                            {
                                                clsStitchPoint stitchpt = new clsStitchPoint(underPoints[j].Code,
                                                                                underPoints[j].Pt.X + ptOldOS.X,
                                                                                underPoints[j].Pt.Y + ptOldOS.Y);
                                                block.StitchPath.Add(stitchpt);
                                            }

                                            // 不含填縫線與輪廓線的連接點
                                            clsStitchPoint ptLink = new clsStitchPoint(CodeTypes.No_Stitch, points[0].Pt.X + ptOldOS.X,
                                                                            points[0].Pt.Y + ptOldOS.Y);
                                            block.StitchPath.Add(ptLink);
                                        }

                                        for (int j = 0; j < points.Count; j++)
                                        {
                                            clsStitchPoint stitchpt = new clsStitchPoint(points[j].Code,
                                                                        points[j].Pt.X+ptOldOS.X,
                                                                        points[j].Pt.Y+ptOldOS.Y);

                                            block.StitchPath.Add(stitchpt);
                                        }

                                        shapeStitch shapeStitchObj = new shapeStitch(block.StitchPath, color,
                                                                    myPara.LineSPara[LineIdx].BrandName,
                                                                    myPara.LineSPara[LineIdx].ColorName,
                                                                    myPara.LineSPara[LineIdx].ColorNo);

                                        // As for blocks, the underlay count excludes the link
                                        // point.
                                        shapeStitchObj.UnderlayPointsCount = underPoints.Count;
                                        shapeStitchObj.NewSizeData();

                                        shapeStitchObj.Selected = true;
                                        shapeStitchObj.ID = GetAvailableID();
                                        // The chosen line parameters are stored on the stitch
                                        // object, as BSPara is for blocks.
                                        shapeStitchObj.LSPara = myPara.LineSPara[LineIdx];

                                        // save edge list
                                        clsPathData pathData = new clsPathData();
                                        pathData.PathType = CommonLib.ZH_StitchGlobal.VectorPathType.Path;

                                        // For an outline, all edge curves are joined into one
                                        // single path, unlike the block case, where each curve
                                        // keeps its own path.
                                        for (int k = 0; k < myPDefault.StitchPoints_Outline[LineIdx].BC.Count; k++)
                                        {
                                            List<PointF> edgeL = myPDefault.StitchPoints_Outline[LineIdx].BC[k];
                                            for (int l = 0; l < edgeL.Count; l++)
                                            {
                                                PointF ptn = new PointF(edgeL[l].X + ptOldOS.X, edgeL[l].Y + ptOldOS.Y);
                                                pathData.PointList.Add(ptn);
                                            }
                                        }

                                        // The single path is added even when BC is empty, in which
                                        // case the edge list gets one path with no points.
                                        shapeStitchObj.EdgeList.Add(pathData);

                                        shapeObjectList.Add(shapeStitchObj);
                                    }
                                }
                            }
                        }
                    }

                    // update Stitch
                    if (vList.Count > 0)
                    {
                        // This write-back uses list position, not owner ID. Source shape i gets
                        // the block and line parameters at index i, which relies on the dialog
                        // leaving those lists in step with objList.
                        for (int i = 0; i < vList.Count; i++)
                        {
                            // Each source shape gets back the parameters the user chose. The index
                            // guards skip shapes that have no block or line parameter entry.
                            if (i < myPara.BlockSPara.Count)
                            {
                                // The start, end and center points are cleared again on the stored
                                // copy, so the shape keeps no positions from this run.
                                objList[i].BSPara = myPara.BlockSPara[i];
                                objList[i].BSPara.StartP = PointF.Empty;
                                objList[i].BSPara.EndP = PointF.Empty;
                                objList[i].BSPara.CenterP = PointF.Empty;

                                if (objList[i].BSPara.BlockStitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NoFill)
                                {
                                    // A shape's fill color follows the chosen block color unless
                                    // the block type is NoFill.
                                    objList[i].FillColor = myPara.BlockSPara[i].BlockColor;
                                }

                                // A shape is marked as filled only for real fills. NoFill, Fix and
                                // an empty fill color leave the fill flag unchanged.
                                if (objList[i].BSPara.BlockStitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.NoFill &&
                                    objList[i].BSPara.BlockStitchType != CommonLib.ZH_StitchGlobal.BlockStitchOptionType.Fix &&
                                    objList[i].FillColor != Color.Empty)
                                {
                                    objList[i].Filled = true;
                                    // Size data is refreshed only when the shape becomes filled
                                    // here.
                                    objList[i].NewSizeData();
                                }
                            }

                            if (i < myPara.LineSPara.Count)
                            {
                                objList[i].LSPara = myPara.LineSPara[i];
                                objList[i].LSPara.StartP = PointF.Empty;
                                objList[i].LSPara.EndP = PointF.Empty;

                                // The pen color follows the line color unless the line type is
                                // NoLine.
                                if (objList[i].LSPara.LineStitchType != CommonLib.ZH_StitchGlobal.LineStitchOptionType.NoLine)
                                {
                                    objList[i].PenColor = myPara.LineSPara[i].LineColor;
                                }
                            }
                        }

                        // replace 
                        UnselectAll();
                        // The undo ID is drawn after the selection is cleared, and the new stitch
                        // object or group is then the only selected object it adds.
                        int ID = GetNewUndoID();

                        // One result is added as a single stitch object. Several results are
                        // wrapped in one group, so that one undo entry with this ID removes them
                        // all.
                        if (shapeObjectList.Count == 1)
                        {
                            // A single result is added and recorded with OPType.New under the new
                            // ID, then selected.
                            Add(shapeObjectList[0]);
                            AddToUndoBuffer(shapeObjectList[0], OPType.New, ID);
                            shapeObjectList[0].Selected = true;
                            bOK = true;
                        }
                        else if (shapeObjectList.Count > 1)
                        {
                            int gID = GetAvailableID();
                            // The group gets its own ID from GetAvailableID and takes all results
                            // in the order they were built.
                            shapeGroup group = new shapeGroup(shapeObjectList, gID, (byte)0);
                            Add(group);
                            AddToUndoBuffer(group, OPType.New, ID);
                            group.Selected = true;
                            bOK = true;
                        }                    
                    }
                }
                // The parameter objects are disposed only when no exception is thrown. If an
                // exception occurs, they are left to the catch, which swallows it and returns
                // false.
                myPara.Dispose();
                // Both parameter objects are disposed after the dialog's results have been copied
                // into the stitch objects and source shapes. When the dialog returns OK but no
                // points come back, nothing is added and bOK stays false.
                myPDefault.Dispose();
            }
            catch
            {                
            }

            // True only when at least one stitch object or group was added to the list.
            return bOK;
        }
    }
}
