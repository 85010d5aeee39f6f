/*
 * Defines an open, blue polyline that serves as a motif path, moves as a whole when idle and
 * switches to point editing when selected. Its first and last points are marked yellow and red
 * when points are drawn. GetMotifPath turns the stored points into a path (rotated when Rotation
 * is set) with extra points inserted on long segments. ReadMTFFile and WriteMTFFile store the
 * color, rotation and scaled points as a binary record, and CheckPath asks the user to confirm the
 * end points before saving.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WorkSystem {
    /// <summary>多線格紋</summary>
    public class shapeMotifLines : shapePolyline {
        /// <summary>EditMode values of the motif lines: moved and resized as a whole (0), or points edited (1).</summary>
        public enum enumMotifEditMode : short {
            /// <summary>
            /// Move and Resize share the value 0, so a stored mode cannot tell them apart.
            /// </summary>
            Move = 0,
            Resize = 0,
            EditPoints = 1
        }

        #region "Initialize & Overload"
        public shapeMotifLines() => Initialize();

        public shapeMotifLines(float x1, float y1, float x2, float y2) {
            Initialize();
            PointList.Add(new PointF(x1, y1));
            PointList.Add(new PointF(x2, y2));
            // The bounding rectangle is computed only after both points are in PointList.
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public shapeMotifLines(List<PointF> PtsList) {
            Initialize();
            // SizeRectangle is computed from PointList after CreatePoints has run.
            CreatePoints(PtsList);
            SizeRectangle = GetSizeRectangle(PointList);
        }

        public override void Initialize() {
            base.Initialize();

            CanClosePath = false;
            CanResize = true;
            CanRotate = false;
            Filled = false;
            PenColor = Color.Blue;
            PenWidth = 2;
            ClosePath = false;//封閉線段
            bBuildOverlap = true;
        }

        public override GraphicShape Clone() {
            shapeMotifLines newShape = new shapeMotifLines();
            // The new instance has already run Initialize in its constructor; CopyProperty then
            // overwrites it with this shape's values.
            newShape.CopyProperty(this);
            return newShape;
        }
        #endregion "Initialize & Overload"

        public override bool Selected {
            get => _selected;
            set {
                _selected = value;
                // Selecting saves the current rectangle and rotation as the preset and enters
                // point editing (1); deselecting returns to whole-shape mode (0).
                if (_selected) {
                    PresetRectangle = SizeRectangle;
                    _presetRotation = Rotation;
                    EditMode = 1;
                } else {
                    EditMode = 0;
                }
            }
        }

        public override void RelocateHandlePoint(PointF Pt, int HandleNo) {
            base.RelocateHandlePoint(Pt, HandleNo);

            // Line segments are rebuilt after the base moves the handle, so the drawn path follows
            // the new point position.
            GenerateLineSegment();
        }

        public override void Flip(byte bFlipType) {
            base.Flip(bFlipType);
            // For flip type 0 the point order is also reversed, so the first and last points trade
            // places.
            if (bFlipType == 0) {
                PointList.Reverse();
            }
        }

        #region "Create Shape"

        public override bool GetEditPoints(List<int> EditIdxList, List<clsStitchPoint> OldEditPointList, List<clsStitchPoint> NewEditPointList) {
            // 後續若要再添加 _editIdxList 的項目，要注意先前是否還有添加過項目都是"最後一項會是PointCount-1項
            if (_editIdxList.Count > 0 && _editIdxList[0] == 0 && _editIdxList[_editIdxList.Count - 1] != PointList.Count - 1) {
                _editIdxList.Add(PointList.Count - 1);
                PointF point = new PointF(PointList[PointList.Count - 1].X, _editPointList[0].Y);
                _editPointList.Add(point);
            }
            return base.GetEditPoints(EditIdxList, OldEditPointList, NewEditPointList);
        }
        #endregion "Create Shape"

        #region "Draw Shape"

        public override void DrawPoints(Graphics g, float ZoomFactor, PointF Pan, float RealScaleX, float RealScaleY, float DpiScaleX, float DpiScaleY, Font IndexFont, Color IndexColor, Font DataFont, Color DataColor) {
            base.DrawPoints(g, ZoomFactor, Pan, RealScaleX, RealScaleY, DpiScaleX, DpiScaleY, IndexFont, IndexColor, DataFont, DataColor);
            //繪出開頭與結束點
            var backBrush = new SolidBrush(System.Drawing.Color.Yellow);
            // GetPointXY is called with 1 and PointCount for the first and last points; model
            // coordinates become screen coordinates by scaling with ZoomFactor and then adding
            // Pan.
            var point = GetPointXY(1, out _);
            point.X = point.X * ZoomFactor + Pan.X;
            point.Y = point.Y * ZoomFactor + Pan.Y;
            var rect = new RectangleF(point.X - (PenWidth + 4), point.Y - (PenWidth + 4), 8 + PenWidth, 8 + PenWidth);
            g.FillEllipse(backBrush, rect);
            g.DrawEllipse(Pens.Black, rect);

            backBrush.Color = System.Drawing.Color.Red;
            point = GetPointXY(PointCount, out _);
            point.X = point.X * ZoomFactor + Pan.X;
            point.Y = point.Y * ZoomFactor + Pan.Y;
            rect = new RectangleF(point.X - (PenWidth + 4), point.Y - (PenWidth + 4), 8 + PenWidth, 8 + PenWidth);
            g.FillEllipse(backBrush, rect);
            g.DrawEllipse(Pens.Black, rect);
            // One brush serves both markers by changing its color, and is disposed after the
            // second.
            backBrush.Dispose();
        }
        #endregion Draw Shape

        #region "Read & Write"

        /// <summary>
        /// A start X greater than the end X is rejected outright; differing start and end Y only
        /// asks for confirmation, and any answer but Yes returns false.
        /// </summary>
        internal bool CheckPath() {
            var startPoint = PointList[0];
            var endPoint = PointList[PointList.Count - 1];
            if (startPoint.X > endPoint.X) {
                _ = MessageBox.Show("Start X-position can not less than End X-position ! Please re-design path.", "Design Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            if (startPoint.Y != endPoint.Y) {
                if (MessageBox.Show("Start Y-position is not same as End Y-position, Save anyway !", "Alarm", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes) { return false; }
            }
            return true;
        }

        /// <summary>
        /// A NeedleLen of 0 or less skips insertion and returns the stored points, transformed when
        /// Rotation is nonzero.
        /// </summary>
        internal List<PointF> GetMotifPath(float NeedleLen) {
            var MotifPath = new List<PointF>();
            // prePoint is read only from the second point on, after the first point has set it.
            var prePoint = new PointF();//記錄上一點座標
            PointF Pt, InsertPt;
            Pt = new PointF();
            // Any exception ends the loop silently and the points gathered so far are returned.
            try {
                for (int i = 0; i < PointList.Count; i++) {
                    Pt = new PointF(PointList[i].X, PointList[i].Y);
                    if (Rotation != 0) { Pt = Transform(Pt); }
                    //segment件距過大則填入線段
                    if (NeedleLen > 0 && i > 0) {
                        float remain, length = GeoMath.PointsDistance(Pt, prePoint);

                        // The loop depends on PointOnLine lowering length through its ref
                        // argument; when it returns false, length is set to 0 to end the loop.
                        while (length > NeedleLen) {
                            remain = 0;
                            InsertPt = new PointF();
                            if (GeoMath.PointOnLine(prePoint, Pt, NeedleLen, ref remain, ref InsertPt, ref length)) {
                                MotifPath.Add(InsertPt);
                                prePoint = InsertPt;
                            } else {
                                length = 0;
                            }
                        }
                    }
                    MotifPath.Add(Pt);
                    prePoint = Pt;
                }
            } catch {
            }
            return MotifPath;
        }
        /// <summary>
        /// The record holds three color bytes (alpha forced to 255), an Int32 rotation, an Int32
        /// point count and one pair of singles per point.
        /// </summary>
        internal bool ReadMTFFile(System.IO.BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion) {
            try {
                byte r = reader.ReadByte();
                byte g = reader.ReadByte();
                byte b = reader.ReadByte();
                PenColor = System.Drawing.Color.FromArgb(255, r, g, b);
                Rotation = reader.ReadInt32();
                // PointList is cleared before the points are read, so a failure partway leaves
                // only the points read so far and returns false.
                PointList.Clear();
                var dataLen = reader.ReadInt32();
                for (int i = 0; i < dataLen; i++) {
                    float x = reader.ReadSingle() * RealScaleX;
                    // Values are multiplied by the scale and Y is negated; for example a stored
                    // (1.5, 2) with both scales 10 becomes (15, -20).
                    float y = -reader.ReadSingle() * RealScaleY;
                    var pt = new PointF(x, y);
                    PointList.Add(pt);
                }
                return true;
            } catch {
                return false;
            }
        }

        internal bool WriteMTFFile(System.IO.BinaryWriter writer, float RealScaleX, float RealScaleY) {
            try {
                writer.Write(PenColor.R);
                writer.Write(PenColor.G);
                writer.Write(PenColor.B);
                writer.Write(Rotation);
                writer.Write(PointList.Count);
                for (int i = 0; i < PointList.Count; i++) {
                    // This reverses ReadMTFFile: dividing by the scale and negating Y turns (15,
                    // -20) with scales 10 back into (1.5, 2).
                    float x = PointList[i].X / RealScaleX;
                    float y = -PointList[i].Y / RealScaleY;
                    writer.Write(x);
                    writer.Write(y);
                }
                return true;
            } catch {
                return false;
            }
        }
        #endregion "Points Data Read/Write"
    }
}
