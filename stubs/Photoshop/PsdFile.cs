// Stand-in for the Photoshop (.psd) reader that WorkSystem.PSDFile uses (CommonLib.Photoshop):
// no served package reads PSD. Only the members PSDFile calls are here: PsdFile.Load, PsdFile.Layers
// and ImageDecoder.DecodeImage for the composite image and for a layer. It reads 8-bit RGB and
// grayscale files, raw or RLE (PackBits) compressed, following Adobe's published file layout.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace CommonLib.Photoshop
{
    public class PsdFile
    {
        public short Channels;
        public int Rows;
        public int Columns;
        public short Depth;
        public short ColorMode;
        public List<Layer> Layers = new List<Layer>();
        /// <summary>Composite image planes, one byte array per channel (R, G, B[, A] or gray[, A]).</summary>
        public byte[][] ImageData;

        public void Load(string fileName)
        {
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Load(stream);
            }
        }

        public void Load(Stream stream)
        {
            BigEndianReader reader = new BigEndianReader(stream);
            Layers.Clear();
            // header
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "8BPS")
                throw new InvalidDataException("Not a PSD file");
            short version = reader.ReadInt16();
            if (version != 1)
                throw new InvalidDataException("Unsupported PSD version");
            reader.ReadBytes(6);
            Channels = reader.ReadInt16();
            Rows = reader.ReadInt32();
            Columns = reader.ReadInt32();
            Depth = reader.ReadInt16();
            ColorMode = reader.ReadInt16();
            // colour mode data, image resources
            reader.Skip(reader.ReadUInt32());
            reader.Skip(reader.ReadUInt32());
            // layer and mask information
            long layerMaskLength = reader.ReadUInt32();
            long layerMaskEnd = stream.Position + layerMaskLength;
            if (layerMaskLength > 0)
            {
                long layerInfoLength = reader.ReadUInt32();
                long layerInfoEnd = stream.Position + layerInfoLength;
                if (layerInfoLength > 0)
                {
                    int count = Math.Abs((int)reader.ReadInt16());
                    for (int i = 0; i < count; i++)
                    {
                        Layers.Add(new Layer(this, reader));
                    }
                    foreach (Layer layer in Layers)
                    {
                        layer.ReadChannelData(reader);
                    }
                }
                stream.Position = layerInfoEnd;
            }
            stream.Position = layerMaskEnd;
            // composite image
            short compression = reader.ReadInt16();
            ImageData = ReadPlanes(reader, compression, Channels, Columns, Rows, Depth);
        }

        /// <summary>Reads the planes of an image section whose compression word is already read.</summary>
        internal static byte[][] ReadPlanes(BigEndianReader reader, short compression, int channels, int width, int height, int depth)
        {
            int bytesPerRow = (width * depth + 7) / 8;
            byte[][] planes = new byte[channels][];
            if (compression == 0)
            {
                for (int c = 0; c < channels; c++)
                {
                    planes[c] = reader.ReadBytes(bytesPerRow * height);
                }
            }
            else if (compression == 1)
            {
                int[] rowLengths = new int[channels * height];
                for (int i = 0; i < rowLengths.Length; i++)
                {
                    rowLengths[i] = reader.ReadUInt16();
                }
                for (int c = 0; c < channels; c++)
                {
                    planes[c] = new byte[bytesPerRow * height];
                    for (int y = 0; y < height; y++)
                    {
                        byte[] packed = reader.ReadBytes(rowLengths[c * height + y]);
                        UnpackBits(packed, planes[c], y * bytesPerRow, bytesPerRow);
                    }
                }
            }
            else
            {
                throw new NotSupportedException("Unsupported PSD compression " + compression);
            }
            return planes;
        }

        static void UnpackBits(byte[] src, byte[] dst, int offset, int count)
        {
            int s = 0, d = 0;
            while (s < src.Length && d < count)
            {
                int n = (sbyte)src[s++];
                if (n >= 0)
                {
                    for (int i = 0; i <= n && s < src.Length && d < count; i++)
                        dst[offset + d++] = src[s++];
                }
                else if (n != -128)
                {
                    byte b = (s < src.Length) ? src[s++] : (byte)0;
                    for (int i = 0; i < 1 - n && d < count; i++)
                        dst[offset + d++] = b;
                }
            }
        }
    }

    public class Layer
    {
        public PsdFile PsdFile;
        public Rectangle Rect;
        public string Name = "";
        public byte Opacity;
        public bool Visible = true;
        public List<short> ChannelIDs = new List<short>();
        public List<long> ChannelLengths = new List<long>();
        /// <summary>Planes keyed by channel id: 0.. colour channels, -1 transparency, -2 mask.</summary>
        public Dictionary<short, byte[]> ChannelData = new Dictionary<short, byte[]>();

        internal Layer(PsdFile psd, BigEndianReader reader)
        {
            PsdFile = psd;
            int top = reader.ReadInt32();
            int left = reader.ReadInt32();
            int bottom = reader.ReadInt32();
            int right = reader.ReadInt32();
            Rect = new Rectangle(left, top, right - left, bottom - top);
            int channelCount = reader.ReadUInt16();
            for (int i = 0; i < channelCount; i++)
            {
                ChannelIDs.Add(reader.ReadInt16());
                ChannelLengths.Add(reader.ReadUInt32());
            }
            reader.ReadBytes(4); // "8BIM"
            reader.ReadBytes(4); // blend mode
            Opacity = reader.ReadByte();
            reader.ReadByte();   // clipping
            byte flags = reader.ReadByte();
            Visible = (flags & 0x02) == 0;
            reader.ReadByte();   // filler
            long extraLength = reader.ReadUInt32();
            long extraEnd = reader.BaseStream.Position + extraLength;
            reader.Skip(reader.ReadUInt32()); // layer mask data
            reader.Skip(reader.ReadUInt32()); // blending ranges
            int nameLength = reader.ReadByte();
            Name = Encoding.Default.GetString(reader.ReadBytes(nameLength));
            reader.BaseStream.Position = extraEnd;
        }

        internal void ReadChannelData(BigEndianReader reader)
        {
            for (int i = 0; i < ChannelIDs.Count; i++)
            {
                long end = reader.BaseStream.Position + ChannelLengths[i];
                if (ChannelLengths[i] >= 2 && ChannelIDs[i] >= -1 && Rect.Width > 0 && Rect.Height > 0)
                {
                    short compression = reader.ReadInt16();
                    byte[][] plane = PsdFile.ReadPlanes(reader, compression, 1, Rect.Width, Rect.Height, PsdFile.Depth);
                    ChannelData[ChannelIDs[i]] = plane[0];
                }
                reader.BaseStream.Position = end;
            }
        }
    }

    public static class ImageDecoder
    {
        /// <summary>The composite image of the file.</summary>
        public static Bitmap DecodeImage(PsdFile psd)
        {
            if (psd.ImageData == null || psd.Columns <= 0 || psd.Rows <= 0)
                return null;
            byte[] alpha = null;
            int colorChannels = (psd.ColorMode == 1 || psd.ColorMode == 8) ? 1 : 3;
            if (psd.Channels > colorChannels)
                alpha = psd.ImageData[colorChannels];
            return Compose(psd, psd.Columns, psd.Rows, psd.ImageData, colorChannels, alpha);
        }

        /// <summary>A layer's own pixels, or null for an empty layer.</summary>
        public static Bitmap DecodeImage(Layer layer)
        {
            if (layer.Rect.Width <= 0 || layer.Rect.Height <= 0)
                return null;
            PsdFile psd = layer.PsdFile;
            int colorChannels = (psd.ColorMode == 1 || psd.ColorMode == 8) ? 1 : 3;
            byte[][] planes = new byte[colorChannels][];
            for (short c = 0; c < colorChannels; c++)
            {
                if (!layer.ChannelData.TryGetValue(c, out planes[c]))
                    return null;
            }
            byte[] alpha;
            layer.ChannelData.TryGetValue(-1, out alpha);
            return Compose(psd, layer.Rect.Width, layer.Rect.Height, planes, colorChannels, alpha);
        }

        static Bitmap Compose(PsdFile psd, int width, int height, byte[][] planes, int colorChannels, byte[] alpha)
        {
            if (psd.Depth != 8)
                throw new NotSupportedException("Only 8-bit PSD images are read");
            if (psd.ColorMode != 1 && psd.ColorMode != 3 && psd.ColorMode != 8)
                throw new NotSupportedException("Only RGB and grayscale PSD images are read");
            Bitmap bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            byte[] row = new byte[width * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int i = y * width + x;
                    byte r = planes[0][i];
                    byte g = colorChannels == 3 ? planes[1][i] : r;
                    byte b = colorChannels == 3 ? planes[2][i] : r;
                    row[x * 4] = b;
                    row[x * 4 + 1] = g;
                    row[x * 4 + 2] = r;
                    row[x * 4 + 3] = alpha != null ? alpha[i] : (byte)255;
                }
                System.Runtime.InteropServices.Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
            }
            bmp.UnlockBits(data);
            return bmp;
        }
    }

    internal class BigEndianReader : BinaryReader
    {
        public BigEndianReader(Stream stream) : base(stream) { }

        byte[] ReadReversed(int n)
        {
            byte[] b = base.ReadBytes(n);
            if (b.Length < n)
                throw new EndOfStreamException();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(b);
            return b;
        }

        public override short ReadInt16() { return BitConverter.ToInt16(ReadReversed(2), 0); }
        public override ushort ReadUInt16() { return BitConverter.ToUInt16(ReadReversed(2), 0); }
        public override int ReadInt32() { return BitConverter.ToInt32(ReadReversed(4), 0); }
        public override uint ReadUInt32() { return BitConverter.ToUInt32(ReadReversed(4), 0); }

        public void Skip(long count)
        {
            BaseStream.Position += count;
        }
    }
}
