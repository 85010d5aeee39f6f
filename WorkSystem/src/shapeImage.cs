using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using static CommonLib.ImageHandler;

namespace WorkSystem
{
    /// <summary>
    /// Image shape drawn inside its SizeRectangle. It keeps three bitmaps: the loaded original, a
    /// copy resized to _scaleWidth x _scaleHeight, and the cropped, colour-processed EditImage that
    /// Draw actually paints.
    /// </summary>
    public class shapeImage : shapeRectangle
    {
        /// <summary> The original loaded image </summary>
        private Bitmap _orgImage;

        /// <summary> The image to be drawn in the drawing area </summary>
        private Bitmap _drawImage;

        /// <summary> Scaled width of image </summary>
        private int _scaleWidth;

        /// <summary> Scaled height of imabe </summary>
        private int _scaleHeight;

        /// <summary> The image to be drawn in the drawing area </summary>
        public Bitmap   EditImage;

        /// <summary> Image Color Number( MaskColorNumber ) </summary>
        public int      ColorNum;

        /// <summary> Image Process Type ( 투명, 흑백, 잔상 ) </summary>
        public ImageProcessType  ImageType;

        /// <summary> The left-top point of the image shape in DataArea </summary>
        private PointF _LeftTop;

        /// <summary> The image rectangle to display in the drawing area </summary>
        private RectangleF _editRectangle;

        /// <summary>
        /// Defaults for the colour processing passed to SetImagePixel each time EditRectangle is
        /// set; files of version 1.1 and later overwrite them.
        /// </summary>
        public int Transparence = 100, Brightness = 50, Contrast = 50;

        //-------------------
        // PUBLIC PROPERTIES
        //-------------------
        public Bitmap OrgImage   // Get/Set the drawing image of the shape object
        {
            get { return _orgImage; }
            // The setter stores a copy of the value, so the caller keeps ownership of the bitmap
            // it passed in and must dispose it itself.
            set {
                if (_orgImage != null)
                    _orgImage.Dispose();
                _orgImage = new Bitmap(value);
             }
        }   
        public Bitmap DrawImage  // Get/Set the drawing image of the shape object
        {
            get { return (_drawImage); }
            set
            {
                if (_drawImage != null)
                    _drawImage.Dispose();
                _drawImage = new Bitmap(value);
            }
        }

        //-------------------
        // OVERRIDE PROPERTIES
        //-------------------
        public override int HandleCount // Count of all the points which describe the shape
        {
            get
            {
                // A locked shape reports one handle fewer than an unlocked one.
                if (Locked == true) return 8;       // only four set points and 4 size resizing points
                else return 9;                      //   plus four set points and 5 size resizing points
            }
        }

        //------------------------
        // OVERRIDE PUBLIC METHODS 
        //------------------------ 
        public RectangleF EditRectangle
        {
            // The image rectangle to display in shpae rectangle
            // EditRectangle의 단위는 1mm에 대한 Pixel값.  TWS GuiDataToScreenPt 참조 필요
            get
            {
                return _editRectangle;
            }
            // Setting this property re-crops _drawImage and rebuilds EditImage, so every change to
            // size, flip or colour values has to pass through here to show on screen.
            set
            {
                try
                {
                    _editRectangle = value;

                    // Image Rectangle 정보로 EditImage를 구한다.
                    Rectangle newRect = new Rectangle((int)_editRectangle.X, (int)_editRectangle.Y, (int)_editRectangle.Width, (int)_editRectangle.Height);

                    // The crop is trimmed so it never runs past the right or bottom edge of
                    // _drawImage. For example, X 80 and Width 50 on a 100-pixel-wide image becomes
                    // Width 20. A negative X or Y is not trimmed; Clone then throws, and the catch
                    // below shows a message box.
                    if (newRect.X + newRect.Width > _drawImage.Width)
                        newRect.Width = _drawImage.Width - newRect.X;

                    if (newRect.Y + newRect.Height > _drawImage.Height)
                        newRect.Height = _drawImage.Height - newRect.Y;

                    // The old EditImage is disposed before it is replaced, so each crop does not
                    // leave a bitmap undisposed.
                    if (EditImage != null)
                        EditImage.Dispose();

                    EditImage = _drawImage.Clone(newRect, System.Drawing.Imaging.PixelFormat.Undefined);

                    // 이미지 처리.  컬러 설정 안되게  함.( 컬러로 이미지 출력 )
                    SetImagePixel(EditImage, ImageType, Transparence, Brightness, Contrast);

                    
                }
                catch (Exception e)
                {
                    // The error is shown to the user rather than thrown. When that happens,
                    // _editRectangle already holds the new value, but EditImage may still be the
                    // previous crop or already disposed.
                    MessageBox.Show("Exception : " + e.Message, "EditRectangle");
                }
            }
        }      

