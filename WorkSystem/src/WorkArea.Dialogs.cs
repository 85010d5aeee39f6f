using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using CommonLib;

namespace WorkSystem
{
    /// <summary>
    /// The property dialog, the text designs (text manager, letters from the font files) and the
    /// overview window.
    /// </summary>
    public partial class WorkArea : UserControl
    {
        #region Property

        /// <summary>
        /// Fill, line colour and rotation of the selection, through frmSetProperty; the changes
        /// go to GraphicsData.SetProperty as one undo step.
        /// </summary>
        public void SetProperty()
        {
            GraphicShape obj = GraphicsData.GetSelectedObject();
            if (obj == null)
            {
                return;
            }

            bool bCanFill = !(obj is shapeStitch) && !(obj is shapeImage);
            frmSetProperty dlg = new frmSetProperty();
            dlg.SetValues(bCanFill, obj.Filled, obj.FillColor, obj.PenColor, obj.CanRotate, obj.Rotation);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                GraphicsData.SetProperty(dlg.FillType, dlg.FillChanged, dlg.FillColor,
                                         dlg.PenChanged, dlg.PenColor,
                                         dlg.RotationChanged, dlg.Rotation);
                Refresh();
            }
            dlg.Dispose();
        }

        #endregion

        #region Text design

        /// <summary>
        /// The font files a text design can use: the .cfd pattern fonts of FontFolder\Pattern for
        /// a monogram (textPosition 3), else the .fod and .udf fonts of FontFolder and
        /// myFontFolder; each with the font name stored in it.
        /// </summary>
        private List<KeyValuePair<string, string>> GetTextFontList(short textPosition)
        {
            List<KeyValuePair<string, string>> fontList = new List<KeyValuePair<string, string>>();
            List<string> folders = new List<string>();
            List<string> extensions = new List<string>();
            if (textPosition == 3)
            {
                folders.Add(Path.Combine(FontFolder, "Pattern"));
                extensions.Add(".cfd");
            }
            else
            {
                folders.Add(FontFolder);
                folders.Add(myFontFolder);
                extensions.Add(".fod");
                extensions.Add(".udf");
            }

            foreach (string folder in folders)
            {
                DirectoryInfo info = new DirectoryInfo(folder);
                if (!info.Exists)
                {
                    continue;
                }
                foreach (FileInfo fi in info.GetFiles())
                {
                    string ext = fi.Extension.ToLower();
                    if (!extensions.Contains(ext))
                    {
                        continue;
                    }
                    string fontName = GetFontNameInFile(fi.FullName, fi.Extension);
                    if (fontName == "")
                    {
                        fontName = Path.GetFileNameWithoutExtension(fi.Name);
                    }
                    fontList.Add(new KeyValuePair<string, string>(fontName, fi.FullName));
                }
            }
            return fontList;
        }

        /// <summary>
        /// Letter IDs of a text as the font files number them: the character code less 32, so
        /// a space is 0 (a blank letter) and "A" is 33.
        /// </summary>
        private static List<int> GetTextLetterIDList(string sText)
        {
            List<int> idList = new List<int>();
            foreach (char c in sText)
            {
                if (c == '\r' || c == '\n')
                {
                    continue;
                }
                idList.Add(Math.Max((int)c - 32, 0));
            }
            return idList;
        }

