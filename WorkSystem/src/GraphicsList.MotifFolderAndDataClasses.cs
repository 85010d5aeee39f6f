/*
 * Loads motif shapes from .mtf files into clsMotifData records, and declares small data holders
 * for marks, polygon points, segments, branches, font design and letter blocks.
 * GetMotifDataFromFolder scans two folders and calls GetMotifFileData for each file.
 * GetMotifFileData opens the file, checks its header with WorkArea.ReadMotifFileHead using a key
 * built from the file extension, then passes the open reader to ReadMotifFileData.
 * ReadMotifFileData parses the lines through shapeMotifLines, takes their point list and derives a
 * bounding rectangle centred on the origin. Failures are either reported in message boxes or
 * swallowed, so callers judge success by a null result or an empty point list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    public partial class GraphicsList
    {
        internal static Color colorEmboss = Color.FromArgb(187, 164, 255);
        internal static Color colorEngrave = Color.FromArgb(102, 102, 255);

        internal class clsMarkRegionData
        {
            /// <summary>
            /// Stays -1 until a caller assigns an index.
            /// </summary>
            public int MarkPtIdx = -1;
            /// <summary>
            /// Each inner list holds the points of one region outline.
            /// </summary>
            public List<List<PointF>> RegionPtsList = new List<List<PointF>>();
            public clsMarkRegionData()
            {
                ;
            }
        }

        internal class clsMarkPoint
        {
            public PointF MarkPoint;
            /// <summary>
            /// New marks default to the Cut region type.
            /// </summary>
            public RegionTypes MarkType = RegionTypes.Cut;
            public clsMarkPoint()
            {
                ;
            }
        }
        private class clsInterSegment
        {
            public Point P1, P2;
            /// <summary>
            /// All three check flags start false, so a new segment starts out needing no check.
            /// </summary>
            public bool bNeedCheck = false;
            public bool bCheckedSmall = false;
            public bool bCheckedLarge = false;
            public clsInterSegment()
            {
                ;
            }
        }
        internal class clsPolyPoint
        {
            public Point Pt;
            /// <summary>
            /// Set explicitly here, although a bool field would already default to false.
            /// </summary>
            public bool bFlag;
            public clsPolyPoint()
            {
                bFlag = false;
            }
        }
        private class clsBranchPoint
        {
            public Point Pt;
            public int BranchNum;
            public clsBranchPoint()
            {
                ;
            }
        }

        //---(MotifMgr)--
        internal List<clsMotifData> GetMotifDataFromFolder(string MotifFolder, string myMotifFolder, float UnitRealScaleX, float UnitRealScaleY)
        {
            // The wait cursor stays up for both folder scans and is reset to Arrow after the try
            // block, including when the catch has swallowed an error.
            Cursor.Current = Cursors.WaitCursor;
            List<clsMotifData> allData = new List<clsMotifData>();
            try
            {
                // A missing first folder is reported, but the scan still goes on to the second
                // folder.
                if (Directory.Exists(MotifFolder))
                {
                    String[] vFiles = Directory.GetFiles(MotifFolder, "*.mtf");
                    for (int i = 0; i < vFiles.Length; i++)
                    {
                        if (File.Exists(vFiles[i]))
                        {
                            clsMotifData mData = new clsMotifData();
                            // GetMotifFileData can return null on a header mismatch; such a file
                            // is skipped and the scan goes on.
                            mData = GetMotifFileData(vFiles[i], UnitRealScaleX, UnitRealScaleY);
                            if (mData != null && mData.PointList.Count > 0)
                            {
                                String Key = vFiles[i];
                                // Keeps only the part after the last backslash, so "C:\m\a.mtf"
                                // becomes "a.mtf". When the last backslash is at index 0 or there
                                // is none, the full string is kept.
                                int nn = Key.LastIndexOf("\\");
                                if (nn > 0)
                                    Key = Key.Substring(nn + 1, Key.Length - nn - 1);
                                mData.MotifName = Key;
                                // Motifs from the first folder are tagged 0, and motifs from the
                                // second folder are tagged 1 below.
                                mData.MotifType = 0;
                                allData.Add(mData);
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("The Folder : \"" + MotifFolder + "\" does not exist !!");
                 }

                // A missing second folder is skipped with no message.
                if (Directory.Exists(myMotifFolder))
                {
                    String[] vFiles = Directory.GetFiles(myMotifFolder, "*.mtf");
                    for (int i = 0; i < vFiles.Length; i++)
                    {
                        if (File.Exists(vFiles[i]))
                        {
                            clsMotifData mData = new clsMotifData();
                            mData = GetMotifFileData(vFiles[i], UnitRealScaleX, UnitRealScaleY);
                            if (mData != null && mData.PointList.Count > 0)
                            {
                                String Key = vFiles[i];
                                int nn = Key.LastIndexOf("\\");
                                if (nn > 0)
                                    Key = Key.Substring(nn + 1, Key.Length - nn - 1);
                                mData.MotifName = Key;
                                mData.MotifType = 1;
                                allData.Add(mData);
                            }
                        }
                    }
                }

            }
            catch
            {
                // Any exception ends both scans, and the motifs collected up to that point are
                // still returned.
                ;
            }
            Cursor.Current = Cursors.Arrow;
            return allData;
        }
        public clsMotifData GetMotifFileData(string FileName, float UnitRealScaleX, float UnitRealScaleY)
        {
            // A name with no dot returns this empty record without opening the file.
            clsMotifData mData = new clsMotifData();
            FileStream fileStream1 = null;
            try
            {
                int nn;
                String myExt;

                nn = FileName.LastIndexOf('.');
                if (nn >= 0)
                {
                    // For "a.mtf" this gives "mtf", which is then lowercased into the header key,
                    // so the extension's case does not matter.
                    myExt = FileName.Substring(nn + 1, FileName.Length - nn - 1);
                }
                else
                    return mData;

                String MotifFileKey = "IXNORIO:" + myExt.ToLower();

                fileStream1 = File.OpenRead(FileName);
                BinaryReader br = new BinaryReader(fileStream1);
                String ver = WorkArea.ReadMotifFileHead(br, MotifFileKey);
                // An empty version string means the header did not match. Null is returned here,
                // unlike the other failures, so callers must test for null.
                if (ver == "")
                {
                    br.Close();
                    return null;
                }

                mData = ReadMotifFileData(br, UnitRealScaleX, UnitRealScaleY, ver);
                // A file that parses to no points is reported, but the empty record is still
                // returned.
                if (mData.PointList.Count == 0)
                {
                    MessageBox.Show("This file format is incorrect !", "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }

                br.Close();
                fileStream1.Close();
            }
            catch (Exception Ex)
            {
                // The record returned after an exception is either the empty initial one or the
                // one already parsed.
                MessageBox.Show("Exception:" + Ex.Message, "GetMotifFileData Error");
                if (fileStream1 != null)
                    fileStream1.Close();
            }
            return mData;
        }
        internal clsMotifData ReadMotifFileData(BinaryReader reader, float RealScaleX, float RealScaleY, String sVersion)
        {
            clsMotifData mData = new clsMotifData();
            try
            {
                // X bounds start at extreme values, but Y bounds start at 0, so the Y range always
                // contains 0. For example, Y values from 2 to 5 give MinY 0 and MaxY 5.
                float MinX = 999999f, MinY = 0, MaxX = -999999f, MaxY = 0;
                // The stream must next hold an Int32. When it is zero or negative, no lines are
                // read and an empty record is returned.
                if (reader.ReadInt32() > 0)
                {
                    shapeMotifLines tMotifLines = new shapeMotifLines();
                    if (tMotifLines.ReadMTFFile(reader, RealScaleX, RealScaleY, sVersion))
                    {
                        // NewSizeData runs on the parsed lines before the point list is taken from
                        // them.
                        tMotifLines.NewSizeData();
                        mData.PointList = tMotifLines.GetPointList(true);
                        if (mData.PointList.Count > 0)
                        {
                            for (int i = 0; i < mData.PointList.Count; i++)
                            {
                                PointF Pt = mData.PointList[i];

                                if (MinX > Pt.X)
                                    MinX = Pt.X;

                                if (MinY > Pt.Y)
                                    MinY = Pt.Y;

                                if (MaxX < Pt.X)
                                    MaxX = Pt.X;

                                if (MaxY < Pt.Y)
                                    MaxY = Pt.Y;
                            }
                            // The half-width is the larger absolute X extent. For example, MinX -3
                            // and MaxX 5 give tMinX -5, so the rectangle spans -5 to 5.
                            float tMinX = 0 - Math.Abs(MinX);
                            if (Math.Abs(MaxX) > Math.Abs(MinX))
                                tMinX = 0 - Math.Abs(MaxX);

                            float tMinY = 0 - Math.Abs(MinY);
                            if (Math.Abs(MaxY) > Math.Abs(MinY))
                                tMinY = 0 - Math.Abs(MaxY);

                            // Width and height are twice the half-extents, so the rectangle is
                            // symmetric about the origin even when the points are not.
                            mData.RectSize = new RectangleF(tMinX, tMinY, -tMinX * 2.0f, -tMinY * 2.0f);

                        }
                    }
                }
            }
            catch
            {
                // Clearing the list makes any read failure look like an empty motif, which the
                // callers treat as a file to reject.
                mData.PointList.Clear();
            }
            return mData;
        }
    }

    //<-(MotifMgr)--

    public class clsFontDesignerData
    {
        public GraphicShape Skeleton;
        /// <summary>
        /// The skeleton starts marked deleted, while IsBlockDeleted starts false.
        /// </summary>
        public bool IsSkeletonDeleted = true;        
        public shapeFontBlock DesignData;
        public bool IsBlockDeleted;      
        
        public clsFontDesignerData()
        {
            ;
        }
    }

    public class clsLetterBlockData
    {
        public int BlockType;
        public List<PointF> BlockPts;
        public List<PointF> SkeletonPts;

        /// <summary>
        /// Both point lists start empty rather than null, so callers can add points without
        /// checking.
        /// </summary>
        public clsLetterBlockData()
        {
            BlockType = 0;
            BlockPts = new List<PointF>();
            SkeletonPts = new List<PointF>();
        }
    }
}