        //----------------------
        // CONSTRUCTOR HANDLING
        //----------------------
        /// <summary>
        /// default constructor
        /// </summary>
        public shapeImage()
        {
            Initialize();
            // A 1x1 rectangle with no bitmaps; CopyProperty or ReadFile is expected to fill the
            // image in afterwards.
            SetRectangle(0, 0, 1, 1);
        }           

        /// <summary>
        /// construct a new image shape from a image
        /// </summary>
        /// <param name="x"> The x position of the shape rectangle </param>
        /// <param name="y"> The y position of the shape rectangle </param>
        /// <param name="image"> The image to be drawn </param>
        public shapeImage(float x, float y, Bitmap image)
        {
            Initialize();

            // Both bitmaps are copies, so the caller may dispose the image it passed in.
            _orgImage = (Bitmap)image.Clone();
            _drawImage = new Bitmap(image);

            _scaleWidth = image.Width;  // 원본 크기. 변경하지 말것.  
            _scaleHeight = image.Height; // 원본 크기. 변경하지 말것.

            _LeftTop = new PointF(x, y);
            // The shape starts out the same size as the image, and the crop covers the whole
            // image.
            SetRectangle(x, y, image.Width, image.Height);

            // EditRectangle의 단위는 1mm에 대한 Pixel값.  참조 TWS GuiDataToScreenPt
            EditRectangle = new Rectangle(0, 0, image.Width, image.Height);

        }