        /// <summary>
        /// The font file of a text design: its own path if that exists, else the file name in the
        /// pattern folder (monogram) or in FontFolder or myFontFolder.
        /// </summary>
        private string FindTextFontFile(shapeTextDesign textObj)
        {
            string fileName = textObj.FontFileName;
            if (string.IsNullOrEmpty(fileName))
            {
                return "";
            }
            if (File.Exists(fileName))
            {
                return fileName;
            }

            string name = Path.GetFileName(fileName.Replace('\\', Path.DirectorySeparatorChar));
            List<string> candidates = new List<string>();
            if (textObj.FontType == 3)
            {
                candidates.Add(Path.Combine(Path.Combine(FontFolder, "Pattern"), name));
            }
            candidates.Add(Path.Combine(FontFolder, name));
            candidates.Add(Path.Combine(myFontFolder, name));
            foreach (string file in candidates)
            {
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return "";
        }

        /// <summary>
        /// Asks, through the text manager, for a new text design at pt; textPosition 1 is a text,
        /// 3 a monogram. Returns false (and no object) when cancelled or when there is no font.
        /// </summary>
        internal bool BuildTextManagerObject(PointF pt, short textPosition, out shapeTextDesign textObj)
        {
            textObj = null;
            List<KeyValuePair<string, string>> fontList = GetTextFontList(textPosition);
            if (fontList.Count == 0)
            {
                MessageBox.Show("No font file is found in \"" + (textPosition == 3 ? Path.Combine(FontFolder, "Pattern") : FontFolder) + "\" !", "Text");
                return false;
            }

            frmTextManager dlg = new frmTextManager(fontList);
            dlg.TextSize = 15;
            bool bOK = (dlg.ShowDialog(this) == DialogResult.OK);
            if (bOK)
            {
                string sText = dlg.TextValue;
                textObj = new shapeTextDesign(pt.X, pt.Y, sText, dlg.FontName, dlg.TextSize, textPosition,
                                              Path.GetFileName(dlg.FontFileName), GetTextLetterIDList(sText),
                                              _unitScale * _realScaleX, _unitScale * _realScaleY);
                textObj.Rotation = dlg.Rotation;
                textObj.SetSpace(dlg.Space);
                textObj.PenColor = PenColor;
                textObj.FillColor = FillColor;
            }
            dlg.Dispose();
            return bOK;
        }

        /// <summary>
        /// Loads the letters of a text design from its font file and builds its outlines and
        /// blocks. Returns false when the file or none of its letters is found.
        /// </summary>
        internal bool CreateTextDesignData(shapeTextDesign textObj)
        {
            try
            {
                string fontFile = FindTextFontFile(textObj);
                if (fontFile == "")
                {
                    return false;
                }
                if (textObj.LetterIDList == null || textObj.LetterIDList.Count == 0)
                {
                    textObj.LetterIDList = GetTextLetterIDList(textObj.Text);
                }

                List<shapeFont> fontDataList = ReadFontFileDataList(fontFile, textObj.LetterIDList);
                bool bFound = false;
                foreach (shapeFont letter in fontDataList)
                {
                    if (letter != null)
                    {
                        bFound = true;
                        break;
                    }
                }
                if (!bFound)
                {
                    return false;
                }

                textObj.CreateLetterFontData(fontDataList);
                foreach (shapeFont letter in fontDataList)
                {
                    if (letter != null)
                    {
                        letter.Dispose();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "CreateTextDesignData Error");
                return false;
            }
        }

        /// <summary>
        /// Edits the selected text design in the text manager: text, font and size rebuild its
        /// letters; rotation and spacing are set on it. One undo step.
        /// </summary>
        public void EditTextDesignObject(bool bProperty)
        {
            shapeTextDesign textObj = GraphicsData.GetSelectedObject() as shapeTextDesign;
            if (textObj == null)
            {
                return;
            }

            List<KeyValuePair<string, string>> fontList = GetTextFontList(textObj.FontType);
            frmTextManager dlg = new frmTextManager(fontList);
            dlg.TextValue = textObj.Text;
            dlg.FontFileName = textObj.FontFileName;
            dlg.TextSize = textObj.Size;
            dlg.Rotation = textObj.Rotation;
            dlg.Space = textObj.Space;
            dlg.ShowPropertyPage = bProperty;

            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                textObj.UndoObj = textObj.Clone();

                bool bRebuild = dlg.TextValue != textObj.Text ||
                                dlg.FontName != textObj.FontName ||
                                dlg.TextSize != textObj.Size;
                if (bRebuild)
                {
                    textObj.Text = dlg.TextValue;
                    textObj.FontName = dlg.FontName;
                    textObj.FontFileName = Path.GetFileName(dlg.FontFileName);
                    textObj.Size = dlg.TextSize;
                    textObj.LetterIDList = GetTextLetterIDList(dlg.TextValue);
                    CreateTextDesignData(textObj);
                }
                textObj.Rotation = dlg.Rotation;
                textObj.SetSpace(dlg.Space);
                textObj.BuildLetterFontData();
                textObj.NewSizeData();

                GraphicsData.AddToUndoBuffer(textObj, OPType.Update, GraphicsData.GetNewUndoID(), -1, -1);
                Refresh();
            }
            dlg.Dispose();
        }

        #endregion

        #region Print

        /// <summary>
        /// Prints the design, through the print preview (bPreview) or the print dialog: the sheet
        /// of its stitches, or the design itself when it has none. The graft tool prints the whole
        /// split design, then one sheet per section.
        /// </summary>
        public void PrintDesign(bool bPreview)
        {
            PrintDocument doc = null;
            try
            {
                InitPrinter();
                doc = new PrintDocument();
                doc.DocumentName = (_currFileName != "") ? Path.GetFileName(_currFileName) : _appName.ToString();
                doc.BeginPrint += (sender, e) => GetStitchesData();
                doc.PrintPage += PrintDocument_PrintPage;
                if (bPreview)
                {
                    PrintPreviewDialog dlg = new PrintPreviewDialog();
                    dlg.Document = doc;
                    dlg.ShowDialog(this);
                    dlg.Dispose();
                }
                else
                {
                    PrintDialog dlg = new PrintDialog();
                    dlg.Document = doc;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        doc.Print();
                    }
                    dlg.Dispose();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "Print Error");
            }
            finally
            {
                if (doc != null)
                {
                    doc.Dispose();
                }
            }
        }

        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            bool bHasMorePages;
            DrawPrintPage(e.Graphics, e.PageBounds, e.MarginBounds, out bHasMorePages);
            e.HasMorePages = bHasMorePages;
        }

        /// <summary>
        /// Draws the next print page (_printDataIdx counts the pages) and tells whether another
        /// follows.
        /// </summary>
        internal void DrawPrintPage(Graphics g, Rectangle PageBounds, Rectangle MarginBounds, out bool bHasMorePages)
        {
            bHasMorePages = false;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            if (_appName == AppType.GraftTool && GraftParaData.HoopRangeList.Count > 0 &&
                GraftParaData.FullRange.Width > 0 && GraftParaData.FullRange.Height > 0)
            {
                if (_printDataIdx == 0)
                {
                    DrawGraftAll(g, PageBounds.Width, PageBounds.Height, MarginBounds.Left, MarginBounds.Top);
                }
                else if (_printDataIdx - 1 < GraftParaData.StitchesDataList.Count)
                {
                    KeyValuePair<Point, RectangleF> hoop = GraftParaData.HoopRangeList[_printDataIdx - 1];
                    string name = _impFileName + "_" + hoop.Key.X + "_" + hoop.Key.Y;
                    if (DrawStitchSheet(g, PageBounds, MarginBounds, GraftParaData.StitchesDataList[_printDataIdx - 1], name, _printDataIdx - 1))
                    {
                        bHasMorePages = true;
                        return;
                    }
                }
                _printDataIdx++;
                bHasMorePages = (_printDataIdx <= GraftParaData.HoopRangeList.Count);
                return;
            }
            if (_appName != AppType.QuiltTool && GraphicsData.StitchesData.BlockList.Count > 0)
            {
                string name = (_currFileName != "") ? Path.GetFileName(_currFileName) : _appName.ToString();
                bHasMorePages = DrawStitchSheet(g, PageBounds, MarginBounds, GraphicsData.StitchesData, name, -1);
                return;
            }

            RectangleF range;
            if (_appName == AppType.QuiltTool)
            {
                range = _hoopRectangle;
            }
            else
            {
                float MinX, MinY, MaxX, MaxY;
                GetDrawRange(out MinX, out MinY, out MaxX, out MaxY);
                range = new RectangleF(MinX, MinY, MaxX - MinX, MaxY - MinY);
            }
            if (range.Width <= 0 || range.Height <= 0)
            {
                return;
            }

            // The range is fitted into the margins and centred on the page.
            float zoom = Math.Min(MarginBounds.Width / range.Width, MarginBounds.Height / range.Height);
            PointF pan = new PointF(MarginBounds.Left + (MarginBounds.Width - range.Width * zoom) / 2f - range.X * zoom,
                                    MarginBounds.Top + (MarginBounds.Height - range.Height * zoom) / 2f - range.Y * zoom);

            if (_appName == AppType.QuiltTool)
            {
                DrawQuiltPrint(g, zoom, pan);
            }
            else
            {
                if (_hoopVisible && _hoopRectangle.Width > 0)
                {
                    Pen p = new Pen(Color.Black);
                    g.DrawRectangle(p, _hoopRectangle.X * zoom + pan.X, _hoopRectangle.Y * zoom + pan.Y,
                                    _hoopRectangle.Width * zoom, _hoopRectangle.Height * zoom);
                    p.Dispose();
                }
                if (_imageVisible)
                {
                    GraphicsData.DrawImageObject(g, zoom, pan);
                }
                // The block designer's painted areas lie under its outlines, as on screen.
                if (_appName == AppType.BlockDesigner && bBlockPaintMode)
                {
                    DrawPaint(g, zoom, pan);
                }
                GraphicsData.Draw(g, zoom, pan, false, _showJump);
            }
            _printDataIdx++;
        }

        /// <summary>
        /// Draws a stitch data's sheet in device pixels: its stitches fitted on the page, the
        /// section map for a graft section (HoopIdx, or -1), name, size and stitch count, then the
        /// colour list. A list that runs over the page carries on, alone, on the next page:
        /// _printColorCount is 0 on a sheet's first page, else one more than the row to go on
        /// from. The return value tells that another page follows.
        /// </summary>
        private bool DrawStitchSheet(Graphics g, Rectangle PageBounds, Rectangle MarginBounds, clsStitchesData data, string name, int HoopIdx)
        {
            PrintHandler phd = new PrintHandler();
            phd.setParameter(g, new PrintPageEventArgs(g, MarginBounds, PageBounds, null));
            g.PageUnit = GraphicsUnit.Pixel;
            if (_printColorCount == 0)
            {
                int CurY = phd.ptStartPosition.Y;
                if (data.BlockList.Count > 0)
                {
                    data.DrawGraft(ref CurY, g, phd.pageWidth, phd.pageHeight, data);
                }
                if (HoopIdx >= 0)
                {
                    DrawGraftHoop(ref CurY, g, HoopIdx, phd.pageWidth);
                }
                data.DrawGraftText(ref CurY, g, phd.pageWidth, phd.pageHeight, data, _printDataIdx, name);
                phd.ptCurrentPosition.Y = CurY;
            }
            phd.PrintOrderIdx = Math.Max(_printColorCount - 1, 0);
            data.DrawGraftColorList(ref phd, g, data, _printDataIdx);
            _printColorCount = phd.bHasTruncatedData ? phd.PrintOrderIdx + 1 : 0;
            return phd.bHasTruncatedData;
        }

        #endregion

        #region Overview

        /// <summary>
        /// Shows the overview window of the whole design; its frame follows and sets the view.
        /// </summary>
        public void ShowPreviewAll()
        {
            if (PreviewAllDlg == null || PreviewAllDlg.IsDisposed)
            {
                PreviewAllDlg = new frmPreviewAll(this);
            }
            PreviewAllDlg.Show(this.FindForm());
            PreviewAllDlg.SynRect(true);
        }

        #endregion
    }

    /// <summary>
    /// The language text of the colours control (text region "122 Common\ColorsControl").
    /// </summary>
    internal static class ColorsControlLanguage
    {
        public static void SetControlsLang(this ColorsControl ctrl)
        {
            if (ctrl != null && Settings.curLanguage != null)
            {
                Settings.curLanguage.ApplyControls(ctrl);
            }
        }
    }
}
