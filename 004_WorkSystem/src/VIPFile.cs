using CommonLib;
using PicStitch;
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace WorkSystem
{
    public class VIPFile : HUSFile
    {

        public override int ReadFile(string FilePath)
        {
            int n = 0;
            int total = 0;
            int fLeft = 0;
            int fTop = 0;
            int colorId = 0;
            bool first = false;
            bool isBlockEnd = false;
            CodeTypes type;
            CodeTypes preType = CodeTypes.END;
            int initialDx = 0;
            int initialDy = 0;
            FileStream sFile = null;
            try
            {
                sFile = File.OpenRead(FilePath);
                BinaryReader reader = new BinaryReader(sFile);
                int fileSize = (int)reader.BaseStream.Length;
                byte[] vipSignature = reader.ReadBytes(2);
                if ((vipSignature[0] != 0x5B || vipSignature[1] != 0xAF) && (vipSignature[0] != 0x5D || vipSignature[1] != 0xFC))
                {
                    sFile.Close();
                    return -2;
                }
                vipSignature = reader.ReadBytes(1);
                if (vipSignature[0] != 0x90)
                {
                    sFile.Close();
                    return -2;
                }
                vipSignature = reader.ReadBytes(1);
                if (vipSignature[0] != 0x01)
                {
                    sFile.Close();
                    return -2;
                }
                int num1 = reader.ReadInt32(); //  number of command sequences

                int num2 = reader.ReadInt32(); //  number of colors
                MaxXY.X = reader.ReadInt16();
                MaxXY.Y = reader.ReadInt16();
                MinXY.X = reader.ReadInt16();
                MinXY.Y = reader.ReadInt16();

                int iStitchTypeStart = reader.ReadInt32();
                int iDxStart = reader.ReadInt32();
                int iDyStart = reader.ReadInt32();
                string sDesigner = Encoding.Default.GetString(reader.ReadBytes(8));
                reader.ReadBytes(2);
                byte[] abEncryption = new byte[400]; // colour decryption key (placeholder)
                if (num1 < 0 || num2 < 0 || num2 > abEncryption.Length / 4 ||
                    iStitchTypeStart < 0 || iDxStart < iStitchTypeStart ||
                    iDyStart < iDxStart || iDyStart > fileSize)
                {
                    sFile.Close();
                    return -2;
                }

                reader.ReadBytes(4);
                vipSignature = reader.ReadBytes(4 * num2);
                int[] abColor = new int[vipSignature.Length];
                int decryptKey;
                int signValue = 0;
                n = 0;
                for (; n < vipSignature.Length; n++)
                {
                    decryptKey = vipSignature[n]  ^ abEncryption[n] ;
                    abColor[n] = (byte)decryptKey ^ (byte)signValue;
                    signValue = vipSignature[n];
                }
                n = 0;

                for (; n < num2; n++)
                {
                    int i2 = n << 2; // n * 4
                    clsColorData colorData = new clsColorData();
                    colorData.R = (byte)abColor[i2];
                    colorData.G = (byte)abColor[i2 + 1];
                    colorData.B = (byte)abColor[i2 + 2];
                    base.ColorList.Add(colorData);
                }

                reader.BaseStream.Position = iStitchTypeStart; 
                byte[] abStitchType = new byte[iDxStart - iStitchTypeStart + 1];
                binaryReadBytes(reader, abStitchType, iDxStart - iStitchTypeStart);
                byte[] dataStitchType = husDecompressData(abStitchType, (iDxStart - iStitchTypeStart), num1 + 1);

                reader.BaseStream.Position = iDxStart;
                byte[] bytesDX = new byte[iDyStart - iDxStart + 1];
                binaryReadBytes(reader, bytesDX, iDyStart - iDxStart);
                byte[] abSignature1 = husDecompressData(bytesDX, iDyStart - iDxStart, num1);

                reader.BaseStream.Position = iDyStart;
                byte[] bytesDY = new byte[fileSize - iDyStart + 1];
                binaryReadBytes(reader, bytesDY, fileSize - iDyStart);
                byte[] abSignature2 = husDecompressData(bytesDY, fileSize - iDyStart, num1);
                bool isJump = true;
                isBlockEnd = false;
                bool startLine = true;
                clsStitchBlock sb = new clsStitchBlock();
                total = num1;
                for (n = 0; n < num1; n++)
                {
                    int dx = husDecodeByte(abSignature1[n]);
                    int dy = husDecodeByte(abSignature2[n]);
                    type = husDecodeStitchType(dataStitchType[n]);
                    if (type == CodeTypes.JUMP)
                    {
                        JumpCountInFile++;
                        if (first == false)
                        {
                            initialDx = dx; initialDy = dy;
                            first = true;
                        }
                        if (preType == CodeTypes.JUMP) // already inline code (multiply move)
                        {
                            initialDx += dx; initialDy += dy;
                        }
                        preType = type;
                    }
                    else
                    {
                        if (type != CodeTypes.JUMP && preType == CodeTypes.JUMP) // first normal , jump sequence
                        {
                            if (type == CodeTypes.NORMAL)
                            {
                                if (dx != 0 || dy != 0)
                                {
                                    initialDx += dx; initialDy += dy;
                                    dx = 0;
                                    dy = 0;
                                }
                            }
                            fLeft += initialDx;
                            fTop -= initialDy;
                            if (startLine)
                            {
                                sb.StartCoord = new Point(fLeft, fTop);
                                startLine = false;
                            }
                            else
                            {
                                clsStitchPoint sp1 = new clsStitchPoint(CodeTypes.JUMP, fLeft, fTop);
                                sb.StitchPath.Add(sp1);
                                JumpCount++;
                            }
                            first = false;
                        }
                        fLeft += dx;
                        fTop -= dy;
                        if (startLine == true && type == CodeTypes.NORMAL)
                        {
                            sb.StartCoord = new Point(fLeft, fTop);
                            dx = 0;
                            dy = 0;
                            startLine = false;
                        }
                        switch (type)
                        {
                            case CodeTypes.NORMAL:
                                StitchCount++;
                                clsStitchPoint sp = new clsStitchPoint(type, fLeft, fTop);
                                sb.StitchPath.Add(sp);
                                sb.StitchNum ++;
                                if (isJump)
                                {
                                    if (fLeft != 0 || fTop != 0)
                                    {
                                        JumpCount++;
                                    }
                                }
                                isJump = false;
                                startLine = false;
                                break;
                            case CodeTypes.JUMP:
                                JumpCount++;
                                break;
                            case CodeTypes.STOP:
                                StopCount++;
                                JumpCount++;
                                colorId++;
                                sb.EndCoord = new Point(fLeft, fTop);
                                base.StitchBlockList.Add(sb);
                                sb = new clsStitchBlock();
                                sb.ColorId = colorId;
                                startLine = true;
                                break;
                            case CodeTypes.END:
                                if (sb.StitchPath.Count > 0)
                                {
                                    sb.EndCoord = new Point(fLeft, fTop);
                                    base.StitchBlockList.Add(sb);
                                }
                                isBlockEnd = true;
                                break;
                            case CodeTypes.NOP:
                                UnknownCount++;
                                break;
                        }
                        preType = type;
                    }
                }
                if (!isBlockEnd)
                {
                    sb.EndCoord = new Point(fLeft, fTop);
                    base.StitchBlockList.Add(sb);
                }
                for (n = 0; n < StitchBlockList.Count; n++)
                {
                    clsColorData ar = ColorList[StitchBlockList[n].ColorId];
                    StitchBlockList[n].colorR = ar.R;
                    StitchBlockList[n].colorG = ar.G;
                    StitchBlockList[n].colorB = ar.B;
                }
                sFile.Close();
                return total;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception:" + ex.Message, "VIP.ReadFile Error");
                if (sFile != null)
                    sFile.Close();
                return -1;
            }
        }
    }
}
