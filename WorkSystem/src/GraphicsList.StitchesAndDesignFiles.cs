using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using CommonLib;
using PicStitch;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        #region 繡線物件列表

        /// <summary>
        /// Stitch objects in stitch order (groups already flattened into their member stitches).
        /// With bSelected only the selected ones; a selected group selects its members.
        /// </summary>
        public List<shapeStitch> GetStitchOrderList(bool bSelected)
        {
            List<shapeStitch> StitchList = new List<shapeStitch>();
            foreach (GraphicShape shapeObj in _StitchOrderList)
            {
                shapeStitch stitchObj = shapeObj as shapeStitch;
                if (stitchObj == null)
                {
                    continue;
                }
                if (bSelected && !stitchObj.Selected)
                {
                    continue;
                }
                StitchList.Add(stitchObj);
            }
            return StitchList;
        }

        /// <summary>
        /// Stitch objects in stitch-layer order, the members of groups taken in their group order.
        /// </summary>
        public List<shapeStitch> GetStitchShapeList(bool bSelected)
        {
            List<shapeStitch> StitchList = new List<shapeStitch>();
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (bSelected && !shapeObj.Selected)
                {
                    continue;
                }
                if (shapeObj.GetType().Name == "shapeGroup")
                {
                    ((shapeGroup)shapeObj).GetStitchObjectList(StitchList);
                }
                else if (shapeObj.GetType().Name == "shapeStitch")
                {
                    StitchList.Add((shapeStitch)shapeObj);
                }
            }
            return StitchList;
        }

        public bool IsExistStitch()
        {
            return GetStitchShapeList(false).Count > 0;
        }

        /// <summary>
        /// Removes and disposes every stitch object, with the stitch order.
        /// </summary>
        public void ClearStitchLayer()
        {
            for (int i = 0; i < _StitchLayerList.Count; i++)
            {
                _StitchLayerList[i].Dispose();
            }
            _StitchLayerList.Clear();
            _StitchOrderList.Clear();
        }

        /// <summary>
        /// Stitch objects whose start and end can be set: the selected ones in stitch order.
        /// </summary>
        public List<shapeStitch> GetStitchObjectForEditing()
        {
            List<shapeStitch> StitchList = new List<shapeStitch>();
            foreach (shapeStitch stitchObj in GetStitchOrderList(true))
            {
                if (!stitchObj.Locked)
                {
                    StitchList.Add(stitchObj);
                }
            }
            return StitchList;
        }

        /// <summary>
        /// The one selected stitch object (not in a group) that marks can be set on, or null.
        /// </summary>
        public shapeStitch IsOneStitchObjectForMarking()
        {
            shapeStitch found = null;
            foreach (GraphicShape shapeObj in _StitchLayerList)
            {
                if (shapeObj.Selected)
                {
                    if (found != null || shapeObj.GetType().Name != "shapeStitch" || shapeObj.Locked)
                    {
                        return null;
                    }
                    found = (shapeStitch)shapeObj;
                }
            }
            return found;
        }

        /// <summary>
        /// Puts the marked stitch points and their marks on the stitch object, as one undo step.
        /// </summary>
        public void SetStitchMark(shapeStitch StitchObj, List<clsStitchPoint> NewStitchList, List<clsMarkData> MarkDataList, float MarkLength)
        {
            StitchObj.UndoObj = StitchObj.Clone();
            StitchObj.SetNewStitchList(NewStitchList);
            StitchObj.SetMarkData(MarkDataList);
            StitchObj.MarkLength = MarkLength;
            StitchObj.CanMark = true;
            AddToUndoBuffer(StitchObj, OPType.Update, GetNewUndoID());
        }

        /// <summary>
        /// Stitch objects (in stitch order) with at least one stitch inside the closed area.
        /// </summary>
        public List<shapeStitch> GetStitchInAreaPoints(List<PointF> AreaPoints, bool bSelected)
        {
            List<shapeStitch> StitchList = new List<shapeStitch>();
            if (AreaPoints.Count < 3)
            {
                return StitchList;
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddPolygon(AreaPoints.ToArray());
                foreach (shapeStitch stitchObj in GetStitchOrderList(bSelected))
                {
                    foreach (clsStitchPoint sp in stitchObj.GetStitchData(true))
                    {
                        if (path.IsVisible(sp.Pt))
                        {
                            StitchList.Add(stitchObj);
                            break;
                        }
                    }
                }
            }
            return StitchList;
        }

        /// <summary>
        /// Cuts the selected stitch objects along the closed area: each one that has stitches both
        /// inside and outside is replaced by two stitch objects, the part outside and the part
        /// inside, as one undo step.
        /// </summary>
        public void StitchTailor(List<PointF> AreaPoints)
        {
            if (AreaPoints.Count < 3)
            {
                return;
            }
            int UndoID = -1;
            List<shapeStitch> StitchList = GetStitchShapeList(true);
            foreach (shapeStitch stitchObj in StitchList)
            {
                int idx = _StitchLayerList.IndexOf(stitchObj);
                if (idx < 0 || stitchObj.Locked)
                {
                    continue;   // members of groups are cut only once ungrouped
                }
                List<List<clsStitchPoint>> outside = new List<List<clsStitchPoint>>();
                outside.Add(stitchObj.GetStitchData(true));
                List<List<clsStitchPoint>> inside = clsCutStitchGenerator.StitchCutting(AreaPoints, outside);
                if (inside.Count == 0 || inside[0].Count < 2 || outside[0].Count < 2)
                {
                    continue;
                }
                if (UndoID < 0)
                {
                    UndoID = GetNewUndoID();
                }
                stitchObj.Selected = false;
                _StitchLayerList.RemoveAt(idx);
                AddToUndoBuffer(stitchObj, OPType.Delete, UndoID, idx, -1);
                List<List<clsStitchPoint>> parts = new List<List<clsStitchPoint>>();
                parts.Add(outside[0]);
                parts.Add(inside[0]);
                foreach (List<clsStitchPoint> part in parts)
                {
                    shapeStitch newStitch = new shapeStitch(part, stitchObj.PenColor, stitchObj.BrandName, stitchObj.ColorName, stitchObj.ColorNo);
                    newStitch.NewSizeData();
                    newStitch.ID = GetAvailableID();
                    newStitch.Selected = true;
                    Add(newStitch);
                    AddToUndoBuffer(newStitch, OPType.New, UndoID, -1, 0);
                }
            }
            if (UndoID >= 0)
            {
                ReSetStitchesOrder();
            }
        }

        /// <summary>
        /// Makes appliqué stitches for the one selected closed shape: tacking (step 1), stay stitch
        /// (step 2) and cover stitch (step 3), added as one group to the stitch layer.
        /// </summary>
        public bool Applique()
        {
            GraphicShape shapeObj = IsOneClosedShapeObject();
            if (shapeObj == null)
            {
                return false;
            }
            try
            {
                List<ZH_StitchGlobal.VectorPoints> vList = new List<ZH_StitchGlobal.VectorPoints>();
                shapeObj.GetStitchInfo(vList, new ZH_StitchGlobal.StitchPara(true), new List<GraphicShape>());
                if (vList.Count == 0 || vList[0].Count < 3)
                {
                    return false;
                }
                // The generator reads cubic Bezier points (3n+1): a Bezier outline goes as it is,
                // and each straight edge, the closing one too, becomes p0, p0+d/3, p0+2d/3, p1.
                List<PointF> pts = vList[0].VPoints;
                bool bBezier = vList[0].VectorType == ZH_StitchGlobal.VectorPathType.Bezier;
                List<PointF> outline = new List<PointF>(bBezier ? pts : pts.GetRange(0, 1));
                for (int i = bBezier ? pts.Count : 1; i <= pts.Count; i++)
                {
                    PointF p0 = pts[i - 1], p1 = pts[i % pts.Count];
                    if (p0 == p1)
                    {
                        continue;
                    }
                    float dx = (p1.X - p0.X) / 3, dy = (p1.Y - p0.Y) / 3;
                    outline.Add(new PointF(p0.X + dx, p0.Y + dy));
                    outline.Add(new PointF(p0.X + 2 * dx, p0.Y + 2 * dy));
                    outline.Add(p1);
                }
                List<ZH_StitchGlobal.AppliqueStitchPara> paraList = new List<ZH_StitchGlobal.AppliqueStitchPara>();
                paraList.Add(new ZH_StitchGlobal.AppliqueStitchPara(1, ZH_StitchGlobal.AppliqueStitchOptionType.RunningStitch));
                paraList.Add(new ZH_StitchGlobal.AppliqueStitchPara(2, ZH_StitchGlobal.AppliqueStitchOptionType.FollowPolylineStitch));
                paraList.Add(new ZH_StitchGlobal.AppliqueStitchPara(3, ZH_StitchGlobal.AppliqueStitchOptionType.NONE));
                paraList.Add(new ZH_StitchGlobal.AppliqueStitchPara(3, ZH_StitchGlobal.AppliqueStitchOptionType.Euro_Letter));
                List<List<PointF>> layers = clsAppliqueStitchGenerator.GenAppliqueStitch(ZH_StitchGlobal.VectorPathType.Polyline, outline, paraList);

                List<GraphicShape> stitchList = new List<GraphicShape>();
                byte step = 0;
                foreach (List<PointF> layer in layers)
                {
                    step++;
                    if (layer.Count < 2)
                    {
                        continue;
                    }
                    List<clsStitchPoint> points = new List<clsStitchPoint>();
                    foreach (PointF pt in layer)
                    {
                        points.Add(new clsStitchPoint(pt));
                    }
                    shapeStitch stitchObj = new shapeStitch(points, shapeObj.PenColor);
                    stitchObj.AppliqueStep = step;
                    stitchObj.NewSizeData();
                    stitchObj.ID = GetAvailableID();
                    stitchList.Add(stitchObj);
                }
                if (stitchList.Count == 0)
                {
                    return false;
                }
                UnselectAll();
                int UndoID = GetNewUndoID();
                GraphicShape newObj = stitchList[0];
                if (stitchList.Count > 1)
                {
                    newObj = new shapeGroup(stitchList, GetAvailableID(), 0);
                }
                newObj.Selected = true;
                Add(newObj);
                AddToUndoBuffer(newObj, OPType.New, UndoID, -1, 0);
                AddStitchToOrderList(newObj);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "Applique", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }
        #endregion

        #region 繡縫資料
        /// <summary>
        /// Builds the run (simulation) and print data from every stitch object in stitch order.
        /// Returns false when there is nothing to run or print. The run data (bRunStitch) stays in
        /// canvas units, as Draw reads it; the print data is built as a ZHS file is written, jump
        /// from the origin counted, as DrawGraft's ZHS round trip reads it.
        /// </summary>
        public bool GetStitchesData(float RealScaleX, float RealScaleY, float UnitScale, bool bRunStitch)
        {
            StitchesData.Clear();
            List<shapeStitch> StitchShapeList = GetStitchOrderList(false);
            if (StitchShapeList.Count == 0)
            {
                return false;
            }
            StitchesData.GetZHSStitchesData(StitchShapeList, RealScaleX, RealScaleY, UnitScale, !bRunStitch);
            return StitchesData.BlockList.Count > 0 && StitchesData.TotalStitchCount > 0;
        }

        public void ClearStitchesData()
        {
            StitchesData.Clear();
        }

        /// <summary>
        /// Writes the stitch objects (stitch order) as a ZHS file, as WorkArea.AddToLibrary does.
        /// </summary>
        public bool SaveZHS(BinaryWriter writer, float RealScaleX, float RealScaleY, float UnitScale, string HoopNo, short HoopWidth, short HoopHeight)
        {
            List<shapeStitch> StitchShapeList = GetStitchOrderList(false);
            if (StitchShapeList.Count == 0)
            {
                return false;
            }
            List<clsAppliqueData> AppliqueDataList = new List<clsAppliqueData>();
            for (int i = 0; i < StitchShapeList.Count; i++)
            {
                if (StitchShapeList[i].AppliqueStep > 0)
                    AppliqueDataList.Add(new clsAppliqueData((short)i, StitchShapeList[i].AppliqueStep));
            }
            clsStitchesData StitchData = new clsStitchesData();
            StitchData.GetZHSStitchesData(StitchShapeList, RealScaleX, RealScaleY, UnitScale, true);

            ZHSFile zhsFile = new ZHSFile();
            zhsFile.bWriteBmp = bWriteZHSBmp;
            zhsFile.RecordNum = StitchData.StitchCount + StitchData.JumpCount + StitchData.LongStitchCount + StitchData.StopCount + 1;
            zhsFile.StitchNum = StitchData.StitchCount + StitchData.LongStitchCount;
            zhsFile.MaxXY = new Point((int)Math.Round(StitchData.MaxXY.X, MidpointRounding.AwayFromZero), (int)Math.Round(StitchData.MaxXY.Y, MidpointRounding.AwayFromZero));
            zhsFile.MinXY = new Point((int)Math.Round(StitchData.MinXY.X, MidpointRounding.AwayFromZero), (int)Math.Round(StitchData.MinXY.Y, MidpointRounding.AwayFromZero));
            zhsFile.ColorList = StitchData.ColorList;
            zhsFile.HoopNo = HoopNo.ToCharArray();
            zhsFile.HoopWidth = HoopWidth;
            zhsFile.HoopHeight = HoopHeight;
            bool bRet = zhsFile.WriteFile(writer, StitchData.BlockList, StitchData.BlockJumpList, AppliqueDataList);
            if (bRet)
            {
                DataIsChanged = false;
            }
            return bRet;
        }

        /// <summary>
        /// Writes the stitch objects (stitch order) as an EXP file with its .inf (and .bmp).
        /// </summary>
        public bool SaveEXP(string FileName, float RealScaleX, float RealScaleY, float UnitScale, string HoopNo, short HoopWidth, short HoopHeight)
        {
            List<shapeStitch> StitchShapeList = GetStitchOrderList(false);
            if (StitchShapeList.Count == 0)
            {
                return false;
            }
            clsStitchesData StitchData = new clsStitchesData();
            StitchData.GetZHSStitchesData(StitchShapeList, RealScaleX, RealScaleY, UnitScale, true);
            // the thread names go to the .inf file with the block colours
            for (int i = 0; i < StitchData.BlockList.Count && i < StitchShapeList.Count; i++)
            {
                StitchData.BlockList[i].BrandName = StitchShapeList[i].BrandName;
                StitchData.BlockList[i].ColorName = StitchShapeList[i].ColorName;
                StitchData.BlockList[i].ColorNo = StitchShapeList[i].ColorNo;
            }
            EXPFile expFile = new EXPFile();
            expFile.bWriteBmp = bWriteZHSBmp;
            return expFile.WriteFile(StitchData.BlockList, StitchData.BlockJumpList, FileName);
        }
        #endregion

        #region 設計檔讀寫 (SED, QTB, BLK)
        /// <summary>
        /// Layout: design-layer count and shapes (bottom first), then stitch-layer count and shapes
        /// (bottom first); each shape as GraphicShape.WriteFile writes it (type name first).
        /// </summary>
        public void WriteObject(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            List<GraphicShape> designList = new List<GraphicShape>();
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                string sName = _DesignLayerList[i].GetType().Name;
                // selection helpers are not part of the design; letters (shapeFont, no type name
                // in their layout) are kept in FOD files
                if (sName == "shapeSelectedPath" || sName == "shapeFontSelectedPath" || sName == "shapeFont")
                {
                    continue;
                }
                designList.Add(_DesignLayerList[i]);
            }
            writer.Write(designList.Count);
            foreach (GraphicShape shapeObj in designList)
            {
                shapeObj.WriteFile(writer, RealScaleX, RealScaleY);
            }
            writer.Write(_StitchLayerList.Count);
            for (int i = _StitchLayerList.Count - 1; i >= 0; i--)
            {
                _StitchLayerList[i].WriteFile(writer, RealScaleX, RealScaleY);
            }
        }

        /// <summary>
        /// Reads what WriteObject writes, for the file versions "1.0", "T1.0", "T1.1", "1.1" and
        /// "1.11" (each shape reads its own version layout). Returns false on any unreadable shape.
        /// </summary>
        public bool ReadObject(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            if (sVersion != "1.0" && sVersion != "T1.0" && sVersion != "T1.1" && sVersion != "1.1" && sVersion != "1.11")
            {
                return false;
            }
            try
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    GraphicShape shapeObj = GraphicShape.ReadShapeObject(reader);
                    if (shapeObj == null || !shapeObj.ReadFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        return false;
                    }
                    shapeObj.UndoObj = shapeObj.Clone();
                    if (shapeObj.GetType().Name == "shapeStitch" || (shapeObj.GetType().Name == "shapeGroup" && shapeObj.StitchInGroup(false)))
                    {
                        _StitchLayerList.Insert(0, shapeObj);
                    }
                    else
                    {
                        _DesignLayerList.Insert(0, shapeObj);
                    }
                    if (shapeObj is shapeBezierBlock || shapeObj is shapePolylineBlock)
                    {
                        _patternOrderList.Add(shapeObj);
                    }
                }
                count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    GraphicShape shapeObj = GraphicShape.ReadShapeObject(reader);
                    if (shapeObj == null || !shapeObj.ReadFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        return false;
                    }
                    shapeObj.UndoObj = shapeObj.Clone();
                    _StitchLayerList.Insert(0, shapeObj);
                }
                // the stitch order is the layer order until ReadStitchOrderData sets it
                ReSetStitchesOrder();
                _availableID = 0;
                DataIsChanged = false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The stitch order as the count and the IDs of the stitch objects.
        /// </summary>
        public void WriteStitchOrderData(BinaryWriter writer)
        {
            writer.Write(_StitchOrderList.Count);
            for (int i = 0; i < _StitchOrderList.Count; i++)
            {
                writer.Write(_StitchOrderList[i].ID);
            }
        }

        public bool ReadStitchOrderData(BinaryReader reader)
        {
            try
            {
                int count = reader.ReadInt32();
                List<int> OrderIDList = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    OrderIDList.Add(reader.ReadInt32());
                }
                _StitchOrderList.Clear();
                CreateStitchesOrder(OrderIDList);
                DataIsChanged = false;
                return true;
            }
            catch
            {
                ReSetStitchesOrder();
                return false;
            }
        }

        /// <summary>
        /// Image file of the design (IMF): the image count and each image as shapeImage.WriteSpecialFile writes it.
        /// </summary>
        public void WriteSpecialImageFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            List<shapeImage> imageList = new List<shapeImage>();
            for (int i = _DesignLayerList.Count - 1; i >= 0; i--)
            {
                if (_DesignLayerList[i].GetType().Name == "shapeImage")
                {
                    imageList.Add((shapeImage)_DesignLayerList[i]);
                }
            }
            writer.Write(imageList.Count);
            foreach (shapeImage imageObj in imageList)
            {
                imageObj.WriteSpecialFile(writer, RealScaleX, RealScaleY);
            }
        }

        public bool ReadSpecialImageFile(BinaryReader reader, float RealScaleX, float RealScaleY, string sVersion)
        {
            try
            {
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    shapeImage imageObj = new shapeImage();
                    imageObj.ID = GetAvailableID();
                    if (!imageObj.ReadSpecialFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        return false;
                    }
                    Add(imageObj);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region 其他呼叫形式
        public bool DeleteSelection()
        {
            return DeleteSelection(-1);
        }

        public shapeGroup GroupSelection()
        {
            return GroupSelection(-1);
        }

        public bool UnGroupSelection()
        {
            return UnGroupSelection(-1);
        }

        public bool ContainGroupObject()
        {
            return ContainGroupObject(false);
        }

        /// <summary>
        /// The one selected pattern block of any type.
        /// </summary>
        public GraphicShape IsOnePatternBlockObject()
        {
            return IsOnePatternBlockObject(-1);
        }

        /// <summary>
        /// New entries keep no order index (−1 → 0); other operations store −1 for both.
        /// </summary>
        public void AddToUndoBuffer(GraphicShape shapeObj, OPType Op, int UndoID)
        {
            AddToUndoBuffer(shapeObj, Op, UndoID, -1);
        }

        public void AddToUndoBuffer(GraphicShape shapeObj, OPType Op, int UndoID, int OldOrderIdx)
        {
            AddToUndoBuffer(shapeObj, Op, UndoID, OldOrderIdx, Op == OPType.New ? 0 : -1);
        }
        #endregion
    }
}
