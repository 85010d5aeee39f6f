/*
 * A composite shape that holds child shapes in ObjectsList and passes drawing, moving, flipping,
 * resizing, filling, hit-testing, stitch queries and file reading and writing on to each child,
 * recursing into nested groups. The group's own rectangle is rebuilt from the children's rotated
 * corners by SetGroupSize. Each child also keeps a GroupData list of (group ID, rotation, center)
 * entries: AddGroupData appends them when a group is built, and SetGroupData refreshes them after
 * moves, flips and resizes. Resizing happens in two phases: PresetResizeRectangle stores the scale
 * and handle in private fields, and NewSizeData then uses and resets them. Child kinds are told
 * apart by comparing runtime type-name strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// The group's own SizeRectangle, handles and preset rectangle come from shapeRectangle, and
    /// the member shapes live in ObjectsList.
    /// </summary>
    public class shapeGroup : shapeRectangle
    {
        /// <summary>
        /// List order is the drawing order, and Flip reads the GroupData of ObjectsList[0], so
        /// reordering children changes both.
        /// </summary>
        public List<GraphicShape> ObjectsList;

        // Surrogates for the Fill and Pen Color functions, which are overrides from the base class
		public override Color FillColor { 
            get { return _fillColor; }
            // The setter copies the color to every child, and nested groups pass it on through
            // this same override; the getter returns only the group's stored value.
            set
            {
                _fillColor = value;
                foreach( GraphicShape obj in ObjectsList )
                {
                    obj.FillColor = _fillColor;
                }
            }
        }

        public override Color PenColor
        {
            get { return _penColor; }
            // Uses the same propagation pattern as FillColor, applied to the outline color.
            set
            {
                _penColor = value;
                foreach (GraphicShape obj in ObjectsList)
                {
                    obj.PenColor = _penColor;
                }
            }
        }

        public override bool Visible
        {
            get { return _visible; }
            // Hiding the group also deselects it through the Selected setter, which in turn
            // deselects the children, before visibility is pushed down.
            set
            {
                _visible = value;

                if (!_visible) Selected = false;
                foreach (GraphicShape obj in ObjectsList)
                {
                    obj.Visible = _visible;
                }
            }
        }

        public override bool Selected
        {
            get { return _selected; }
            // The base setter runs first so its own handling of the flag applies to the group;
            // then every child gets the same flag.
            set
            {
                base.Selected = value;

                foreach (GraphicShape obj in ObjectsList)
                {
                    obj.Selected = value;
                }
            }
        }

        /// <summary>
        /// _scaleX, _scaleY and _resizedHandle carry a pending resize from PresetResizeRectangle to
        /// NewSizeData; 1.0 and -1 mean no resize is pending.
        /// </summary>
        private float _scaleX = 1.0f;
        private float _scaleY = 1.0f;
        private int _resizedHandle = -1;
        /// <summary>
        /// Clone uses this constructor; the list stays empty until CopyProperty or ReadFile fills
        /// it.
        /// </summary>
        public shapeGroup()
        {
            Initialize();
            ObjectsList = new List<GraphicShape>();
            Filled = true;
        }

        /// <summary>
        /// Takes ownership of existing shapes. Each one leaves edit mode (EditMode = 0), and a
        /// single non-resizable child makes the whole group non-resizable.
        /// </summary>
        public shapeGroup(List<GraphicShape> objList,int groupID,int rotation)
        {
            Initialize();
            ObjectsList = new List<GraphicShape>();

            ID = groupID;

            for (int i = 0; i < objList.Count; i++)
            {
                objList[i].EditMode = 0;
                ObjectsList.Add(objList[i]);
                if (objList[i].CanResize == false) CanResize = false;
                if (objList[i].GetType().Name == "shapeStitch")
                {
                    CornerFixedRatio = true;
                }
                else if (objList[i].GetType().Name == "shapeGroup")
                {
                    if (objList[i].StitchInGroup(false) == true) CornerFixedRatio = true;
                }
            }

            // The order matters here: bounds come from the children first, then Rotation is set,
            // and then AddGroupData records the resulting Center in every descendant.
            SetGroupSize();
            Rotation = rotation;
            AddGroupData(groupID, rotation, Center);
            Filled = true;
        }

        /// <summary>
        /// After the base setup, CornerFixedRatio is switched on, so corner drags keep the aspect
        /// ratio until ResetCornerFixedRatio clears it.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            CornerFixedRatio = true;
        }
        /// <summary>
        /// Only empties the list and does not call Dispose on the children; any exception is
        /// swallowed.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                ObjectsList.Clear();
                base.Dispose();
            }
            catch { }
        }

        public override void ResetCornerFixedRatio()
        {
            CornerFixedRatio = false;
        }

        /// <summary>
        /// Makes a deep copy, because CopyProperty calls Clone on each child, and nested groups
        /// copy their own members in turn.
        /// </summary>
        public override GraphicShape Clone()
        {
            shapeGroup newShape = new shapeGroup();
            newShape.CopyProperty(this);
            return newShape;
        }
        /// <summary>
        /// shapeObj must be a shapeGroup. With any other type the cast throws after the base
        /// properties are copied and the list is cleared, so the error appears in a message box and
        /// the group is left empty.
        /// </summary>
        public override void CopyProperty(GraphicShape shapeObj)
        {
            try
            {
                base.CopyProperty(shapeObj);
                ObjectsList.Clear();
                shapeGroup obj = (shapeGroup)shapeObj;
                for (int i = 0; i < obj.ObjectsList.Count; i++)
                {
                    GraphicShape member = obj.ObjectsList[i].Clone();
                    ObjectsList.Add(member);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error : " + ex.Message, "CopyProperty");
            }
        }
        /// <summary>
        /// Draws only the children, in list order, so later children paint over earlier ones.
        /// </summary>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                obj.Draw(g, ZoomFactor, Pan);
            }
        }
        /// <summary>
        /// The base preset is drawn only during a preset move or a preset resize; exceptions are
        /// swallowed.
        /// </summary>
        public override void DrawPreset(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (!bPresetting && !bPresettingResize) return;
                base.DrawPreset(g, ZoomFactor, Pan);
            }
            catch { }
        }
        /// <summary>
        /// Only stitch children and nested groups draw needles; every other shape is skipped.
        /// </summary>
        public override void DrawNeedle(Graphics g, float ZoomFactor, PointF Pan)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                if (obj.GetType().Name == "shapeStitch")
                {
                    ((shapeStitch)obj).DrawNeedle(g, ZoomFactor, Pan);
                }
                else if( obj.GetType().Name == "shapeGroup" )
                {
                    ((shapeGroup)obj).DrawNeedle(g, ZoomFactor, Pan);
                }
            }
        }
        /// <summary>
        /// The base moves the group rectangle, each child moves by the same delta, and then the
        /// GroupData entries for this ID receive the new center.
        /// </summary>
        public override void Move(float dx, float dy)
        {
            base.Move(dx, dy);
            foreach (GraphicShape obj in ObjectsList)
            {
                obj.Move(dx, dy);
            }
            SetGroupData(ID, this, Rotation, Center);
        }
        /// <summary>
        /// Each child flips itself, and a nonzero rotation is mirrored through SetRotationData (30
        /// becomes 330). The group rectangle is then reflected about the center stored in the first
        /// child's last GroupData entry, using newX = X + 2·(c − mid). For example, with X = 10,
        /// Width = 20 (mid 20) and a stored center of 25, newX is 20, so the mid moves to 30.
        /// bFlipType 0 flips along X; any other value flips along Y.
        /// </summary>
        public override void Flip(byte bFlipType)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                obj.Flip(bFlipType);
            }
            if (Rotation > 0)
            {
                SetRotationData(360 - Rotation);
            }
            if (ObjectsList.Count > 0)
            {
                if (ObjectsList[0].GroupData.Count > 0)
                {
                    if (bFlipType == 0)
                    {
                        double newX = SizeRectangle.X + 2 * (ObjectsList[0].GroupData[ObjectsList[0].GroupData.Count - 1].Center.X - (SizeRectangle.X + SizeRectangle.Width * 0.5));
                        SizeRectangle = new RectangleF((float)newX, SizeRectangle.Y, SizeRectangle.Width, SizeRectangle.Height);
                    }
                    else
                    {
                        double newY = SizeRectangle.Y + 2 * (ObjectsList[0].GroupData[ObjectsList[0].GroupData.Count - 1].Center.Y - (SizeRectangle.Y + SizeRectangle.Height * 0.5));
                        SizeRectangle = new RectangleF(SizeRectangle.X, (float)newY, SizeRectangle.Width, SizeRectangle.Height);
                    }
                }
            }
            SetGroupData(ID, this, Rotation, Center);
        }
        public override void CreateAreaRegion()
        {
            // The region is rebuilt only when AreaPath is null; callers force a rebuild by nulling
            // it first, as NewSizeData does. Each child's path is then cleared and rebuilt.
            if (AreaPath == null)
            {
                base.CreateAreaRegion();

                for (int i = 0; i < ObjectsList.Count; i++)
                {
                    ObjectsList[i].AreaPath = null;
                    ObjectsList[i].CreateAreaRegion();
                }
            }
        }

        /// <summary>
        /// Nested groups recurse, and other children get Filled set directly. Unfilling also sets
        /// FillColor to Color.Empty, which the FillColor setter pushes to every child. The method
        /// always returns true.
        /// </summary>
        public override bool FillObject(bool bFilled)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                if (obj.GetType().Name == "shapeGroup")
                {
                    obj.FillObject(bFilled);
                }
                else
                {
                    obj.Filled = bFilled;
                }
            }
            if (!bFilled)
            {
                FillColor = Color.Empty;
            }

            return true;
        }


        /// <summary>
        /// Calls RemoveLastGroup on the base and on each child, then rebuilds the bounds from the
        /// children.
        /// </summary>
        public override void RemoveLastGroup()
        {
            base.RemoveLastGroup();
            foreach (GraphicShape obj in ObjectsList)
            {
                obj.RemoveLastGroup();
            }
            SetGroupSize();
        }
        /// <summary>
        /// Does nothing when CanResize is false. With a fixed ratio, handles 1, 3, 5 and 7 use the
        /// larger scale on both axes, so 1.2 and 0.9 both become 1.2; the other handles keep
        /// separate scales.
        /// </summary>
        public override void PresetResizeRectangle(float ScaleX, float ScaleY, int ResizedHandle)
        {
            if (CanResize)
            {
                if (CornerFixedRatio)
                {
                    switch (ResizedHandle)
                    {
                        case 1:
                        case 3:
                        case 5:
                        case 7:
                            if (ScaleX > ScaleY) ScaleY = ScaleX;
                            else ScaleX = ScaleY;
                            break;
                    }
                }
                base.PresetResizeRectangle(ScaleX, ScaleY, ResizedHandle);

                foreach (GraphicShape obj in ObjectsList)
                {
                    PointF tmpGrip;
                    // The group handle's position is turned into a matching handle on each child
                    // through GetGroupResizeHandle.
                    PointF tmpPt = GetHandleXY(ResizedHandle, out tmpGrip);
                    int ResizeHandleObj = obj.GetGroupResizeHandle(ResizedHandle, tmpPt);
                    float resizeScaleX = ScaleX;
                    float resizeScaleY = ScaleY;
                    // A child rotated between 45 and 135 degrees, or between 225 and 315, has its
                    // local axes turned about a quarter turn, so X and Y scales are swapped for
                    // it.
                    if ((obj.Rotation >= 45 && obj.Rotation <= 135) || (obj.Rotation >= 225 && obj.Rotation <= 315))
                    {
                        resizeScaleX = ScaleY;
                        resizeScaleY = ScaleX;
                    }
                    obj.PresetResizeRectangle(resizeScaleX, resizeScaleY, ResizeHandleObj);
                }
                // The values are saved so that NewSizeData can place each child after the commit.
                _scaleX = ScaleX;
                _scaleY = ScaleY;
                _resizedHandle = ResizedHandle;
            }
        }

        /// <summary>
        /// Commits a preset resize. newCenter starts as the center of the preset rectangle.
        /// </summary>
        public override void NewSizeData()
        {
            var newCenter = new PointF(PresetRectangle.X + PresetRectangle.Width * 0.5f, PresetRectangle.Y + PresetRectangle.Height * 0.5f);
            // For a rotated group, the preset top-left is rotated about the old center, then
            // rotated back about the rotated new center. This gives the top-left in the unrotated
            // frame for the new pivot, and newCenter is that point plus half the size.
            if (Rotation != 0 && _resizedHandle != -1)
            {
                var iRightNowPoint = new PointF(PresetRectangle.X, PresetRectangle.Y);
                iRightNowPoint = GeoMath.Rotate(iRightNowPoint, Center, Rotation);
                var oldOuterCenter = GeoMath.Rotate(newCenter, Center, Rotation);
                iRightNowPoint = GeoMath.Rotate(iRightNowPoint, oldOuterCenter, -Rotation); 
                newCenter = new PointF(iRightNowPoint.X + PresetRectangle.Width * 0.5f, iRightNowPoint.Y + PresetRectangle.Height * 0.5f);
            }
          
            float offx = 0.0f;
            float offy = 0.0f;

            // Center here still holds the pre-commit value, because base.NewSizeData runs after
            // this loop.
            foreach (GraphicShape obj in ObjectsList)
            {
                var oldCenter = obj.Center;
                obj.NewSizeData();
                var newPoint = obj.Center;
                if (_resizedHandle != -1)
                {
                    // The child's scaled offset from the old center should equal its offset from
                    // newCenter, and any difference is applied with Move. For example, an old
                    // group center X of 100, a child at 120 and _scaleX 2 give a target offset of
                    // 40. If the child's new center is 125 and newCenter is 110 (offset 15), offx
                    // is 25 and the child ends at 150.
                    offx = (oldCenter.X - Center.X) * _scaleX - (newPoint.X - newCenter.X);
                    offy = (oldCenter.Y - Center.Y) * _scaleY - (newPoint.Y - newCenter.Y);
                    if (offx != 0.0f || offy != 0.0f) obj.Move(offx, offy);
                }
            }

            base.NewSizeData();
            SetGroupData(ID, this, Rotation, Center);
            // A rotated group has its region rebuilt because the child positions changed after the
            // rotation was applied.
            if (Rotation != 0 && _resizedHandle != -1)
            {
                AreaPath = null;
                CreateAreaRegion();
            }

            // The pending state is reset so that a later NewSizeData without a preset does not
            // apply the scale again.
            _scaleX = 1.0f;
            _scaleY = 1.0f;
            _resizedHandle = -1; 
        }

        /// <summary>
        /// Searches depth-first and stops at the first match. With bEditStitch true, a stitch
        /// counts only if its EdgeList is non-empty.
        /// </summary>
        public override bool StitchInGroup(bool bEditStitch)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                if (obj.GetType().Name == "shapeStitch")
                {
                    if (bEditStitch)
                    {
                        if (((shapeStitch)obj).EdgeList.Count > 0) return true;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (obj.GetType().Name == "shapeGroup")
                {
                    if (obj.StitchInGroup(bEditStitch)) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true when any direct or nested child is a shapeText or a shapeTextDesign.
        /// </summary>
        public override bool TextInGroup()
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                string ObjName = obj.GetType().Name;
                if (ObjName == "shapeText" || ObjName == "shapeTextDesign")
                {
                    return true;
                }
                else if (ObjName == "shapeGroup")
                {
                    if (obj.TextInGroup()) return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Every child appends into the same caller-owned lists, in list order.
        /// </summary>
        public override void GetStitchInfo(List<ZH_StitchGlobal.VectorPoints> AllShapePointList, ZH_StitchGlobal.StitchPara StitchPara, List<GraphicShape> ObjectList)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                obj.GetStitchInfo(AllShapePointList, StitchPara, ObjectList);
            }
        }

        /// <summary>
        /// Takes the union of the rectangles reported by stitch and nested-group children only; a
        /// child reporting (0,0,0,0) is ignored. For example, (0,0,10,10) and (5,−2,10,4) give
        /// (0,−2,15,12). If nothing contributes, the result is (0,0,0,0).
        /// </summary>
        public override RectangleF GetStitchTransferSizeRectangle()
        {
            float minX = 0.0F;
            float minY = 0.0F;
            float maxX = 0.0F;
            float maxY = 0.0F;

            bool bFirstAssign = true; 
            foreach (GraphicShape obj in ObjectsList)
            {
                RectangleF objStitchTransferSizeRectangle = new RectangleF(0, 0, 0, 0);
                if (obj.GetType().Name == "shapeStitch" || obj.GetType().Name == "shapeGroup")
                {
                    objStitchTransferSizeRectangle = obj.GetStitchTransferSizeRectangle();
                }
                if (!objStitchTransferSizeRectangle.Equals(new RectangleF(0, 0, 0, 0)))
                {
                    if (bFirstAssign)
                    {
                        minX = objStitchTransferSizeRectangle.X;
                        minY = objStitchTransferSizeRectangle.Y;
                        maxX = objStitchTransferSizeRectangle.X + objStitchTransferSizeRectangle.Width;
                        maxY = objStitchTransferSizeRectangle.Y + objStitchTransferSizeRectangle.Height;
                        bFirstAssign = false; 
                    }
                    else
                    {
                        if (minX > objStitchTransferSizeRectangle.X) minX = objStitchTransferSizeRectangle.X;
                        if (minY > objStitchTransferSizeRectangle.Y) minY = objStitchTransferSizeRectangle.Y;
                        if (maxX < objStitchTransferSizeRectangle.X + objStitchTransferSizeRectangle.Width) maxX = objStitchTransferSizeRectangle.X + objStitchTransferSizeRectangle.Width;
                        if (maxY < objStitchTransferSizeRectangle.Y + objStitchTransferSizeRectangle.Height) maxY = objStitchTransferSizeRectangle.Y + objStitchTransferSizeRectangle.Height;
                    }
                }
            }
            RectangleF resultRectangle = new RectangleF(minX, minY, maxX - minX, maxY - minY);
            return resultRectangle;
        }
        /// <summary>
        /// Returns the largest ID among the group itself and all its descendants.
        /// </summary>
        public override int GetObjectMaxID()
        {
            var maxid = ID; 
            for (int i = 0; i < ObjectsList.Count; i++)
            {
                var objectid = ObjectsList[i].GetObjectMaxID(); 
                if(maxid < objectid) maxid = objectid;
            }

            return maxid; 
        }

        /// <summary>
        /// A positive base result is returned unchanged. Otherwise the group counts as hit only if
        /// some child returns 0, even when the base returned 0; if no child does, the result is −1.
        /// </summary>
        public override int CursorPointCheck(PointF mousePt, PointF Pt, float ZoomFactor, PointF Pan, List<int> SelectedIdxList)
        {
            int resultCheck = base.CursorPointCheck(mousePt, Pt, ZoomFactor, Pan, SelectedIdxList);
            if (resultCheck <= 0)
            {
                for (int i = 0; i < ObjectsList.Count; i++)
                {
                    resultCheck = ObjectsList[i].CursorPointCheck(mousePt, Pt, ZoomFactor, Pan, SelectedIdxList);
                    if (resultCheck == 0) return 0;
                }
                resultCheck = -1;
            }
            return resultCheck;
        }

        /// <summary>
        /// Searches depth-first for a leaf shape with this ID; a nested group's own ID is never
        /// matched, only its members.
        /// </summary>
        public GraphicShape GetObjectInGroup(int ID)
        {
            for (int i = 0; i < ObjectsList.Count; i++)
            {
                GraphicShape obj = ObjectsList[i];
                if (obj.GetType().Name == "shapeGroup")
                {
                    GraphicShape childObj = ((shapeGroup)obj).GetObjectInGroup(ID);
                    if (childObj != null) return childObj;
                }
                else
                {
                    if (obj.ID == ID) return obj;
                }
            }

            return null;
        }
        /// <summary>
        /// Reads the base fields, then a count and that many shape records, each created by
        /// ReadShapeObject and filled by its own ReadFile. A null object is skipped. Any child
        /// failure clears the list and returns false, and exceptions also return false.
        /// </summary>
        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion)) return false;

                ObjectsList.Clear();
                int cnt = reader.ReadInt32();
                for (int i = 0; i < cnt; i++)
                {
                    GraphicShape obj = GraphicShape.ReadShapeObject(reader);
                    if (obj != null)
                    {
                        if (!obj.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion))
                        {
                            ObjectsList.Clear();
                            return false;
                        }
                        else
                        {
                            // Each loaded child gets an undo snapshot before it joins the list.
                            obj.UndoObj = obj.Clone();
                            ObjectsList.Add(obj);

                            if (obj.CanResize == false) CanResize = false;
                            if (obj.GetType().Name == "shapeStitch")
                            {
                                CornerFixedRatio = true;
                            }
                        }
                    }
                }
                // The bounds come from the loaded children, and the region is built only if
                // AreaPath is still null.
                SetGroupSize();
                CreateAreaRegion();

                return true;
            }
            catch { return false; }
        }
        /// <summary>
        /// The layout mirrors ReadFile: base data, then the child count, then each child's own
        /// data. Writing stops at the first child that fails.
        /// </summary>
        public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                if (!base.WriteFile(writer, RealScaleX, RealScaleY)) return false;

                writer.Write(ObjectsList.Count);
                for (int i = 0; i < ObjectsList.Count; i++)
                {
                    if (!ObjectsList[i].WriteFile(writer, RealScaleX, RealScaleY)) return false;
                }
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Appends a separate entry to each child and recurses, so every descendant carries one
        /// entry per enclosing group. Groups built later append later, so the outermost group's
        /// entry comes last.
        /// </summary>
        void AddGroupData(int groupID, int gRotation, PointF gCenter)
        {
            for (int i = 0; i < ObjectsList.Count; i++)
            {
                clsGroupData gd = new clsGroupData();
                gd.GroupID = groupID;
                gd.Rotation = gRotation;
                gd.Center = gCenter;
                ObjectsList[i].GroupData.Add(gd);
                if (ObjectsList[i].GetType().Name == "shapeGroup") ((shapeGroup)ObjectsList[i]).AddGroupData(groupID, gRotation, gCenter);

            }

        }

        /// <summary>
        /// Updates only the first entry matching groupID in each child. For a nested group it
        /// recurses twice: once to push this group's values down, and once to refresh that group's
        /// own entries with its own ID, rotation and center.
        /// </summary>
        void SetGroupData(int groupID, shapeGroup groupObj, int Rotation, PointF Center)
        {
            for (int i = 0; i < groupObj.ObjectsList.Count; i++)
            {
                GraphicShape obj = groupObj.ObjectsList[i];
                for (int g = 0; g < obj.GroupData.Count; g++)
                {
                    if (obj.GroupData[g].GroupID == groupID)
                    {
                        obj.GroupData[g].Rotation = Rotation;
                        obj.GroupData[g].Center.X = Center.X;
                        obj.GroupData[g].Center.Y = Center.Y;
                        break;
                    }
                }

                if (obj.GetType().Name == "shapeGroup")
                {
                    SetGroupData(groupID, (shapeGroup)obj, Rotation, Center);
                    SetGroupData(obj.ID, (shapeGroup)obj, obj.Rotation, obj.Center);
                }
            }
        }

        /// <summary>
        /// Builds the axis-aligned box around every child's four corners, rotated about the child's
        /// center when the child is rotated. For example, a 10×4 child at (0,0) rotated 90 degrees
        /// about (5,2) spans x 3 to 7 and y −3 to 7. Exceptions leave the old rectangle in place.
        /// </summary>
        void SetGroupSize()
        {
            try
            {
                float minX = float.MaxValue;
                float maxX = float.MinValue;
                float minY = float.MaxValue;
                float maxY = float.MinValue;

                for (int i = 0; i < ObjectsList.Count; i++)
                {
                    GraphicShape obj = ObjectsList[i];
                    PointF p1 = new PointF(obj.SizeRectangle.X, obj.SizeRectangle.Y);
                    PointF p2 = new PointF(obj.SizeRectangle.X + obj.SizeRectangle.Width, obj.SizeRectangle.Y);
                    PointF p3 = new PointF(obj.SizeRectangle.X + obj.SizeRectangle.Width, obj.SizeRectangle.Y + obj.SizeRectangle.Height);
                    PointF p4 = new PointF(obj.SizeRectangle.X, obj.SizeRectangle.Y + obj.SizeRectangle.Height);
                    if (obj.Rotation != 0)
                    {
                        p1 = GeoMath.Rotate(p1, obj.Center, obj.Rotation);
                        p2 = GeoMath.Rotate(p2, obj.Center, obj.Rotation);
                        p3 = GeoMath.Rotate(p3, obj.Center, obj.Rotation);
                        p4 = GeoMath.Rotate(p4, obj.Center, obj.Rotation);
                    }
                    p1.X = obj.Center.X + (p1.X - obj.Center.X);
                    p1.Y = obj.Center.Y + (p1.Y - obj.Center.Y);
                    p2.X = obj.Center.X + (p2.X - obj.Center.X);
                    p2.Y = obj.Center.Y + (p2.Y - obj.Center.Y);
                    p3.X = obj.Center.X + (p3.X - obj.Center.X);
                    p3.Y = obj.Center.Y + (p3.Y - obj.Center.Y);
                    p4.X = obj.Center.X + (p4.X - obj.Center.X);
                    p4.Y = obj.Center.Y + (p4.Y - obj.Center.Y);
                    List<float> lX = new List<float>();
                    lX.Add(p1.X);
                    lX.Add(p2.X);
                    lX.Add(p3.X);
                    lX.Add(p4.X);
                    lX.Sort(delegate (float x, float y) { return x.CompareTo(y); });
                    List<float> lY = new List<float>();
                    lY.Add(p1.Y);
                    lY.Add(p2.Y);
                    lY.Add(p3.Y);
                    lY.Add(p4.Y);
                    lY.Sort(delegate (float x, float y) { return x.CompareTo(y); });

                    PointF minP = new PointF(lX[0], lY[0]);
                    PointF maxP = new PointF(lX[lX.Count - 1], lY[lY.Count - 1]);

                    if (minX > minP.X) minX = minP.X;
                    if (minY > minP.Y) minY = minP.Y;
                    if (minX > maxP.X) minX = maxP.X;
                    if (minY > maxP.Y) minY = maxP.Y;

                    if (maxX < minP.X) maxX = minP.X;
                    if (maxY < minP.Y) maxY = minP.Y;
                    if (maxX < maxP.X) maxX = maxP.X;
                    if (maxY < maxP.Y) maxY = maxP.Y;

                }
                SetRectangle(minX, minY, maxX - minX, maxY - minY);

            }
            catch { }

        }

        /// <summary>
        /// Renames the first entry carrying OldID to NewID in every descendant of groupObj.
        /// </summary>
        public void UpdateGroupDataID(int OldID,int NewID, shapeGroup groupObj)
        {
            for (int i = 0; i < groupObj.ObjectsList.Count; i++)
            {
                GraphicShape obj = groupObj.ObjectsList[i];
                for (int g = 0; g < obj.GroupData.Count; g++)
                {
                    if (obj.GroupData[g].GroupID == OldID)
                    {
                        obj.GroupData[g].GroupID = NewID;
                        break;
                    }
                }
                if (obj.GetType().Name == "shapeGroup")
                {
                    UpdateGroupDataID(OldID, NewID, (shapeGroup)obj);
                }
            }
        }
        /// <summary>
        /// Hands out consecutive IDs depth-first, starting at NewID + 1, and leaves NewID at the
        /// last one assigned. GroupIDList holds the enclosing group IDs, outermost first.
        /// </summary>
        public void SetGroupListWithNewID(ref int NewID,List<int> GroupIDList)
        {
            try
            {
                for (int i = 0; i < ObjectsList.Count; i++)
                {
                    GraphicShape obj = ObjectsList[i];
                    NewID = NewID + 1;
                    obj.ID = NewID;

                    // The list is reversed only for this copy step, because GroupData stores the
                    // innermost group first. For example, [7, 12] gives GroupData[0] = 12 and
                    // GroupData[1] = 7; entries beyond the list's length stay unchanged.
                    GroupIDList.Reverse();
                    for (var g = 0; g < obj.GroupData.Count; g++)
                    {
                        if (g >= GroupIDList.Count) break;
                        obj.GroupData[g].GroupID = GroupIDList[g];
                    }
                    GroupIDList.Reverse();

                    // A nested group pushes its new ID onto the list, recurses, and pops it again
                    // so that its siblings see the list unchanged.
                    if (obj.GetType().Name == "shapeGroup")
                    {
                        GroupIDList.Add(obj.ID);
                        ((shapeGroup)obj).SetGroupListWithNewID(ref NewID, GroupIDList);
                        GroupIDList.RemoveAt(GroupIDList.Count - 1);
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Flattens every stitch shape, depth-first, into the caller's list.
        /// </summary>
        public void GetStitchObjectList(List<shapeStitch> StitchList)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                if (obj.GetType().Name == "shapeStitch")
                {
                    StitchList.Add((shapeStitch)obj);
                   
                }
                else if( obj.GetType().Name == "shapeGroup")
                {
                    ((shapeGroup)obj).GetStitchObjectList(StitchList);
                }
            }
        }

        /// <summary>
        /// Returns the first leaf shape, in list order, whose CursorPointCheck is 0, searching each
        /// nested group at its place in the list. A fresh selection list keeps the caller's
        /// selection untouched.
        /// </summary>
        public GraphicShape GetCursorObjectInGroup(PointF mousePt, PointF Pt, float ZoomFactor, PointF Pan)
        {
            for (int i = 0; i < ObjectsList.Count; i++)
            {
                GraphicShape obj = ObjectsList[i];
                if (obj.GetType().Name == "shapeGroup")
                {
                    obj = ((shapeGroup)obj).GetCursorObjectInGroup(mousePt, Pt, ZoomFactor, Pan);
                    if (obj != null) return obj;
                }
                else
                {
                    List<int> SelectedIdxList = new List<int>();
                    if (obj.CursorPointCheck(mousePt, Pt, ZoomFactor, Pan, SelectedIdxList) == 0) return obj;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns true if any leaf shape intersects the rectangle; the bounds of nested groups are
        /// not tested themselves.
        /// </summary>
        public bool CheckObjectInGroup(RectangleF rectIntersect)
        {
            for (int i = 0; i < ObjectsList.Count; i++)
            {
                GraphicShape obj = ObjectsList[i];
                if (obj.GetType().Name == "shapeGroup")
                {
                    if (((shapeGroup)obj).CheckObjectInGroup(rectIntersect)) return true;
                }
                else
                {
                    if (obj.IntersectsWith(rectIntersect)) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Draws only the stitch shapes, including those inside nested groups.
        /// </summary>
        public void DrawStitch(Graphics g, float ZoomFactor, PointF Pan)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                if (obj.GetType().Name == "shapeStitch")
                {
                    obj.Draw(g, ZoomFactor, Pan);
                }
                else if (obj.GetType().Name == "shapeGroup")
                {
                    ((shapeGroup)obj).DrawStitch(g, ZoomFactor, Pan);
                }
            }
        }

        /// <summary>
        /// Sets the needle flag on every stitch shape, recursing into nested groups.
        /// </summary>
        public void SetStitchNeedleVisible(bool bShowNeedle)
        {
            foreach (GraphicShape obj in ObjectsList)
            {
                if (obj.GetType().Name == "shapeStitch")
                {
                    ((shapeStitch)obj).bDrawNeedle = bShowNeedle;
                }
                else if (obj.GetType().Name == "shapeGroup")
                {
                    ((shapeGroup)obj).SetStitchNeedleVisible(bShowNeedle);
                }
            }
        }
        /// <summary>
        /// ORs a bit for each descendant kind: 1 for stitch, 2 for any other kind, 4 for image, 8
        /// for text, 16 for blocks. A nested group adds only its members' bits, so a stitch plus a
        /// text gives 9, and an empty group gives 0.
        /// </summary>
        public int GetObjectFlag()
        {
            int Flag = 0;
            foreach (GraphicShape obj in ObjectsList)
            {
                string ObjName = obj.GetType().Name;
                if (ObjName == "shapeGroup")
                {
                    shapeGroup tmpObj = (shapeGroup)obj;
                    Flag |= tmpObj.GetObjectFlag();
                }
                else if (ObjName == "shapeStitch")
                {
                    Flag |= 1;
                }
                else if (ObjName == "shapeImage")
                {
                    Flag |= 4;
                }
                else if (ObjName == "shapeText" || ObjName == "shapeTextDesign")
                {
                    Flag |= 8;
                }
                else if (ObjName == "shapeBlocks")
                {
                    Flag |= 16;
                }
                else
                {
                    Flag |= 2;
                }
            }
            return Flag;

        }

    }
}
