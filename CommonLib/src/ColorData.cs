/*
 * Holds embroidery thread colors and reads and writes palettes of them. clsColorData is one entry:
 * brand, name, number, palette position and an RGB triple. clsColorTable owns a list of these
 * entries, bound to one file path. ReadColorFile checks a 30-byte header, reads a version byte and
 * hands the same BinaryReader to a version-specific reader, which appends entries to ColorList.
 * WriteColorFile always writes the version 2 layout and guards the old file with a .tmp copy, and
 * FindClosestThread matches any color against whatever the list holds.
 */
using System;

using System.Collections.Generic;
using System.Windows;


using System.IO;
using System.Text;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Printing;

namespace CommonLib
{
    /// <summary>
    /// One palette entry. The text fields start as empty strings, so a fresh object is compared in
    /// Equals and isEmpty without null strings.
    /// </summary>
    public class clsColorData
    {
        public string BrandName = "";
        /// <summary>
        /// Position of the entry in its table, with -1 marking an entry cleared by SetEmpty. A new
        /// object starts at 0, so isEmpty stays false until SetEmpty runs.
        /// </summary>
        public int ColorIdx;
        public string ColorName = "";
        public string ColorNo = "";
        public byte R;
        public byte G;
        public byte B;

        public clsColorData()
        {
        }

        public clsColorData(Color DefaultColor)
        {
            SetColor(DefaultColor);
        }

        /// <summary>
        /// Compares brand, name, number and RGB but not ColorIdx, so the same thread at two table
        /// positions counts as equal. This is an overload taking clsColorData, not an override of
        /// object.Equals, so List.Contains and other default-equality lookups do not call it.
        /// </summary>
        public bool Equals( clsColorData srcObj )
        {
            if (BrandName == srcObj.BrandName && ColorName == srcObj.ColorName && ColorNo == srcObj.ColorNo &&
                R == srcObj.R && G == srcObj.G && B == srcObj.B) return true;

            else return false;
        }

        /// <summary>
        /// Builds a new color from the stored bytes on each read. Alpha is 255 because the
        /// three-argument FromArgb is used.
        /// </summary>
        public System.Drawing.Color color {
            get { return System.Drawing.Color.FromArgb(R, G, B); }
        }

        /// <summary>
        /// Copies only RGB. Brand, name, number and index keep their previous values.
        /// </summary>
        public void SetColor( Color srcColor )
        {
            R = srcColor.R;
            G = srcColor.G;
            B = srcColor.B;
        }

        /// <summary>
        /// Copies every field, ColorIdx included, so afterwards this entry matches srcThread in
        /// both Equals and isEmpty.
        /// </summary>
        public void SetColor( clsColorData srcThread )
        {
            ColorIdx = srcThread.ColorIdx;
            BrandName = srcThread.BrandName;
            ColorName = srcThread.ColorName;
            ColorNo = srcThread.ColorNo;
            R = srcThread.R;
            G = srcThread.G;
            B = srcThread.B;
        }

        public void SetEmpty()
        {
            ColorIdx = -1;
            BrandName = "";
            ColorName = "";
            ColorNo = "";
            R = 0;
            G = 0;
            B = 0;
        }

        public bool isEmpty()
        {
            // All seven conditions must hold. An entry with index -1 but any text or a nonzero
            // channel is not empty, and black with index 0 is not empty either.
            if (ColorIdx == -1 && BrandName == "" && ColorName == "" && ColorNo == "" && R == 0 && G == 0 && B == 0) return true;

            else return false;
        }
    }

    /// <summary>
    /// A palette bound to one file path. The readers append to ColorList without clearing it, so
    /// entries already present stay ahead of the ones read. WriteColorFile writes the list in its
    /// current order.
    /// </summary>
    public class clsColorTable
    {
        public List<clsColorData> ColorList = new List<clsColorData>();
        public string FileName;
        public byte FileType = 1; // 0:ECC-General(Only R,G,B)  1:Embird Cmap(R,G,B + detial ...)
        public string BrandName;

        /// <summary>
        /// Written as the version byte after the header. ReadColorFile sends 2 to ReadColorFile_V2,
        /// so files this class writes are read back through that path.
        /// </summary>
        private byte Version = 2;

        public clsColorTable(string FileName)
        {
            this.FileName = FileName;
        }



