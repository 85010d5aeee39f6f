/*
 * Reads a marking file that has a versioned header followed by three sections: polylines, images
 * and regions, each starting with an Int32 count. Each polyline becomes one stitch block, with
 * every point a stitch point and the block coloured by the shape's pen. Images are parsed and then
 * discarded. Regions become ring lists in RegionDataList, with colours chosen by region type. The
 * bounds are set here directly instead of through GetSizeRange, and the design is not recentred.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using CommonLib;

namespace WorkSystem
{
    public class MKFFile : FileManager
    {
        /// <summary>
        /// Identifier passed to WorkArea.ReadMarkFileHead along with the reader.
        /// </summary>
        private string FileID = "IXNORIO:mkf";

        /// <summary>
        /// Returns 0 on success, -1 when the header gives no version or anything throws, and -2
        /// when an image entry fails to read.
        /// </summary>
        public override int ReadFile(string FileName)
        {
            int iReturn = 0;
            FileStream iStream = null;
            try
            {
                iStream = File.OpenRead(FileName);
                BinaryReader readf = new BinaryReader(iStream);

                // An empty version from the header reader ends the read before any section is
                // parsed.
                string Version = WorkArea.ReadMarkFileHead(readf, FileID);
                if (Version == "")
                {
                    readf.Close();
                    return -1;
                }
                // Sentinels for the bounding box. If no shape gives points they remain, giving
                // MinXY (999999, 999999) and MaxXY (-999999, -999999).
                float minX = 999999;
                float minY = 999999;
                float maxX = -999999;
                float maxY = -999999;
                //读取切割笔画数据
                int count = readf.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    shapePolyline curShape = new shapePolyline();

                    // Shapes that fail to read or have no points add nothing, and the loop moves
                    // on to the next one.
                    if (curShape.ReadMKFFile(readf, 1, 1, Version))
                    {
                        curShape.NewSizeData();
                        clsStitchBlock stitchBlock = new clsStitchBlock();
                        List<PointF> pointList = curShape.GetPointList(true);
                        if (pointList.Count > 0)
                        {
                            for (int j = 0; j < pointList.Count; j++)
                            {
                                PointF pointInfo = pointList[j];
                                clsStitchPoint subInfo = new clsStitchPoint(pointInfo);
                                stitchBlock.StitchPath.Add(subInfo);
                                if (minX > pointInfo.X)
                                    minX = pointInfo.X;
                                if (minY > pointInfo.Y)
                                    minY = pointInfo.Y;
                                if (maxX < pointInfo.X)
                                    maxX = pointInfo.X;
                                if (maxY < pointInfo.Y)
                                    maxY = pointInfo.Y;
                            }
                            stitchBlock.StartCoord = pointList[0];
                            stitchBlock.colorR = curShape.PenColor.R;
                            stitchBlock.colorG = curShape.PenColor.G;
                            stitchBlock.colorB = curShape.PenColor.B;
                            // Every block uses ColorId 0 and carries its own RGB from the pen.
                            stitchBlock.ColorId = 0;
                            stitchBlock.StitchNum = pointList.Count;
                            StitchBlockList.Add(stitchBlock);

                            // ColorList gets a single entry, from the first shape, and only when
                            // that shape read successfully and had points.
                            if (i == 0)
                            {
                                clsColorData ColorData = new clsColorData();
                                ColorData.R = curShape.PenColor.R;
                                ColorData.G = curShape.PenColor.G;
                                ColorData.B = curShape.PenColor.B;
                                ColorList.Add(ColorData);
                            }
                            StitchCount += pointList.Count;
                        }
                    }
                }

                // Y is negated for the stored bounds, which swaps min and max: points with Y from
                // 2 to 10 give MinXY.Y -10 and MaxXY.Y -2.
                MinXY = new Point((int)minX, -(int)maxY);
                MaxXY = new Point((int)maxX, -(int)minY);

                //读取图案数据
                count = readf.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    shapeImage curImage =  new shapeImage();
                    // A failed image stops the whole read with a localised error message. English
                    // text is the fallback when no language is loaded or a lookup returns empty.
                    if (!curImage.ReadSpecialFile(readf, 1, 1, Version))
                    {
                        string msgTitle = "Error";
                        string info = "The file format is not available !!";
                        if (Settings.curLanguage != null)
                        {
                            string vtitle = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                            msgTitle = vtitle == "" ? msgTitle : vtitle;
                            vtitle = Settings.curLanguage.ApplyMessage("Msg_NoSupportFormat");
                            info = vtitle == "" ? info : vtitle;
                        }
                        MessageBox.Show(info, msgTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        iStream.Close();
                        return -2;
                    }
                }

                //读取区域数据
                count = readf.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    // Two floats per region are read and not used.
                    readf.ReadSingle();
                    readf.ReadSingle();
                    RegionTypes iRegionType = (RegionTypes)readf.ReadInt32();
                    int regionCount = readf.ReadInt32();
                    List<List<PointF>> dataList = new List<List<PointF>>();
                    for (int j = 0; j < regionCount; j++)
                    {
                        int subCount = readf.ReadInt32();
                        List<PointF> subList = new List<PointF>();
                        for (int t = 0; t < subCount; t++)
                        {
                            float fX = readf.ReadSingle();
                            // Region Y is negated as it is read, and each ring is one list in the
                            // region's entry.
                            float fY = -readf.ReadSingle();
                            PointF dataPoint = new PointF(fX, fY);
                            subList.Add(dataPoint);
                        }
                        dataList.Add(subList);
                    }
                    RegionDataList.Add(dataList);
                    // Emboss and engrave regions take their colours from GraphicsList, and any
                    // other type fills white.
                    Color curColor = Color.White;
                    if (iRegionType == RegionTypes.Emboss)
                    {
                        curColor = GraphicsList.colorEmboss;
                    }
                    else if (iRegionType == RegionTypes.Engrave)
                    {
                        curColor = GraphicsList.colorEngrave;
                    }
                    RegionColorList.Add(curColor);
                }


                iStream.Close();
                return iReturn;
            }
            catch (System.Exception err)
            {
                MessageBox.Show("Exception:" + err.Message, "MTF.ReadFile Error");
                if (iStream != null)
                    iStream.Close();
                return -1;
            }
        }
    }
}
