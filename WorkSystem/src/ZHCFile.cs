/*
 * Reads a versioned binary drawing file into one stitch block with its color, bounds and two path
 * measurements, and renders a preview bitmap. ReadFile checks a length-prefixed ID string and a
 * version string, then hands the same BinaryReader to the header-skipping helper for that version
 * before walking the shape records. Polyline records go through ReadPolylineData, ReadLineData and
 * ReadBaseProperty, which fill PointList and PenColor, while image records pass through
 * ReadImageData and ReadRectangleFile and are only consumed. All readers share one reader
 * positioned purely by the exact sequence of reads, and the ShapeName field must be set before a
 * shape's readers run because ReadBaseProperty consults it. DrawStitchBitmap later scales the
 * inherited regions, stitch blocks and dots into a bitmap using the bounds ReadFile set.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
    /// <summary>
    /// State flows one way: ReadFile fills PointList, PenColor, RepeatComList, the path strings and
    /// the inherited stitch, color and bound fields, and DrawStitchBitmap and
    /// GetMaxForwardBackwardLength then read them. ReadFile adds to the inherited StitchBlockList
    /// and ColorList with Add, while PointList is replaced for each polyline record.
    /// </summary>
    public class ZHCFile : FileManager
    {
        //=============================
        //操作读取的文件及其放大倍率
        //=============================
        private string FileID = "IXNORIO:zhc";

        /// <summary>
        /// Name of the shape record currently being read, assigned in ReadFile's loop before the
        /// shape readers run; ReadBaseProperty checks it to decide whether the pen color it reads
        /// becomes PenColor, so reordering those steps would let image records change the polyline
        /// color.
        /// </summary>
        private string ShapeName;

        /// <summary>
        /// Control points of the most recently read polyline, already multiplied by 0.1 with Y
        /// negated by ReadLineData; cleared at the start of each polyline and measured by
        /// GetMaxForwardBackwardLength.
        /// </summary>
        private List<PointF> PointList = new List<PointF>();
        
        /// <summary>
        /// Set only when a polyline with points is read: the Y extent of PointList times a further
        /// 0.1, formatted with G3, which keeps three significant digits, so 123.45 becomes "123"
        /// and 1234.5 becomes "1.23E+03". It stays empty otherwise.
        /// </summary>
        public string PathWidth = "";                  //路线長
        /// <summary>
        /// Set together with PathWidth from the larger of the biggest forward and backward X steps
        /// in PointList, times 0.1, also formatted with G3.
        /// </summary>
        public string PathLength = "";                 //路線寬
        /// <summary>
        /// Filled only for version 2.0 files, and only when the shape loop finishes without
        /// returning, which means no polyline record was met.
        /// </summary>
        public string Annotation = "";                 //註釋
        /// <summary>
        /// Rebuilt by ReadPolylineData only for versions 1.5 to 1.7; for any other version it keeps
        /// whatever it already held.
        /// </summary>
        public List<KeyValuePair<int, int>> RepeatComList = new List<KeyValuePair<int, int>>();    //修刀重复线信息1：开始行数，2：重复数

        //===============================================================
        //Function：讀取ZHC檔
        //Inpur:    FileName-檔案名稱
        //return: > 0-成功,=-1-失敗
        //===============================================================
        /// <summary>
        /// THE 读取ZHC文件
        /// </summary>
        /// <param name="FileName">文件名</param>
        /// <returns></returns>
        public override int ReadFile(string FileName)
        {
            // Outcomes: -1 for an empty file, for more than 100 plots, or for any exception
            // escaping the header helpers; -2 for a wrong ID; -3 for a non-numeric version or an
            // unknown shape name; -4 for a numeric version outside the listed ones; -5 when a
            // shape reader fails; otherwise the point count of the first polyline, or 0 when none
            // is met. Result changes only in the catch; every other outcome returns directly.
            int Result = 0;
            // Declared outside the try so the catch can close it; it is still null there only when
            // File.OpenRead itself throws, for example on a missing file.
            FileStream DataStream = null;
            BinaryReader DataReader;
            try
            {
                DataStream = File.OpenRead(FileName);
                DataReader = new BinaryReader(DataStream);
                // PeekChar returns -1 when no bytes remain, so a zero-length file takes this
                // branch; a first byte that decodes to character 0 is rejected here the same way.
                if (DataReader.PeekChar() < 1)
                {
                    MessageBox.Show("The file is empty !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Closing the BinaryReader also closes the underlying FileStream, so the early
                    // returns that close only the reader still release the file.
                    DataReader.Close();
                    return -1;
                }
                else
                {
                    // 读取文件ID
                    string ReadFileID = DataReader.ReadString();//这个函数自动识别文件头的字符串长度
                    // String != compares ordinally and case-sensitively, so only an exact match
                    // with FileID continues; a file whose first bytes are not a valid
                    // length-prefixed string fails here or throws into the catch.
                    if (ReadFileID != FileID)
                    {
                        MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DataReader.Close();
                        return -2;
                    }
                    string ReadFileVersion = DataReader.ReadString();
                    decimal readVersion;
                    // Parsed as a decimal with the invariant culture so the range tests below,
                    // such as 1.4M to 1.6M, behave the same under any machine locale. The switch
                    // still matches the raw text, so "1.50" parses here but falls to default and
                    // returns -4.
                    if (!decimal.TryParse(ReadFileVersion, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out readVersion))
                    {
                        MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DataReader.Close();
                        return -3;
                    }
                    // Lists every accepted version string; each selects both the header layout
                    // and, later, which optional fields the shape readers expect.
                    switch (ReadFileVersion)
                    {
                        case "1.0":
                        case "1.1":
                        case "1.2":
                        case "1.3":
                        case "1.4":
                        case "1.5":
                        case "1.6":
                        case "1.7":
                        case "1.8":
                        case "1.9":
                        case "2.0":
                            // Every version after 1.0 stores two floats at this point; they are
                            // read only to move the reader past them.
                            if (ReadFileVersion != "1.0")
                            {
                                DataReader.ReadSingle();
                                DataReader.ReadSingle();
                            }
                            // Chooses the header layout to skip. Versions 1.0 and 1.1 match no
                            // branch, so for them the plot parameter below follows directly. Each
                            // helper must consume exactly the bytes its version wrote, because the
                            // plot count is read from wherever the helper leaves the stream.
                            if (readVersion == 1.2M || readVersion == 1.3M)
                            {
                                ReadFile_1_3(DataReader, ReadFileVersion);
                            }
                            else if (readVersion >= 1.4M && readVersion <= 1.6M)
                            {
                                ReadFile_1_4(DataReader, ReadFileVersion);
                            }
                            else if (readVersion == 1.7M)
                            {
                                ReadFile_1_7(DataReader, ReadFileVersion);
                            }
                            else if (readVersion == 1.8M)
                            {
                                ReadFile_1_8(DataReader, ReadFileVersion);
                            }
                            else if (readVersion == 1.9M || readVersion == 2.0M)
                            {
                                ReadFile_1_9(DataReader, ReadFileVersion);
                            }
                            // Read for every version; the only place it is compared is the
                            // 1.6-and-later correction below.
                            float fParam = DataReader.ReadSingle();

                            float fscale_MMperPixle = 0;


                            // From 1.6 on an Int16 follows, stored in tenths, so a stored 20 gives
                            // 2.0; it has to be consumed so the plot count that follows lines up.
                            if (readVersion >= 1.6M)
                            {
                                // 单位倍率
                                fscale_MMperPixle = (float)DataReader.ReadInt16() * 0.1f;

                                //材料换正  2013/4/26  材料是文件存储时videoView控件里的缩放系数，非1.71.6之前的存储方法没有这项
                                if (fParam == 7.0f && fscale_MMperPixle == 2.0f)
                                {
                                    // Only the exact pair of fParam 7.0 and a scale of 2.0 is
                                    // rewritten to 1.0; every other combination keeps the stored
                                    // scale.
                                    fscale_MMperPixle = 1.0f;
                                }
                            }

                            // A signed 32-bit count; a negative value passes the limit check below
                            // and simply skips the shape loop.
                            int PlotNum = DataReader.ReadInt32();//--图形个数
                            // Counts above 100 end reading with -1 before any shape is touched,
                            // and unlike the header checks no message box is shown.
                            if (PlotNum > 100)//--有些文件有乱码
                            {
                                DataReader.Close();
                                return -1;
                            }

                            if (PlotNum > 0)
                            {
                                int i = 0;
                                while (i < PlotNum)
                                {
                                    bool bSucc = false;

                                    // Each record starts with its type name as a length-prefixed
                                    // string; only the two names tested below are understood, and
                                    // any other stops reading with -3 because the layout read here
                                    // gives no record length to skip by.
                                    ShapeName = DataReader.ReadString();//图形名字

                                    if (ShapeName == "shapePolyline")
                                    {
                                        // Both shape readers get 0.1 for X and Y; ReadLineData
                                        // multiplies every coordinate by it, so a stored 1234
                                        // becomes 123.4.
                                        bSucc = ReadPolylineData(DataReader, 0.1f, 0.1f, ReadFileVersion);
                                    }
                                    else if (ShapeName == "shapeImage")
                                    {
                                        // Image records are read only to advance the stream;
                                        // nothing from them is kept, and on success the loop moves
                                        // on to the next record.
                                        bSucc = ReadImageData(DataReader, 0.1f, 0.1f, ReadFileVersion);
                                    }
                                    else
                                    {
                                        DataStream.Close();
                                        return -3;
                                    }
                                    //读文件成功，读出该图形的控制点坐标
                                    if (bSucc)
                                    {
                                        //20181016 简化方式：读取到PointList
                                        if (ShapeName == "shapePolyline")
                                        {
                                            // Exactly one stitch block is built, from the first
                                            // polyline met, whatever PlotNum says; the method
                                            // returns right after, so later records and the
                                            // annotation are never read.
                                            clsStitchBlock stitchBlock = new clsStitchBlock();
                                            // A polyline with no points skips all of this, leaving
                                            // the bounds, stitch data and path strings unchanged,
                                            // and the method then returns 0.
                                            if (PointList.Count > 0)
                                            {
                                                // 增加针迹数据
                                                float fMinX = 999999;
                                                // The ±999999 seeds are replaced by the first point
                                                // for ordinary coordinates, after which each pass
                                                // only widens the box.
                                                float fMinY = 999999;
                                                float fMaxX = -999999;
                                                float fMaxY = -999999;
                                                for (int iPoint = 0; iPoint < PointList.Count; iPoint++)
                                                {
                                                    PointF point = PointList[iPoint];
                                                    // Each point becomes a stitch point carrying the
                                                    // already scaled, Y-negated coordinates, and the
                                                    // same pass tracks the bounding box in those units.
                                                    clsStitchPoint stitchPt = new clsStitchPoint(point);
                                                    stitchBlock.StitchPath.Add(stitchPt);

                                                    //文件宽度
                                                    if (point.X < fMinX)
                                                    {
                                                        fMinX = point.X;
                                                    }
                                                    if (point.Y < fMinY)
                                                    {
                                                        fMinY = point.Y;
                                                    }
                                                    if (point.X > fMaxX)
                                                    {
                                                        fMaxX = point.X;
                                                    }
                                                    if (point.Y > fMaxY)
                                                    {
                                                        fMaxY = point.Y;
                                                    }

                                                }
                                                // The block starts at the first point and takes its
                                                // color from PenColor, which ReadBaseProperty set
                                                // while this polyline's pen was read; ColorId is
                                                // fixed at 0, matching the first ColorList entry
                                                // when that list starts empty.
                                                stitchBlock.StartCoord = PointList[0];
                                                stitchBlock.colorR = PenColor.R;
                                                stitchBlock.colorG = PenColor.G;
                                                stitchBlock.colorB = PenColor.B;
                                                stitchBlock.ColorId = 0;
                                                stitchBlock.StitchNum = PointList.Count;
                                                StitchBlockList.Add(stitchBlock);
                                                clsColorData ColorInfo = new clsColorData();
                                                ColorInfo.R = PenColor.R;
                                                ColorInfo.G = PenColor.G;
                                                ColorInfo.B = PenColor.B;
                                                ColorList.Add(ColorInfo);

                                                // StitchCount equals the number of points in this
                                                // single block, since only one block is ever added
                                                // per read.
                                                StitchCount = PointList.Count;
                                                // Y was negated on reading, so negating again
                                                // restores the file's orientation: stored Y from -80
                                                // to 0 gives MinXY.Y 0 and MaxXY.Y 80. The int casts
                                                // truncate toward zero, so X from 0 to 120.5 gives 0
                                                // and 120.
                                                MinXY = new Point((int)(fMinX), (int)-(fMaxY));
                                                MaxXY = new Point((int)(fMaxX), (int)-(fMinY));

                                                //20180921 计算路线宽度，长度
                                                PathWidth = ((fMaxY - fMinY)*0.1f).ToString("G3");
                                                // PathWidth above rescales the Y extent of the
                                                // already 0.1-scaled points by 0.1 again: raw Y
                                                // spanning 5000 is 500 here and "50" in the string.
                                                // PathLength below applies the same extra 0.1 to the
                                                // larger of the forward and backward steps.
                                                float Forward = 0;
                                                float Backward = 0;
                                                // Reads PointList, which at this moment still holds
                                                // this polyline's points.
                                                GetMaxForwardBackwardLength(out Forward, out Backward);
                                                PathLength = (Math.Max(Forward, Backward) * 0.1f).ToString("G3");

                                            }
                                            // Returns as soon as the first polyline is handled,
                                            // whether or not it had points.
                                            DataStream.Close();
                                            return PointList.Count;
                                        }
                                    }
                                    else
                                    {
                                        //读文件失败
                                        DataStream.Close();
                                        // A shape reader returns false on any exception it
                                        // catches, such as running past the end of the file or an
                                        // unknown point type name, so all such failures surface as
                                        // -5.
                                        return -5;
                                    }
                                    i++;
                                }
                            }

                            // Reached only when the loop finished without meeting a polyline, for
                            // example when every record is an image or the count is zero or
                            // negative.
                            if (readVersion >= 2.0M)
                            {
                                Annotation = DataReader.ReadString();
                            }
                            DataStream.Close();

                            Result = 0;
                            break;
                        // A version that parsed as a number but is not one of the listed strings,
                        // such as "2.1" or "1.50".
                        default:
                            MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            DataReader.Close();
                            return -4;
                    }
                }
            }
            catch
            {
                // Exceptions from opening the file, from the ID, version and plot count reads, and
                // from the header helpers land here; no message box is shown and the result is -1.
                if (DataStream != null)
                {
                    DataStream.Close();
                }
                Result = -1;
            }
            return Result;
        }

        /// <summary>
        /// Skips the document header of versions 1.2 and 1.3. Nothing read is kept; the only effect
        /// is advancing the reader, so the order and size of every read must match the written
        /// layout byte for byte or every later field, including the plot count, comes from the
        /// wrong offset.
        /// </summary>
        private void ReadFile_1_3(BinaryReader reader, string sVersion)
        {
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pBgImg
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pCanvas
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pSelectRect

            int i;
            // Counted array: a 32-bit count followed by that many three-byte entries, so a count
            // of 2 skips six bytes.
            int iTemp = reader.ReadInt32();		//m_strArrCutColor
            for (i = 0; i < iTemp; i++)
            {
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
            }
            string strTemp = reader.ReadString();
            Single fTemp = reader.ReadSingle();	//m_OldCutColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            string strDim = reader.ReadString();	//m_strDimenUnit
            Single fDim = reader.ReadSingle();	//m_fMMperPixle
            reader.ReadByte();		//m_OldDimenColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_bEnableOverlapPerm

            reader.ReadSingle();	//m_MechanicalOffsetX
            reader.ReadSingle();	//m_MechanicalOffsetY
            reader.ReadSingle();	//m_ImgUnitDimRatio
            reader.ReadSingle();	//m_ProductionSize

            reader.ReadSingle();	//m_PredefLeadLinLen
            reader.ReadSingle();	//m_PredefLeadArcRad
            reader.ReadSingle();	//m_PredefLeadLinAngle
            reader.ReadSingle();	//m_PredefLeadArcAngle
            // Version 1.3 carries an extra boolean here and another further down; 1.2 has neither,
            // so sVersion must be the exact text "1.3" for them to be read.
            if (sVersion == "1.3")	//当前版本改为该文件格式，2013.07.29
            {
                reader.ReadBoolean();	//m_bEnablePerfShap
            }
            reader.ReadSingle();	//m_NotchRepetTime
            reader.ReadSingle();	//m_NotchDeepness
            reader.ReadSingle();	//m_BlendAngle
            reader.ReadSingle();	//m_BlendEdge

            reader.ReadString();	//m_sDefaultKnife
            reader.ReadByte();		//m_MaterialColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_SrcType
            reader.ReadBoolean();	//m_UpdateView
            reader.ReadString();	//m_LastDirectory
            reader.ReadBoolean();	//m_GrpRelation
            reader.ReadString();	//m_SourceFile
            reader.ReadBoolean();	//m_EditTarget
            reader.ReadBoolean();	//m_DataFromClip
            if (sVersion == "1.3")
            {
                reader.ReadBoolean();	//m_bBrkPntEdited
            }
            reader.ReadSingle();	//m_dCenterX
            reader.ReadSingle();	//m_dCenterY
            reader.ReadSingle();	//m_dCenterX_For_Kdib
            reader.ReadString();	//m_CompressMethod

            reader.ReadBoolean();	//m_bCompressMethod
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadString();	//m_SampleHostName
            reader.ReadBoolean();	//m_SampleMode
            reader.ReadString();	//m_SampleFile
            reader.ReadBoolean();	//m_sample4UpDown
            reader.ReadBoolean();	//m_sample4Fr2Back
            reader.ReadBoolean();	//m_bPreForLoop
            reader.ReadBoolean();	//m_bAfterForLoop
            reader.ReadBoolean();

            reader.ReadInt32();		//m_iRepeatCnt

            // A fixed-size block read as raw bytes; its length differs between layouts, being 21,
            // 19 and 3 in the 1.4, 1.7 and 1.8 helpers.
            reader.ReadBytes(30);	//m_pTraceShape，sizeof(CTraceShape) = 30

            // Nested array: an outer count, then for each entry an inner count of Int32 values
            // plus one trailing Int32. An outer count of 1 with an inner count of 3 consumes 4 + 4
            // + 12 + 4 = 24 bytes.
            iTemp = reader.ReadInt32();	//m_PointArr
            for (i = 0; i < iTemp; i++)
            {
                int iTemp2 = reader.ReadInt32();
                for (int j = 0; j < iTemp2; j++)
                {
                    reader.ReadInt32();
                }
                reader.ReadInt32();//pCPointArr,
            }
            int iTemp3 = reader.ReadInt32();	//m_XVarArr，m_XVarArr.CopyArray(LongitudeArr);	实际保存文件没有保存数据，3.x版本不知该字段有否使用
            for (i = 0; i < iTemp3; i++)
            {
                reader.ReadSingle();
            }
            int iTemp4 = reader.ReadInt32();	//m_YVarArr，m_YVarArr.CopyArray(LatitudeArr);
            for (i = 0; i < iTemp4; i++)
            {
                reader.ReadSingle();
            }
            // Only this count is consumed; no entries follow it here, which leaves the reader at
            // the plot parameter ReadFile reads next.
            int iTemp5 = reader.ReadInt32();	//m_PlotningPlots，保存该值时，值为0
        }

        /// <summary>
        /// Skips the header shared by versions 1.4, 1.5 and 1.6; sVersion is passed in, but no read
        /// here depends on it. Compared with the 1.2/1.3 layout it has a byte after the overlap
        /// flag, a different run of values, an extra center float, more trailing flags and a
        /// 21-byte block in place of 30.
        /// </summary>
        private void ReadFile_1_4(BinaryReader reader, string sVersion)
        {
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();          //CRect
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pBgImg
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pCanvas
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pSelectRect

            int i;
            int iTemp = reader.ReadInt32();		//m_strArrCutColor
            for (i = 0; i < iTemp; i++)
            {
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
            }
            string strTemp = reader.ReadString();
            Single fTemp = reader.ReadSingle();	//m_OldCutColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            string strDim = reader.ReadString();	//m_strDimenUnit
            Single fDim = reader.ReadSingle();	//m_fMMperPixle
            reader.ReadByte();		//m_OldDimenColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_bEnableOverlapPerm

            reader.ReadByte();		//LeadLineType//1.5 //ArrangeOrderL4

            // An unlabelled run of 15 values, floats with two bytes and a boolean among them,
            // skipped in written order; the matching run has 19 values in 1.8 and 22 in 1.9.
            reader.ReadSingle();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadBoolean();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();

            reader.ReadString();	//m_sDefaultKnife
            reader.ReadByte();		//m_MaterialColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_SrcType
            reader.ReadBoolean();	//m_UpdateView
            reader.ReadString();	//m_LastDirectory
            reader.ReadBoolean();	//m_GrpRelation
            reader.ReadString();	//m_SourceFile
            reader.ReadBoolean();	//m_EditTarget
            reader.ReadBoolean();	//m_DataFromClip
            reader.ReadBoolean();

            reader.ReadSingle();	//m_dCenterX
            reader.ReadSingle();	//m_dCenterY
            reader.ReadSingle();	//m_dCenterX_For_Kdib
            reader.ReadSingle();	//m_dCenterY_For_Kdib
            reader.ReadString();	//m_CompressMethod

            reader.ReadBoolean();	//m_bCompressMethod
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadString();	//m_SampleHostName
            reader.ReadBoolean();	//m_SampleMode
            reader.ReadString();	//m_SampleFile
            reader.ReadBoolean();	//m_sample4UpDown
            reader.ReadBoolean();	//m_sample4Fr2Back

            // Eight trailing flags here against three in the 1.2/1.3 layout; each takes one byte.
            reader.ReadBoolean();	//m_bPreForLoop
            reader.ReadBoolean();	//m_bAfterForLoop
            reader.ReadBoolean();	//m_bEnableSrot//1.5
            reader.ReadBoolean();	//m_bEnableTracer//1.5
            reader.ReadBoolean();	//m_bDynaCorner//1.5
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();

            reader.ReadInt32();		//m_iRepeatCnt
            reader.ReadBytes(21);	//m_pTraceShape，sizeof(CTraceShape) = 21

            iTemp = reader.ReadInt32();	//m_PointArr
            for (i = 0; i < iTemp; i++)
            {
                int iTemp2 = reader.ReadInt32();
                for (int j = 0; j < iTemp2; j++)
                {
                    reader.ReadInt32();
                }
                reader.ReadInt32();//pCPointArr,
            }
            int iTemp3 = reader.ReadInt32();	//m_XVarArr，m_XVarArr.CopyArray(LongitudeArr);	实际保存文件没有保存数据，3.x版本不知该字段有否使用
            for (i = 0; i < iTemp3; i++)
            {
                reader.ReadSingle();
            }
            int iTemp4 = reader.ReadInt32();	//m_YVarArr，m_YVarArr.CopyArray(LatitudeArr);
            for (i = 0; i < iTemp4; i++)
            {
                reader.ReadSingle();
            }
            int iTemp5 = reader.ReadInt32();	//m_PlotningPlots，保存该值时，值为0

        }

        /// <summary>
        /// Skips the 1.7 header: identical to the 1.4 layout up to the repeat count, then two more
        /// booleans, a 19-byte block instead of 21, and two counted lists of float triples before
        /// the final count.
        /// </summary>
        private void ReadFile_1_7(BinaryReader reader, string sVersion)
        {
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();          //CRect
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pBgImg
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pCanvas
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pSelectRect

            int i, j;
            int iTemp = reader.ReadInt32();		//m_strArrCutColor
            for (i = 0; i < iTemp; i++)
            {
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
            }
            string strTemp = reader.ReadString();
            Single fTemp = reader.ReadSingle();	//m_OldCutColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            string strDim = reader.ReadString();	//m_strDimenUnit
            Single fDim = reader.ReadSingle();	//m_fMMperPixle
            reader.ReadByte();		//m_OldDimenColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_bEnableOverlapPerm

            reader.ReadByte();		//LeadLineType//1.5 //ArrangeOrderL4

            reader.ReadSingle();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadBoolean();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();

            reader.ReadString();	//m_sDefaultKnife
            reader.ReadByte();		//m_MaterialColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_SrcType
            reader.ReadBoolean();	//m_UpdateView
            reader.ReadString();	//m_LastDirectory
            reader.ReadBoolean();	//m_GrpRelation
            reader.ReadString();	//m_SourceFile
            reader.ReadBoolean();	//m_EditTarget
            reader.ReadBoolean();	//m_DataFromClip
            reader.ReadBoolean();

            reader.ReadSingle();	//m_dCenterX
            reader.ReadSingle();	//m_dCenterY
            reader.ReadSingle();	//m_dCenterX_For_Kdib
            reader.ReadSingle();	//m_dCenterY_For_Kdib
            reader.ReadString();	//m_CompressMethod

            reader.ReadBoolean();	//m_bCompressMethod
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadString();	//m_SampleHostName
            reader.ReadBoolean();	//m_SampleMode
            reader.ReadString();	//m_SampleFile
            reader.ReadBoolean();	//m_sample4UpDown
            reader.ReadBoolean();	//m_sample4Fr2Back

            reader.ReadBoolean();	//m_bPreForLoop
            reader.ReadBoolean();	//m_bAfterForLoop
            reader.ReadBoolean();	//m_bEnableSrot//1.5
            reader.ReadBoolean();	//m_bEnableTracer//1.5
            reader.ReadBoolean();	//m_bDynaCorner//1.5
            reader.ReadBoolean();	//m_bEnableBridge//1.7
            reader.ReadBoolean();
            reader.ReadBoolean();

            reader.ReadInt32();		//m_iRepeatCnt
            reader.ReadBoolean();	//m_bEnableBridge;
            reader.ReadBoolean();	//m_bEnableCharge;
            reader.ReadBytes(19);	//m_pTraceShape，sizeof(CTraceShape) = 19

            iTemp = reader.ReadInt32();	//m_PointArr
            for (i = 0; i < iTemp; i++)
            {
                int iTemp2 = reader.ReadInt32();
                for (j = 0; j < iTemp2; j++)
                {
                    reader.ReadInt32();
                }
                reader.ReadInt32();//pCPointArr,
            }
            int iTemp3 = reader.ReadInt32();	//m_XVarArr，m_XVarArr.CopyArray(LongitudeArr);	实际保存文件没有保存数据，3.x版本不知该字段有否使用
            for (i = 0; i < iTemp3; i++)
            {
                reader.ReadSingle();
            }
            int iTemp4 = reader.ReadInt32();	//m_YVarArr，m_YVarArr.CopyArray(LatitudeArr);
            for (i = 0; i < iTemp4; i++)
            {
                reader.ReadSingle();
            }
            // Each entry is three floats, so a count of 4 skips 48 bytes; the x and dx lists have
            // separate counts read back to back.
            int iTemp5 = reader.ReadInt32();	//m_ConnectPath.x
            for (i = 0; i < iTemp5; i++)
            {
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
            }
            int iTemp6 = reader.ReadInt32();	//m_ConnectPath.dx
            for (i = 0; i < iTemp6; i++)
            {
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
            }
            int iTemp7 = reader.ReadInt32();	//m_PlotningPlots，保存该值时，值为0

        }

        /// <summary>
        /// Skips the 1.8 header. It matches the 1.7 layout except that the unlabelled run after the
        /// lead-line byte has 19 values and the raw block shrinks to 3 bytes.
        /// </summary>
        private void ReadFile_1_8(BinaryReader reader, string sVersion)
        {
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();          //CRect
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pBgImg
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pCanvas
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pSelectRect

            int i, j;
            int iTemp = reader.ReadInt32();		//m_strArrCutColor
            for (i = 0; i < iTemp; i++)
            {
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
            }
            string strTemp = reader.ReadString();
            Single fTemp = reader.ReadSingle();	//m_OldCutColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            string strDim = reader.ReadString();	//m_strDimenUnit
            Single fDim = reader.ReadSingle();	//m_fMMperPixle
            reader.ReadByte();		//m_OldDimenColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_bEnableOverlapPerm

            reader.ReadByte();		//LeadLineType//1.5 //ArrangeOrderL4

            // Four floats, a byte, eight floats, a boolean, a byte and four floats: three more
            // floats before the byte and one more after it than in 1.7.
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadBoolean();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();

            reader.ReadString();	//m_sDefaultKnife
            reader.ReadByte();		//m_MaterialColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_SrcType
            reader.ReadBoolean();	//m_UpdateView
            reader.ReadString();	//m_LastDirectory
            reader.ReadBoolean();	//m_GrpRelation
            reader.ReadString();	//m_SourceFile
            reader.ReadBoolean();	//m_EditTarget
            reader.ReadBoolean();	//m_DataFromClip
            reader.ReadBoolean();

            reader.ReadSingle();	//m_dCenterX
            reader.ReadSingle();	//m_dCenterY
            reader.ReadSingle();	//m_dCenterX_For_Kdib
            reader.ReadSingle();	//m_dCenterY_For_Kdib
            reader.ReadString();	//m_CompressMethod

            reader.ReadBoolean();	//m_bCompressMethod
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadString();	//m_SampleHostName
            reader.ReadBoolean();	//m_SampleMode
            reader.ReadString();	//m_SampleFile
            reader.ReadBoolean();	//m_sample4UpDown
            reader.ReadBoolean();	//m_sample4Fr2Back

            reader.ReadBoolean();	//m_bPreForLoop
            reader.ReadBoolean();	//m_bAfterForLoop
            reader.ReadBoolean();	//m_bEnableSrot//1.5
            reader.ReadBoolean();	//m_bEnableTracer//1.5
            reader.ReadBoolean();	//m_bDynaCorner//1.5
            reader.ReadBoolean();	//m_bEnableBridge//1.7
            reader.ReadBoolean();	//m_bSrotIn//1.8+
            reader.ReadBoolean();	//m_bSrotOut//1.8+
            reader.ReadInt32();		//m_iRepeatCnt
            reader.ReadBoolean();	//m_bEnableBridge;
            reader.ReadBoolean();	//m_bEnableCharge;
            reader.ReadBytes(3);	//m_pTraceShape，sizeof(CTraceShape) = 3

            iTemp = reader.ReadInt32();	//m_PointArr
            for (i = 0; i < iTemp; i++)
            {
                int iTemp2 = reader.ReadInt32();
                for (j = 0; j < iTemp2; j++)
                {
                    reader.ReadInt32();
                }
                reader.ReadInt32();//pCPointArr,
            }
            int iTemp3 = reader.ReadInt32();	//m_XVarArr，m_XVarArr.CopyArray(LongitudeArr);	实际保存文件没有保存数据，3.x版本不知该字段有否使用
            for (i = 0; i < iTemp3; i++)
            {
                reader.ReadSingle();
            }
            int iTemp4 = reader.ReadInt32();	//m_YVarArr，m_YVarArr.CopyArray(LatitudeArr);
            for (i = 0; i < iTemp4; i++)
            {
                reader.ReadSingle();
            }
            int iTemp5 = reader.ReadInt32();	//m_ConnectPath.x
            for (i = 0; i < iTemp5; i++)
            {
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
            }
            int iTemp6 = reader.ReadInt32();	//m_ConnectPath.dx
            for (i = 0; i < iTemp6; i++)
            {
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
            }
            int iTemp7 = reader.ReadInt32();	//m_PlotningPlots，保存该值时，值为0
        }

        /// <summary>
        /// Skips the header for 1.9 and 2.0. Relative to 1.8 the unlabelled run grows to 22 values
        /// and two Int32 values follow the bridge and charge flags where 1.8 had its raw block, so
        /// no fixed-size byte block is read.
        /// </summary>
        private void ReadFile_1_9(BinaryReader reader, string sVersion)
        {
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();          //CRect
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pBgImg
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pCanvas
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();		//m_pSelectRect

            int i, j;
            int iTemp = reader.ReadInt32();		//m_strArrCutColor
            for (i = 0; i < iTemp; i++)
            {
                reader.ReadByte();
                reader.ReadByte();
                reader.ReadByte();
            }
            string strTemp = reader.ReadString();
            Single fTemp = reader.ReadSingle();	//m_OldCutColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            string strDim = reader.ReadString();	//m_strDimenUnit
            Single fDim = reader.ReadSingle();	//m_fMMperPixle
            reader.ReadByte();		//m_OldDimenColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_bEnableOverlapPerm

            reader.ReadByte();		//LeadLineType//1.5 //ArrangeOrderL4

            // Five floats, a byte, ten floats, a boolean, a byte and four floats, in that exact
            // order.
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadBoolean();
            reader.ReadByte();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();
            reader.ReadSingle();

            reader.ReadString();	//m_sDefaultKnife
            reader.ReadByte();		//m_MaterialColor
            reader.ReadByte();
            reader.ReadByte();
            reader.ReadBoolean();	//m_SrcType
            reader.ReadBoolean();	//m_UpdateView
            reader.ReadString();	//m_LastDirectory
            reader.ReadBoolean();	//m_GrpRelation
            reader.ReadString();	//m_SourceFile
            reader.ReadBoolean();	//m_EditTarget
            reader.ReadBoolean();	//m_DataFromClip
            reader.ReadBoolean();

            reader.ReadSingle();	//m_dCenterX
            reader.ReadSingle();	//m_dCenterY
            reader.ReadSingle();	//m_dCenterX_For_Kdib
            reader.ReadSingle();	//m_dCenterY_For_Kdib
            reader.ReadString();	//m_CompressMethod

            reader.ReadBoolean();	//m_bCompressMethod
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadBoolean();
            reader.ReadString();	//m_SampleHostName
            reader.ReadBoolean();	//m_SampleMode
            reader.ReadString();	//m_SampleFile
            reader.ReadBoolean();	//m_sample4UpDown
            reader.ReadBoolean();	//m_sample4Fr2Back

            reader.ReadBoolean();	//m_bPreForLoop
            reader.ReadBoolean();	//m_bAfterForLoop
            reader.ReadBoolean();	//m_bEnableSrot//1.5
            reader.ReadBoolean();	//m_bEnableTracer//1.5
            reader.ReadBoolean();	//m_bDynaCorner//1.5
            reader.ReadBoolean();	//m_bEnableBridge//1.7
            reader.ReadBoolean();	//m_bSrotIn//1.8+
            reader.ReadBoolean();	//m_bSrotOut//1.8+

            reader.ReadInt32();		//m_iRepeatCnt
            reader.ReadBoolean();	//m_bEnableBridge;
            reader.ReadBoolean();	//m_bEnableCharge;
            reader.ReadInt32();		//m_iPlungeMode
            reader.ReadInt32();		//m_iBirdMode
            // The counted lists from here on have the same layout as in the 1.7 and 1.8 helpers.
            iTemp = reader.ReadInt32();	//m_PointArr

            for (i = 0; i < iTemp; i++)
            {
                int iTemp2 = reader.ReadInt32();
                for (j = 0; j < iTemp2; j++)
                {
                    reader.ReadInt32();
                }
                reader.ReadInt32();//pCPointArr,
            }
            int iTemp3 = reader.ReadInt32();	//m_XVarArr，m_XVarArr.CopyArray(LongitudeArr);	实际保存文件没有保存数据，3.x版本不知该字段有否使用
            for (i = 0; i < iTemp3; i++)
            {
                reader.ReadSingle();
            }
            int iTemp4 = reader.ReadInt32();	//m_YVarArr，m_YVarArr.CopyArray(LatitudeArr);
            for (i = 0; i < iTemp4; i++)
            {
                reader.ReadSingle();
            }
            int iTemp5 = reader.ReadInt32();	//m_ConnectPath.x
            for (i = 0; i < iTemp5; i++)
            {
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
            }
            int iTemp6 = reader.ReadInt32();	//m_ConnectPath.dx
            for (i = 0; i < iTemp6; i++)
            {
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
            }
            int iTemp7 = reader.ReadInt32();	//m_PlotningPlots，保存该值时，值为0
        }
        /// <summary>
        /// Reads one polyline record: ReadLineData first consumes the base properties and fills
        /// PointList, then every version but 1.0 adds a counted list of per-point entries, and 1.5
        /// to 1.7 add the repeat list. Any exception, including end of stream or an unknown type
        /// name, yields false, which ReadFile reports as -5.
        /// </summary>
        private bool ReadPolylineData(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!ReadLineData(reader, RealScaleX, RealScaleY, readFileVersion))
                {
                    return false;
                }

                if (readFileVersion != "1.0")
                {
                    int iCount = reader.ReadInt32();

                    for (int i = 0; i < iCount; i++)
                    {
                        // Each entry is three floats, one Int32 and three booleans, preceded only
                        // in 1.5 to 1.7 by a type name; a missed or extra read would shift every
                        // later entry.
                        BHTypes type = BHTypes.NormalPoint;
                        if (readFileVersion == "1.5"
                            || readFileVersion == "1.6"
                            || readFileVersion == "1.7")
                        {
                            string readType = reader.ReadString();
                            // The "Normal" spelling is mapped so Enum.Parse finds the NormalPoint
                            // member; Enum.Parse throws for any other name BHTypes lacks, and the
                            // catch below turns that into false.
                            if (readType == "Normal")//两个版本笔误
                            {
                                readType = "NormalPoint";
                            }
                            type = (BHTypes)Enum.Parse(typeof(BHTypes), readType);//篆刻线
                        }
                        reader.ReadSingle();
                        reader.ReadSingle();
                        reader.ReadSingle();

                        reader.ReadInt32();
                        reader.ReadBoolean();
                        reader.ReadBoolean();
                        reader.ReadBoolean();
                    }
                    //1.6三维信息
                    //3个数字信息
                    if (readFileVersion == "1.5"
                        || readFileVersion == "1.6"
                        || readFileVersion == "1.7")
                    {
                        // Cleared first so the list reflects only this record; each entry is two
                        // Int32 values, so a count of 3 consumes 24 bytes after the count.
                        RepeatComList.Clear();
                        iCount = reader.ReadInt32();
                        for (int i = 0; i < iCount; i++)
                        {
                            int iComID = reader.ReadInt32();
                            int iPlotNum = reader.ReadInt32();
                            RepeatComList.Add(new KeyValuePair<int, int>(iComID, iPlotNum));
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the base properties, then the record's points as pairs of floats: X is multiplied
        /// by RealScaleX and Y by the negated RealScaleY, so a stored (100, 50) at scale 0.1
        /// becomes (10, -5). A negative count reads no points.
        /// </summary>
        private bool ReadLineData(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!ReadBaseProperty(reader, readFileVersion))
                {
                    return false;
                }

                // Cleared before reading so a previous polyline's points never mix with this
                // one's; if a read fails midway, the list keeps the points read so far.
                PointList.Clear();
                int iCount = reader.ReadInt32();
                for (int i = 0; i < iCount; i++)
                {
                    float x = (reader.ReadSingle() * RealScaleX);
                    float y = (-reader.ReadSingle() * RealScaleY);
                    PointF point = new PointF(x, y);
                    PointList.Add(point);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Consumes an image record: base properties and rectangle, a length-prefixed block of
        /// pixel bytes, and for versions after 1.1 a tail of seven Int32 values and four floats.
        /// Nothing is kept; success only means the reader now sits at the next record.
        /// </summary>
        private bool ReadImageData(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!ReadRectangleFile(reader, RealScaleX, RealScaleY, readFileVersion))
                {
                    return false;
                }

                int ImgSize = reader.ReadInt32();
                // ReadBytes returns fewer bytes instead of throwing when the stream ends early, so
                // a truncated image fails only at a later read; a negative size throws and becomes
                // false.
                byte[] pxlByteArr = reader.ReadBytes(ImgSize);

                if (readFileVersion != "1.0" && readFileVersion != "1.1")
                {
                    reader.ReadInt32();//ImgSizeX
                    reader.ReadInt32(); //ImgSizeY

                    reader.ReadSingle();
                    reader.ReadSingle();

                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt32(); //iReplaceValue

                    reader.ReadSingle();
                    reader.ReadSingle();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the base properties and then four rectangle floats, all discarded; only image
        /// records come through here.
        /// </summary>
        private bool ReadRectangleFile(BinaryReader reader, float RealScaleX, float RealScaleY, string readFileVersion)
        {
            try
            {
                if (!ReadBaseProperty(reader, readFileVersion))
                {
                    return false;
                }
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
                reader.ReadSingle();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pen color of the most recent polyline, set by ReadBaseProperty and copied by ReadFile
        /// into the stitch block and ColorList; image records leave it untouched.
        /// </summary>
        Color PenColor;

        /// <summary>
        /// Reads the property block that opens every shape: pen width and RGB, brush size and RGB,
        /// two booleans, an Int32, and a counted list of 16-byte per-point entries of two Int32 and
        /// two floats. Only the pen color is kept, and only for polylines.
        /// </summary>
        private bool ReadBaseProperty(BinaryReader reader, string readFileVersion)
        {
            try
            {
                //线、圆
                //Pen
                int iWidth = reader.ReadInt32();
                byte R;
                byte G;
                byte B;
                R = reader.ReadByte();
                G = reader.ReadByte();
                B = reader.ReadByte();
                // Relies on ReadFile setting ShapeName before calling the shape reader; alpha is
                // fixed at 255, so the color is always opaque.
                if(ShapeName == "shapePolyline")
                    PenColor = Color.FromArgb(255, (int)R, (int)G, (int)B);
                //Brush
                int iBrushSize = reader.ReadInt32();
                // The brush bytes reuse R, G and B, which is harmless because PenColor was already
                // built from the pen bytes.
                R = reader.ReadByte();
                G = reader.ReadByte();
                B = reader.ReadByte();

                //Protected const Bool bSolidLine
                reader.ReadBoolean();
                reader.ReadBoolean();
                reader.ReadInt32();

                //多边形
                //TRAIL_TYPE Property
                int iPoints = reader.ReadInt32();
                // A count of 2 consumes 32 bytes after the count; a negative count reads nothing.
                for (int i = 0; i < iPoints; i++)
                {
                    reader.ReadInt32();	//pt.ColorId
                    reader.ReadInt32(); //pt.NearPathID
                    reader.ReadSingle();//pt.CornerAngle
                    reader.ReadSingle();//pt.CornerAngle

                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        //===============================================================
        //Function：畫出FullView, NDB Buffer和FRAM Buffer的預覽圖
        //Input:
        //                     Width-點陣圖寬度;Height-點陣圖高度
        //return: 結果點陣圖
        //===============================================================
        public override Bitmap DrawStitchBitmap(int Width, int Height)
        {
            // Renders filled regions, then stitch lines, then dots on a white bitmap of the
            // requested size, fitting the MinXY to MaxXY box with a 5-pixel margin on each side
            // and one scale for both axes. Any exception returns null instead of a bitmap.
            try
            {
                float ZoomPixelPerM = 1.0f;
                float ZoomWidth = 1.0f;
                float ZoomHeight = 1.0f;
                // The box comes from the integer MinXY and MaxXY; a zero extent, as for a single
                // point or a straight horizontal or vertical line, is raised to 1 so the divisions
                // below stay finite.
                float fWidth = this.MaxXY.X - this.MinXY.X;
                float fHeight = this.MaxXY.Y - this.MinXY.Y;

                if (fWidth == 0)
                {
                    fWidth = 1;
                }
                if (fHeight == 0)
                {
                    fHeight = 1;
                }


                if (fWidth > 0)
                {
                    ZoomWidth = ((float)Width - 10.0f) / fWidth;
                }
                if (ZoomHeight > 0)
                {
                    ZoomHeight = ((float)Height - 10.0f) / fHeight;
                }
                // The smaller zoom wins so the whole box fits: a 410 by 110 bitmap with a 200 by
                // 100 box gives ZoomWidth (410-10)/200 = 2 and ZoomHeight (110-10)/100 = 1, so 1
                // pixel per unit is used and the drawing has spare room left and right.
                if (ZoomHeight < ZoomWidth)
                {
                    ZoomPixelPerM = ZoomHeight;
                }
                else
                {
                    ZoomPixelPerM = ZoomWidth;
                }
                // The origin puts the box centre on the bitmap centre. Points carry negated Y, so
                // the larger file Y ends up at the top. With MinXY (0,0), MaxXY (200,100), zoom 1
                // and a 410 by 110 bitmap the origin is (105, 105), so point (200, -100) lands at
                // (305, 5) and (0, 0) at (105, 105).
                PointF ptOrigin = new PointF((Width - (MaxXY.X + MinXY.X) * ZoomPixelPerM) * 0.5f,
                    (Height + (MaxXY.Y + MinXY.Y) * ZoomPixelPerM) * 0.5f);

                // The caller receives the bitmap and owns it; the graphics, pen and last brush are
                // disposed here before returning.
                Bitmap bitmap = new Bitmap(Width, Height);
                Graphics graph = System.Drawing.Graphics.FromImage(bitmap);
                graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                graph.Clear(Color.White);

                PointF pt1 = new PointF(0, 0);
                PointF pt2 = new PointF(0, 0);
                Pen pen = new Pen(Color.Black);
                SolidBrush ColorBrush = new System.Drawing.SolidBrush(Color.White);
				
				//fill color
                for (int iRegionIndex = 0; iRegionIndex < RegionDataList.Count; iRegionIndex++)
                {
                    // Each entry of the inherited RegionDataList is a list of point loops: the
                    // first loop becomes the region and each later loop is excluded from it, so a
                    // loop inside the first becomes a hole. RegionColorList needs an entry at the
                    // same index, or the exception makes the method return null.
                    GraphicsPath path = new GraphicsPath();
                    Region region = new Region();

                    List<List<PointF>> onePointList = RegionDataList[iRegionIndex];

                    for (int iLoopIndex = 0; iLoopIndex < onePointList.Count; iLoopIndex++)
                    {
                        // Reset so each loop becomes a path on its own rather than accumulating
                        // the earlier loops of the region.
                        path.Reset();
                        List<PointF> onePointLoop = onePointList[iLoopIndex];
                        PointF[] points = new PointF[onePointLoop.Count];
                        for (int iPointIndex = 0; iPointIndex < onePointLoop.Count; iPointIndex++)
                        {
                            points[iPointIndex].X = onePointLoop[iPointIndex].X * ZoomPixelPerM + ptOrigin.X;
                            points[iPointIndex].Y = onePointLoop[iPointIndex].Y * ZoomPixelPerM + ptOrigin.Y;
                        }

                        path.AddLines(points);

                        if (iLoopIndex == 0)
                        {
                            region = new Region(path);
                        }
                        else
                        {
                            region.Exclude(path);
                        }
                    }

         
                    ColorBrush = new System.Drawing.SolidBrush(RegionColorList[iRegionIndex]);
                    graph.FillRegion(ColorBrush, region);
                    region.Dispose();
                    path.Dispose();
                }



                // Stitch blocks are drawn after the fills so lines sit on top. The first point of
                // a block only sets the pen position; each later point moves it and draws a
                // segment only when its Code is Sewing or Cutting, so other codes leave a gap
                // without breaking the chain.
                for (int iBlock = 0; iBlock < StitchBlockList.Count; iBlock++)
                {
                    clsStitchBlock block = StitchBlockList[iBlock];
                    // The pen takes the block's stored RGB at full opacity and keeps the last
                    // block's color afterwards, which the dot outlines below then use.
                    pen.Color = System.Drawing.Color.FromArgb(255, (int)block.colorR,
                        (int)block.colorG, (int)block.colorB);

                    for (int iPath = 0; iPath < block.StitchPath.Count; iPath++)
                    {
                        clsStitchPoint pt = block.StitchPath[iPath];
                        if (iPath == 0)
                        {
                            pt1.X = pt.Pt.X * ZoomPixelPerM + ptOrigin.X;
                            pt1.Y = pt.Pt.Y * ZoomPixelPerM + ptOrigin.Y;
                        }
                        else
                        {
                            pt2.X = pt.Pt.X * ZoomPixelPerM + ptOrigin.X;
                            pt2.Y = pt.Pt.Y * ZoomPixelPerM + ptOrigin.Y;
                            if (pt.Code == CodeTypes.Sewing || pt.Code == CodeTypes.Cutting)
                            {
                                graph.DrawLine(pen, pt1, pt2);
                            }
                            pt1 = pt2;
                        }
                    }
                }

                // Dots are drawn last as 4-pixel circles centred on each point. When DotColorList
                // is shorter than DotList, the fill keeps the brush's last color, which is the
                // previous dot's, the last region's, or white, and the outline uses the pen's
                // current color.
                for (int iPointIndex = 0; iPointIndex < DotList.Count; iPointIndex++)
                {
                    pt1.X = DotList[iPointIndex].X * ZoomPixelPerM + ptOrigin.X;
                    pt1.Y = DotList[iPointIndex].Y * ZoomPixelPerM + ptOrigin.Y;
                    if (iPointIndex < DotColorList.Count)
                    {
                        ColorBrush.Color = DotColorList[iPointIndex];
                    }
                    graph.FillEllipse(ColorBrush, pt1.X - 2, pt1.Y - 2, 4, 4);
                    graph.DrawEllipse(pen, pt1.X - 2, pt1.Y - 2, 4, 4);
                }


                pen.Dispose();
                ColorBrush.Dispose();
                graph.Dispose();
                return bitmap;
            }
            catch
            {
                // Any failure yields null rather than a partly drawn bitmap, so callers must check
                // for null.
                return null;
            }
        }

        /// <summary>
        /// 找到路线的最大前进长度和最大后退长度
        /// </summary>
        /// <param name="MaxForward"></param>
        /// <param name="MaxBackward"></param>
        public void GetMaxForwardBackwardLength(out float MaxForward, out float MaxBackward)
        {
            // Scans consecutive X steps of PointList: the largest positive step is the forward
            // length and the most negative step, sign-flipped, the backward length. X values 0,
            // 10, 5, 30 give steps 10, -5, 25, so forward is 25 and backward 5. Fewer than two
            // points leave both at 0, and Y plays no part.
            MaxForward = 0;
            MaxBackward = 0;
            for(int i=1;i<PointList.Count;i++)
            {
                float len = PointList[i].X - PointList[i-1].X;
                if(len>MaxForward)
                {
                    MaxForward = len;
                }
                else if(len<MaxBackward)
                {
                    MaxBackward = len;
                }

            }
            // Flipped so both outputs are non-negative magnitudes that ReadFile can compare with
            // Math.Max.
            MaxBackward = -MaxBackward;
        }
    }
}
