/*
 * Loads a motif-line file into the stitch model shared through FileManager, so it can be shown and
 * handled like a stitch design. ReadFile checks an identifier string and a version string. It then
 * hands the reader to shapeMotifLines to parse the curves. From the parsed shape it builds two
 * stitch blocks: a horizontal baseline under the shape, then the shape's own point path. Colors,
 * bounds and the two end-point markers are stored in the inherited lists and fields.
 */
using CommonLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WorkSystem
{
    public class MTFFile : FileManager
    {
        #region const fields
        /// <summary>
        /// ReadFile compares this against the first length-prefixed string in the file and returns
        /// -2 for any other value.
        /// </summary>
        private string FileID = "IXNORIO:mtf";
        #endregion const fields


        #region public methods
        /// <summary>
        /// Returns 0 on success or when the file holds no curves, -1 for an empty file or any
        /// exception, -2 for a wrong identifier and -3 for an unsupported version.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            int colorNo = 0;
            FileStream fs = null;
            try
            {
                fs = File.OpenRead(FileName);
                BinaryReader br = new BinaryReader(fs);

                // PeekChar returns -1 at end of stream, so an empty file fails here; a file whose
                // first character decodes as 0 is rejected the same way.
                if (br.PeekChar() < 1)
                {
                    MessageBox.Show("The file is empty !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Closing the BinaryReader also closes fs, so these early returns leave no
                    // open handle.
                    br.Close();
                    return -1;
                }
                else
                {
                    string fileId = br.ReadString();
                    if (fileId != this.FileID)
                    {
                        MessageBox.Show("The file format is not available !", "Open Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        br.Close();
                        return -2;
                    }
                }

                // Only the exact string "1.0" is accepted; the same string is passed on to
                // ReadMTFFile below.
                string version = br.ReadString();
                if (version != "1.0")
                {
                    string msgTitle = "Error", msg = "The file format is not available !!";
                    // Each message falls back to the built-in English text when no language is
                    // loaded or the lookup returns an empty string.
                    if (Settings.curLanguage != null)
                    {
                        string msgbuf = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        msgTitle = (msgbuf == "") ? msgTitle : msgbuf;

                        msgbuf = Settings.curLanguage.ApplyMessage("Msg_NoSupportFormat");
                        msg = (msgbuf == "") ? msg : msgbuf;
                    }
                    MessageBox.Show(msg, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    br.Close();
                    return -3;
                }

                // A count of zero or less skips all model building, and the method still returns
                // 0.
                int CurveCount = br.ReadInt32();
                if (CurveCount > 0)
                {
                    shapeMotifLines smFlowerLines = new shapeMotifLines();
                    // ReadMTFFile reads the rest of the stream at scale 1.0 on both axes; when it
                    // returns false nothing is added to any list.
                    if (smFlowerLines.ReadMTFFile(br, 1.0f, 1.0f, version))
                    {
                        // NewSizeData is called before SizeRectangle is read below, because the
                        // baseline and bounds are derived from that rectangle.
                        smFlowerLines.NewSizeData();
                        clsStitchBlock sb = new clsStitchBlock();
                        // The baseline runs at y = 0 from 20 units left of the shape to 20 units
                        // right of it; for a shape with X = 100 and Width = 50 it spans 80 to 170.
                        clsStitchPoint pt = new clsStitchPoint(CodeTypes.STITCH, smFlowerLines.SizeRectangle.X - 20.0f, 0.0f);
                        sb.StitchPath.Add(pt);
                        clsStitchPoint endPt = new clsStitchPoint(CodeTypes.STITCH, smFlowerLines.SizeRectangle.X + smFlowerLines.SizeRectangle.Width + 20.0f, 0.0f);
                        sb.StitchPath.Add(endPt);
                        sb.StartCoord = pt.Pt;
                        sb.colorR = System.Drawing.Color.Salmon.R;
                        sb.colorG = System.Drawing.Color.Salmon.G;
                        sb.colorB = System.Drawing.Color.Salmon.B;
                        sb.ColorId = 0;
                        StitchBlockList.Add(sb);
                        clsColorData cd = new clsColorData();
                        cd.R = System.Drawing.Color.Salmon.R;
                        cd.G = System.Drawing.Color.Salmon.G;
                        cd.B = System.Drawing.Color.Salmon.B;
                        ColorList.Add(cd);

                        clsStitchBlock sb1 = new clsStitchBlock();
                        // Each returned point becomes one stitch, and StitchNum and StitchCount
                        // are set to the number of points.
                        List<PointF> pts = smFlowerLines.GetPointList(true);
                        if (pts.Count > 0)
                        {
                            for (int i = 0; i < pts.Count; i++)
                            {
                                clsStitchPoint stitchPt = new clsStitchPoint(pts[i]);
                                sb1.StitchPath.Add(stitchPt);
                            }
                            sb1.StartCoord = pts[0];
                            sb1.colorR = smFlowerLines.PenColor.R;
                            sb1.colorG = smFlowerLines.PenColor.G;
                            sb1.colorB = smFlowerLines.PenColor.B;
                            sb1.ColorId = 1;
                            sb1.StitchNum = pts.Count;
                            StitchBlockList.Add(sb1);

                            cd = new clsColorData();
                            cd.R = smFlowerLines.PenColor.R;
                            cd.G = smFlowerLines.PenColor.G;
                            cd.B = smFlowerLines.PenColor.B;
                            ColorList.Add(cd);

                            this.StitchCount = pts.Count;
                            // Y is negated, so the top and bottom swap: with Y = 10 and Height =
                            // 30, MinXY.Y is -40 and MaxXY.Y is -10.
                            MinXY = new System.Drawing.Point((int)smFlowerLines.SizeRectangle.X, -(int)(smFlowerLines.SizeRectangle.Y + smFlowerLines.SizeRectangle.Height));
                            MaxXY = new System.Drawing.Point((int)(smFlowerLines.SizeRectangle.X + smFlowerLines.SizeRectangle.Width), -(int)(smFlowerLines.SizeRectangle.Y));
                        }
                        // The first and last path points are marked in yellow and red; DotList and
                        // DotColorList are filled in step so index i of one matches index i of the
                        // other.
                        this.DotList.Add(pts[0]);
                        this.DotList.Add(pts[pts.Count - 1]);
                        this.DotColorList.Add(System.Drawing.Color.Yellow);
                        this.DotColorList.Add(System.Drawing.Color.Red);
                    }
                }
                fs.Close();
                return colorNo;
            }
            catch (Exception ex)
            {
                // Any read error ends here, and -1 is returned after the stream is closed.
                MessageBox.Show("Exception:" + ex.Message, "MTF.ReadFile Error");
                if (fs != null)
                {
                    fs.Close();
                }
                return -1;
            }
        }
        #endregion public methods

    }
}