        /// <summary>
        /// clean up any resources being used.
        /// </summary>
        public override void Dispose()
        {
            if (_orgImage != null)
                _orgImage.Dispose();
            if (_drawImage != null)
                _drawImage.Dispose();
            if (EditImage != null)
                EditImage.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// make an exact duplicate of an existed shape
        /// </summary>
        /// <returns>the duplicate object</returns>
        public override GraphicShape Clone()
        {
            shapeImage newShape = new shapeImage();
            newShape.CopyProperty(this);

            return newShape;
        }
        /// <summary>
        /// make an exact duplicate of an existed shape
        /// </summary>
        /// <param name="shapeObj">the source to be duplicated</param>
        public override void CopyProperty(GraphicShape shapeObj)
        {
            // Unlike the OrgImage and DrawImage setters, this method replaces the bitmap fields
            // directly without disposing the earlier ones.
            try
            {
                //---------------------------------------------------------------------------------------------------
                // 저장파일 읽을시 Image를 Clear하고 다시 new를하기 때문에 다시 CopyProperty를 하게 된다.
                // 2개의 null check를 새로 들어가기전 해제 해주어야 한다.
                // 그런데 저장파일 읽기에서는 CopyProperty을 호출 하지 않고, 직접 Read 하므로 별 상관은 없다.
                // 다른 Bmp는 이중으로 체크를 하지 않으므로 일단 null check 없이 하고 계속 보완 해준다는 차이 뿐에 불과하다.
                //---------------------------------------------------------------------------------------------------

                base.CopyProperty(shapeObj);

                // The cast throws when the source is not a shapeImage; the catch then reports it
                // in a message box after the base properties have already been copied.
                shapeImage shapeImg = (shapeImage)shapeObj;

                if (shapeImg._orgImage != null)
                    _orgImage = new Bitmap(shapeImg._orgImage);
                if (shapeImg._drawImage != null)
                    _drawImage = new Bitmap(shapeImg._drawImage);

                _scaleWidth = shapeImg._scaleWidth;
                _scaleHeight = shapeImg._scaleHeight;

                _LeftTop = new PointF(shapeImg._LeftTop.X, shapeImg._LeftTop.Y);
                _editRectangle = shapeImg._editRectangle;
                if (shapeImg.EditImage != null)
                    EditImage = new Bitmap(shapeImg.EditImage);

                ColorNum = shapeImg.ColorNum;
                Transparence = shapeImg.Transparence;
                Brightness = shapeImg.Brightness;
                Contrast = shapeImg.Contrast;

                ImageType = shapeImg.ImageType;
            }
            catch(Exception e)
            {
                MessageBox.Show("Error : " + e.Message, "CopyProperty");
            }
        }

        /// <summary>
        /// display the object in a picture object
        /// </summary>
        /// <param name="g">where to display the graphic</param>
        public override void Draw(Graphics g, float ZoomFactor, PointF Pan)
        {
            try
            {
                if (Visible == true && _drawImage != null)
                {
                    System.Drawing.Drawing2D.Matrix saveTransform = g.Transform;          // Save the original graphics transform

                    // Add the shape's tranformation to the graphics object if it has a rotation > 0
                    Matrix shapeTransform = saveTransform.Clone();
                    // Rotation about the shape centre is applied first, then zoom, then pan, so
                    // the pan offset is in screen units and is not scaled.
                    if (Rotation > 0)
                        shapeTransform.RotateAt(Rotation, Center, System.Drawing.Drawing2D.MatrixOrder.Append);
                    shapeTransform.Scale(ZoomFactor, ZoomFactor, MatrixOrder.Append);
                    shapeTransform.Translate(Pan.X, Pan.Y, MatrixOrder.Append);
                    g.Transform = shapeTransform;

                    // Draw the image
                    g.DrawImage(EditImage, SizeRectangle);

                    // Restore the graphics transform back to the original
                    g.Transform = saveTransform;
                }
            }
            catch { }
        }

        /// <summary>
        /// make the size of a shape object
        /// </summary>
        public override void NewSizeData()
        {
            try
            {
                // The rectangle is copied before the base class resizes it, so the old and new
                // sizes can be compared.
                RectangleF oldShapeRect = new RectangleF(SizeRectangle.Location, SizeRectangle.Size);


                // ZoomFactor를 고려하여 이미지 넓이, 높이를 변환.
                base.NewSizeData();
                // Scale factors between the new and old size. For example, 200 to 300 wide gives
                // 1.5. An old width of 0 gives Infinity, and int.Parse of the formatted result
                // then throws into the catch.
                float scaleX = SizeRectangle.Width / oldShapeRect.Width;
                float scaleY = SizeRectangle.Height / oldShapeRect.Height;

                // The width is rounded to the nearest integer through the "F0" format and measured
                // from the current _drawImage, so repeated resizes compound the factor. For
                // example, 201 * 1.5 = 301.5 becomes 302.
                _scaleWidth = int.Parse((_drawImage.Width * scaleX).ToString("F0"));
                _scaleHeight = int.Parse((_drawImage.Height * scaleY).ToString("F0"));

                if (_drawImage != null) _drawImage.Dispose();
                // The image is re-sampled from the original instead of the previous scaled copy,
                // so quality does not drop after repeated resizes.
                _drawImage = new Bitmap(_orgImage, _scaleWidth, _scaleHeight);

                _LeftTop.X += ((SizeRectangle.X - oldShapeRect.X) * scaleX);
                _LeftTop.Y += ((SizeRectangle.Y - oldShapeRect.Y) * scaleY);

                // The crop scales by the same factors, so it keeps showing the same part of the
                // picture.
                EditRectangle = new RectangleF(_editRectangle.X * scaleX, _editRectangle.Y * scaleY,
                                                    _editRectangle.Width * scaleX, _editRectangle.Height * scaleY);
            }
            catch (Exception e)
            {
                MessageBox.Show("Exception : " + e.Message, "New Size");
            }
        }

        /// <summary>
        /// Move a shape object by dx, dy
        /// </summary>
        /// <param name="dx">distance to move in x direction</param>
        /// <param name="dy">distance to move in y direction</param>
        public override void Move(float dx, float dy)
        {
            base.Move(dx, dy);
            // _LeftTop moves together with the shape, so the value that is saved stays in step
            // with SizeRectangle.
            _LeftTop.X += dx;
            _LeftTop.Y += dy;
        }

        /// <summary>
        /// Flip a shape object by 0 : vert or 1 : horz
        /// </summary>
        /// <param name="bFlipType">0 : vert or 1 : horz</param>
        public override void Flip(byte bFlipType)
        {
            // Only the original is flipped in place; _drawImage is then rebuilt from it at the
            // current scaled size.
            if (_orgImage != null && Locked == false)
            {
                if (bFlipType == 0)
                    _orgImage.RotateFlip(RotateFlipType.RotateNoneFlipX);   // vert
                else
                    _orgImage.RotateFlip(RotateFlipType.Rotate180FlipX);    // horz

                // OffsetYANDWidth가 조정되므로 Image도 카피 시켜줌.
                var tempImg = new Bitmap(_orgImage, _scaleWidth, _scaleHeight);
                // The old _drawImage is replaced here without being disposed.
                _drawImage = (Bitmap)tempImg.Clone();
                tempImg.Dispose();

                if (Rotation > 0)
                {
                    // Mirroring reverses the direction of rotation, so an angle of 30 becomes 330.
                    // The preset is kept in step with it.
                    Rotation = (360 - Rotation); // 회전시 Dash Line 정보 갖고 있도록 변경함
                    _presetRotation = Rotation;
                }

                // The crop is mirrored inside the scaled image. For example, with width 100, X 10
                // and W 30, the new X is 100 - 40 = 60.
                float x = _editRectangle.X;
                float y = _editRectangle.Y;
                if (bFlipType == 0)   // vert
                    x = _scaleWidth - (_editRectangle.X + _editRectangle.Width);
                else                  // horz
                    y = _scaleHeight - (_editRectangle.Y + _editRectangle.Height);

                EditRectangle = new RectangleF(x, y, _editRectangle.Width, _editRectangle.Height);
            }
        }


        /// <summary>
        /// get shape object from a file
        /// </summary>
        /// <param name="reader"></param>
        public override bool ReadFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (base.ReadFile(reader, RealScaleX, RealScaleY, readFileVersion) == false)
                    return false;

                // The shape data that follows depends on the file version. Any unlisted version
                // returns false, and so does any exception.
                switch (readFileVersion)
                {
                    case "1.0":
                    case "T1.0":
                        return ReadFile_1_0(reader, RealScaleX, RealScaleY);

                    case "T1.1":
                    case "1.1":
                    case "1.11":    // Green에 IR/Probe 도입시 Text 일 경우 11. 적용
                        return ReadFile_1_1(reader, RealScaleX, RealScaleY);

                    default:
                        return false;
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Version 1.0 files store only the image. Size and position come from the SizeRectangle
        /// the base class has read, and the crop covers the whole image.
        /// </summary>
        private bool ReadFile_1_0(BinaryReader reader, float RealScaleX, float RealScaleY)
        {
            try
            {
                int nBufferSize = reader.ReadInt32();
                byte[] byteArray = reader.ReadBytes(nBufferSize);

                _orgImage = byteArrayToImage(byteArray);

                // Property Grid에서 조정 후 기존 파일보다 현재 값이 더 작아지면...얼룩 발생하여 변경함
                // 원합의 사이즈로 SizeRectangle를 그린 후 _scaleWidth 및 _scaleHeight 를 계산함.

                _scaleWidth = (int)SizeRectangle.Width;  // 원본 크기. 변경하지 말것.
                _scaleHeight = (int)SizeRectangle.Height; // 원본 크기. 변경하지 말것.
                _LeftTop.X = SizeRectangle.X;
                _LeftTop.Y = SizeRectangle.Y;
                _drawImage = new Bitmap(_orgImage, _scaleWidth, _scaleHeight);

                EditRectangle = new RectangleF(0, 0, _scaleWidth, _scaleHeight);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The read order here must match WriteFile field for field. The crop's own size is not
        /// stored; it is taken from SizeRectangle.
        /// </summary>
        private bool ReadFile_1_1(BinaryReader reader, float RealScaleX, float RealScaleY)
        {
            try
            {
                int nBufferSize = reader.ReadInt32();
                byte[] byteArray = reader.ReadBytes(nBufferSize);

                _orgImage = byteArrayToImage(byteArray);

                _scaleWidth = reader.ReadInt32();
                _scaleHeight = reader.ReadInt32();

                _drawImage = new Bitmap(_orgImage, _scaleWidth, _scaleHeight);

                _LeftTop.X = reader.ReadSingle();
                _LeftTop.Y = reader.ReadSingle();

                ColorNum = reader.ReadInt32();
                ImageType = (ImageProcessType)reader.ReadInt16();
                Transparence = reader.ReadInt32();
                Brightness = reader.ReadInt32();
                Contrast = reader.ReadInt32();

                // The stored crop offset is in file units and scaled by RealScale, with Y negated.
                // This reverses the division and negation in WriteFile.
                float x = reader.ReadSingle() * RealScaleX;
                float y = -reader.ReadSingle() * RealScaleY;    // Y폭이 OffsetY보다 작으므로, X,Y 따로 지정 필요

                EditRectangle = new RectangleF(x, y, SizeRectangle.Width, SizeRectangle.Height);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// get shape object as a file
        /// </summary>
        /// <param name="writer"></param>
        public override bool WriteFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                if (base.WriteFile(writer, RealScaleX, RealScaleY) == false)
                    return false;

                // Saves the original image, not the scaled or cropped one, so that loading can
                // rebuild both.
                byte[] byteArray = imageToByteArray(_orgImage);
                writer.Write(byteArray.Length);
                writer.Write(byteArray);

                writer.Write((int)_scaleWidth);
                writer.Write((int)_scaleHeight);

                writer.Write(_LeftTop.X);
                writer.Write(_LeftTop.Y);

                writer.Write(ColorNum);
                writer.Write((short)ImageType);
                writer.Write(Transparence);
                writer.Write(Brightness);
                writer.Write(Contrast);

                // Offsets are divided by RealScale and Y is negated. ReadFile_1_1 and
                // ReadSpecialFile undo this.
                float x = _editRectangle.X / RealScaleX;
                float y = -_editRectangle.Y / RealScaleY;
                writer.Write((float)x);
                writer.Write((float)y);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same layout as the 1.1 format, but the rotation and the shape rectangle are stored
        /// first, without calling the base reader. It must stay in the same order as
        /// WriteSpecialFile.
        /// </summary>
        public bool ReadSpecialFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                Rotation = reader.ReadInt32();
                float x = reader.ReadSingle() * RealScaleX;
                float y = -reader.ReadSingle() * RealScaleY;    // Y폭이 OffsetY보다 작으므로, X,Y 따로 지정 필요
                float width = reader.ReadSingle() * RealScaleX;
                float height = reader.ReadSingle() * RealScaleY;

                SizeRectangle = new RectangleF(x, y, width, height);

                int nBufferSize = reader.ReadInt32();
                byte[] byteArray = reader.ReadBytes(nBufferSize);

                _orgImage = byteArrayToImage(byteArray);

                _scaleWidth = reader.ReadInt32();
                _scaleHeight = reader.ReadInt32();

                _drawImage = new Bitmap(_orgImage, _scaleWidth, _scaleHeight);

                _LeftTop.X = reader.ReadSingle();
                _LeftTop.Y = reader.ReadSingle();

                ColorNum = reader.ReadInt32();
                ImageType = (ImageProcessType)reader.ReadInt16();
                Transparence = reader.ReadInt32();
                Brightness = reader.ReadInt32();
                Contrast = reader.ReadInt32();

                x = reader.ReadSingle() * RealScaleX;
                y = -reader.ReadSingle() * RealScaleY;

                EditRectangle = new RectangleF(x, y, SizeRectangle.Width, SizeRectangle.Height);

                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// get shape object as a file
        /// </summary>
        /// <param name="writer"></param>
        public bool WriteSpecialFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            try
            {
                writer.Write(Rotation);
                float x = SizeRectangle.X / RealScaleX;
                float y = -SizeRectangle.Y / RealScaleY;
                float width = SizeRectangle.Width / RealScaleX;
                float height = SizeRectangle.Height / RealScaleY;
                writer.Write(x);
                writer.Write(y);
                writer.Write(width);
                writer.Write(height);

                byte[] byteArray = imageToByteArray(_orgImage);
                writer.Write(byteArray.Length);
                writer.Write(byteArray);

                writer.Write((int)_scaleWidth);
                writer.Write((int)_scaleHeight);

                writer.Write(_LeftTop.X);
                writer.Write(_LeftTop.Y);

                writer.Write(ColorNum);
                writer.Write((short)ImageType);
                writer.Write(Transparence);
                writer.Write(Brightness);
                writer.Write(Contrast);

                x = _editRectangle.X / RealScaleX;
                y = -_editRectangle.Y / RealScaleY;

                writer.Write((float)x);
                writer.Write((float)y);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// FPD 도입 Project 별도 함수
        public bool ReadFPDFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            // The version argument is ignored; these files are always read as version 1.11.
            string stVersion = "1.11";
            return ReadFile(reader, RealScaleX, RealScaleY, stVersion);
        }

        /// <summary>
        /// get shape object as a file
        /// </summary>
        /// <param name="writer"></param>
        public bool WriteFPDFile(BinaryWriter writer, float RealScaleX, float RealScaleY)
        {
            return WriteFile(writer, RealScaleX, RealScaleY);
        }

        internal void SetDrawImageParameter(ImageProcessType imageType, RectangleF editRectangle, int brightness, int transparence, int contrast)
        {
            // project 로딩시 editRectangle로드 후 setdrawimageparameter 호출함.

            ImageType = imageType;
            Brightness = brightness;
            Transparence = transparence;
            Contrast = contrast;

            // The old crop origin is taken before it is replaced, so the shape can be shifted by
            // the change in crop origin.
            var presetLeftTop = EditRectangle.Location;
            EditRectangle = editRectangle;

            // The preset rectangle moves by the same amount as the crop origin and takes the
            // crop's size, before the base class recomputes its size data.
            var shapeLeftTop = new PointF(SizeRectangle.X + (EditRectangle.X - presetLeftTop.X), SizeRectangle.Y + (EditRectangle.Y - presetLeftTop.Y));
            PresetRectangle = new RectangleF(shapeLeftTop, EditRectangle.Size);                

            base.NewSizeData();
        }

        // Special File을 Archive로 저장시 , EditImage가 Rotation이 되어 있는 상태에서 저장 및 로드되지 않고, 원크기로 저장되므로... 저장전 원본 크기로 복구해줌
        internal Bitmap GetEditImage()
        {
            // Renders EditImage at the shape's current size into a new bitmap. The caller owns the
            // returned bitmap; the Graphics object is not disposed here.
            var editImage = new Bitmap((int)SizeRectangle.Width, (int)SizeRectangle.Height);
            Graphics g = Graphics.FromImage(editImage);
            g.DrawImage(EditImage, 0, 0, SizeRectangle.Width, SizeRectangle.Height);
            return editImage;
        }
        
    }
}