        /// <summary>
        /// Returns BrandName, which stays null unless assigned or read from a file, so a list
        /// control showing tables displays the brand.
        /// </summary>
        public override string ToString()
        {
            return BrandName;
        }

        /// <summary>
        /// Linear search by straight-line distance in RGB space: for (10,20,30) against a thread at
        /// (13,24,30) the distance is sqrt(9+16+0) = 5. The start value 999999 exceeds the largest
        /// possible distance of about 441.7, so the first entry is always taken on a non-empty
        /// list. Strict less-than keeps the earliest of equal matches, and an empty list returns
        /// null.
        /// </summary>
        public clsColorData FindClosestThread(Color color)
        {
            double diff = 999999;
            int idx = -1;
            for (int i = 0; i < ColorList.Count; i++)
            {
                Color threadColor = ColorList[i].color;
                var diff1 = Math.Sqrt(Math.Pow(color.R - threadColor.R, 2) + Math.Pow(color.G - threadColor.G, 2) + Math.Pow(color.B - threadColor.B, 2));
                if (diff1 < diff)
                {
                    diff = diff1;
                    idx = i;
                }
            }
            if (idx != -1) return ColorList[idx];
            else return null;
        }


        /// <summary>
        /// Returns the number of entries read, 0 when the file does not exist, -1 when the header
        /// lacks the marker, and -2 for an unknown version byte or any exception. The
        /// missing-marker path is the only failure that shows no message box.
        /// </summary>
        public short ReadColorFile()
        {
            FileStream fin = null;
            string pre_str;

            short RecordCount = 0;

            try
            {

                if (System.IO.File.Exists(FileName))
                {
                    fin = System.IO.File.OpenRead(FileName);
                    var binReader = new BinaryReader(fin);

                    pre_str = "scf:";
                    // WriteColorFile pads the 30-byte header with zero bytes, and trimming them
                    // leaves text such as "scf:a.cpf". Only the presence of the marker is checked,
                    // not the file name after it.
                    string header = Encoding.UTF8.GetString(binReader.ReadBytes(30)).Trim(((char)0));
                    if (header.IndexOf(pre_str) < 0)
                    {
                        fin.Close();
                        return -1;// Not Embird Color Palettes
                    }

                    // The byte after the header selects the record layout. The reader is left
                    // positioned just after it for the version readers.
                    byte filetype = binReader.ReadByte();
                    switch (filetype)
                    {
                        case 1: // Ver 1.0
                            RecordCount = ReadColorFile_V1(binReader);
                            break;
                        case 2: // Ver 1.1.0
                            RecordCount = ReadColorFile_V2(binReader);
                            break;
                        default:
                            MessageBox.Show("Error Format !! \n(" + FileName + ")", "ReadColorData( ) Error");
                            fin.Close();
                            return -2;
                    }
                    fin.Close();

                    return RecordCount;
                }

                else
                {
                    string sMsgTip_Error = "Error";
                    string sMsg_FileNotExist = "The file is not exist !";

                    // Localized texts replace the defaults only when the lookup returns a
                    // non-empty string.
                    if (Settings.curLanguage != null)
                    {
                        var text = Settings.curLanguage.ApplyMessage("MsgTip_Error");
                        sMsgTip_Error = (text == "") ? sMsgTip_Error : text;

                        text = Settings.curLanguage.ApplyMessage("Msg_FileNotExist");
                        sMsg_FileNotExist = (text == "") ? sMsg_FileNotExist : text;
                    }

                    MessageBox.Show(sMsg_FileNotExist, sMsgTip_Error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return 0;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Exception : Read Color File Error !! \n(" + FileName + ")", "ReadColorData Error");
                if (fin != null) fin.Close();
                return -2;
            }
        }

        /// <summary>
        /// Fixed-width layout: a type byte, a 30-byte brand, an Int16 count, then for each record a
        /// 30-byte brand, 30-byte name and 10-byte number, each zero-padded, plus three color
        /// bytes, making 73 bytes per record. ColorIdx is not stored and is set from the record
        /// position.
        /// </summary>
        private short ReadColorFile_V1( BinaryReader reader )
        {
            FileType = reader.ReadByte();
            BrandName = Encoding.UTF8.GetString(reader.ReadBytes(30)).Trim(((char)0));
            short Count = reader.ReadInt16();
            for (int i = 0; i < Count; i++)
            {
                string strBrandName = Encoding.UTF8.GetString(reader.ReadBytes(30)).Trim(((char)0));
                string strColorName = Encoding.UTF8.GetString(reader.ReadBytes(30)).Trim(((char)0));
                string strColorNo = Encoding.UTF8.GetString(reader.ReadBytes(10)).Trim(((char)0));
                byte r, g, b;
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();

                clsColorData new_col = new clsColorData();
                new_col.ColorIdx = i;
                new_col.BrandName = strBrandName;
                new_col.ColorName = strColorName;
                new_col.ColorNo = strColorNo;
                new_col.R = r;
                new_col.G = g;
                new_col.B = b;

                ColorList.Add(new_col);
            }

            return Count;
        }

        /// <summary>
        /// Same field order as version 1, but strings carry BinaryReader's length prefix instead of
        /// fixed widths, matching what BinaryWriter.Write(string) produces in WriteColorFile.
        /// </summary>
        private short ReadColorFile_V2( BinaryReader reader )
        {
            FileType = reader.ReadByte();
            BrandName = reader.ReadString();
            short Count = reader.ReadInt16();
            for (int i = 0; i < Count; i++)
            {
                string strBrandName = reader.ReadString();
                string strColorName = reader.ReadString();
                string strColorNo = reader.ReadString();
                byte r, g, b;
                r = reader.ReadByte();
                g = reader.ReadByte();
                b = reader.ReadByte();

                clsColorData new_col = new clsColorData();
                new_col.ColorIdx = i;
                new_col.BrandName = strBrandName;
                new_col.ColorName = strColorName;
                new_col.ColorNo = strColorNo;
                new_col.R = r;
                new_col.G = g;
                new_col.B = b;

                ColorList.Add(new_col);
            }

            return Count;
        }

        /// <summary>
        /// Returns 1 on success and -1 on failure. An existing file is first copied aside, then
        /// rewritten with FileMode.Create. After success the copy is deleted; after an exception it
        /// is copied back over the file, so a failed write leaves the previous contents.
        /// </summary>
        public short WriteColorFile()
        {
            FileStream fout = null;
            clsColorData col;
            string tmpFileName = "";
            try
            {
                string[] str;

                if (System.IO.File.Exists(FileName))
                {
                    // The backup name replaces the text from the last ".cpf" onward, so
                    // "C:\pal\a.cpf" becomes "C:\pal\a.tmp".
                    int pos = FileName.LastIndexOf(".cpf");
                    tmpFileName = FileName.Substring(0, pos) + ".tmp";
                    // A .tmp left from an earlier run is replaced by a copy of the current file.
                    System.IO.File.Copy(FileName, tmpFileName, true);
                }

                fout = System.IO.File.Open(FileName, FileMode.Create);
                var bw = new BinaryWriter(fout);

                // Only the part after the last backslash goes into the header: "C:\pal\a.cpf"
                // gives "scf:a.cpf", 9 bytes, followed by 21 zero bytes to fill 30.
                str = FileName.Split('\\');
                string header = "scf:" + str[str.Length - 1];
                byte[] str_fn = Encoding.UTF8.GetBytes(header);
                byte[] tmp = new byte[30 - str_fn.Length];

                bw.Write(str_fn);
                bw.Write(tmp); // Fill 30 Bytes
                bw.Write(Version); // Version 
                bw.Write(FileType);
                bw.Write(BrandName); // BrandName
                // Cast to Int16 to match the ReadInt16 the readers use for the count.
                bw.Write((Int16)ColorList.Count); // Total Records

                for (Int16 i = 0; i < ColorList.Count; i++)
                {
                    col = ColorList[i];

                    // Records follow ColorList order. ColorIdx is not written, and the readers
                    // reassign it from that order.
                    bw.Write(col.BrandName);
                    bw.Write(col.ColorName);
                    bw.Write(col.ColorNo);

                    byte r, g, b;
                    r = col.R;
                    bw.Write(r);
                    g = col.G;
                    bw.Write(g);
                    b = col.B;
                    bw.Write(b);
                }

                bw.Close();

                fout.Close();
                if (tmpFileName != "") System.IO.File.Delete(tmpFileName);
                return 1;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "WriteColorFile Error");
                if (fout != null) fout.Close();
                if (tmpFileName != "")
                {
                    System.IO.File.Copy(tmpFileName, FileName, true);
                    System.IO.File.Delete(tmpFileName);
                }
                return -1;
            }
        }
    }
}
