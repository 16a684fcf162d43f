/*
 * Builds small BMP files with Bmp and checks what BitMap.ParseBmp makes of them through GetPixel:
 * 8- and 4-bit images read through a colour table, 16-bit 5-5-5 and masked 5-6-5 pixels, 24- and
 * 32-bit true colour, and headers that must raise ArgumentException. Rows are stored from the
 * bottom, and each test expects GetPixel with y 0 to give the first stored row. Colours are
 * compared to three decimal places, fine enough to tell 31/32 = 0.969, the value expected for a
 * full 5-bit channel, from 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class BitMapTests
    {
        /// <summary>
        /// Alpha is not compared here; only the 32-bit test checks it, on its own.
        /// </summary>
        static void AssertColor(float r, float g, float b, Color c)
        {
            Assert.Equal(r, c.r, 3);
            Assert.Equal(g, c.g, 3);
            Assert.Equal(b, c.b, 3);
        }

        /// <summary>Four colours: black, red, green, blue; the rest of the table is white.</summary>
        static byte[] Table(int entries)
        {
            // Entries are four bytes B,G,R,reserved, so 0,0,255,0 is red; white entries are
            // appended until there are entries x 4 bytes, e.g. 256 entries give 1024 bytes, so
            // every index from 4 up is white.
            var t = new List<byte> { 0, 0, 0, 0, 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0, 0 };
            while (t.Count < entries * 4) t.AddRange(new byte[] { 255, 255, 255, 0 });
            return t.ToArray();
        }

        [Fact]
        public void IndexedBitmapsReadTheColourTableAndPaddedRows()
        {
            // 8-bit, 3 x 2: row 0 (bottom) = 1 2 3, row 1 = 3 0 200.
            byte[] bmp8 = Bmp.Make(3, 2, 8, 0, Table(256), (y, w) => y == 0 ? new byte[] { 1, 2, 3 } : new byte[] { 3, 0, 200 });
            // Each row's three index bytes are padded to four by Bmp.Make, so the parser has to
            // step over one byte per row.
            Texture2D t8 = new BitMap().ParseBmp(bmp8);
            AssertColor(1, 0, 0, t8.GetPixel(0, 0));
            AssertColor(0, 1, 0, t8.GetPixel(1, 0));
            AssertColor(0, 0, 1, t8.GetPixel(0, 1));
            AssertColor(0, 0, 0, t8.GetPixel(1, 1));
            // Index 200 lies in the white part of the table, and pixel (1,1) is index 0, black.
            AssertColor(1, 1, 1, t8.GetPixel(2, 1));

            // 4-bit, 3 x 2, high nibble first: row 0 = 1 2 3, row 1 = 2 1 0.
            byte[] bmp4 = Bmp.Make(3, 2, 4, 0, Table(16), (y, w) => y == 0 ? new byte[] { 0x12, 0x30 } : new byte[] { 0x21, 0x00 });
            // Each row is two bytes padded to four; the low nibble of 0x30 lies past the width of
            // 3 and is not checked.
            Texture2D t4 = new BitMap().ParseBmp(bmp4);
            AssertColor(1, 0, 0, t4.GetPixel(0, 0));
            AssertColor(0, 1, 0, t4.GetPixel(1, 0));
            AssertColor(0, 0, 1, t4.GetPixel(2, 0));
            AssertColor(0, 1, 0, t4.GetPixel(0, 1));
            AssertColor(1, 0, 0, t4.GetPixel(1, 1));
        }

        [Fact]
        public void SixteenBitBranchesReadTheirLayouts()
        {
            // 5-5-5 with an odd width: each row padded by one pixel. Row 0 = red, green; row 1 = blue, white.
            ushort[][] rows555 = { new ushort[] { 31 << 10, 31 << 5, 0 }, new ushort[] { 31, 0x7FFF, 0 } };
            // Each row is three words, 6 bytes padded to 8 by Make; red is bits 10 to 14, so 31 <<
            // 10 is full red, expected as 31/32, and 0x7FFF is white. The third pixel of each row
            // is not checked.
            byte[] bmp555 = Bmp.Make(2 + 1, 2, 16, 0, new byte[0], (y, w) => Words(rows555[y]));
            Texture2D t555 = new BitMap().ParseBmp(bmp555);
            AssertColor(31 / 32f, 0, 0, t555.GetPixel(0, 0));
            AssertColor(0, 31 / 32f, 0, t555.GetPixel(1, 0));
            AssertColor(0, 0, 31 / 32f, t555.GetPixel(0, 1));
            AssertColor(31 / 32f, 31 / 32f, 31 / 32f, t555.GetPixel(1, 1));

            // 5-6-5 (compression 3) after 12 bytes of masks: green keeps all six bits.
            byte[] masks = { 0, 0xF8, 0, 0, 0xE0, 0x07, 0, 0, 0x1F, 0, 0, 0 };
            // 63 << 5 shows green is read with six bits, 63/64; 32 << 5 | 1 is half green and the
            // lowest blue step, 32/64 = 0.5 and 1/32.
            ushort[][] rows565 = { new ushort[] { 63 << 5, 31 << 11 }, new ushort[] { 32 << 5 | 1, 31 } };
            byte[] bmp565 = Bmp.Make(2, 2, 16, 3, masks, (y, w) => Words(rows565[y]));
            Texture2D t565 = new BitMap().ParseBmp(bmp565);
            AssertColor(0, 63 / 64f, 0, t565.GetPixel(0, 0));
            AssertColor(31 / 32f, 0, 0, t565.GetPixel(1, 0));
            AssertColor(0, 32 / 64f, 1 / 32f, t565.GetPixel(0, 1));
            AssertColor(0, 0, 31 / 32f, t565.GetPixel(1, 1));
        }

        static byte[] Words(ushort[] words)
        {
            var b = new List<byte>();
            foreach (ushort w in words) b.AddRange(BitConverter.GetBytes(w));
            return b.ToArray();
        }

        [Fact]
        public void TrueColourBitmapsKeepTheirPixels()
        {
            // 24-bit, width 5: each row padded by one byte.
            byte[] bmp24 = Bmp.Make24(5, 2, (x, y) => new byte[] { (byte)(x * 50), (byte)(y * 100), 7 });
            Texture2D t24 = new BitMap().ParseBmp(bmp24);
            AssertColor(200 / 255f, 100 / 255f, 7 / 255f, t24.GetPixel(4, 1));
            AssertColor(0, 100 / 255f, 7 / 255f, t24.GetPixel(0, 1));

            // 32-bit, B,G,R,A.
            byte[] bmp32 = Bmp.Make(2, 1, 32, 0, new byte[0], (y, w) => new byte[] { 1, 2, 3, 255, 40, 50, 60, 128 });
            Texture2D t32 = new BitMap().ParseBmp(bmp32);
            AssertColor(3 / 255f, 2 / 255f, 1 / 255f, t32.GetPixel(0, 0));
            AssertColor(60 / 255f, 50 / 255f, 40 / 255f, t32.GetPixel(1, 0));
            Assert.Equal(128 / 255f, t32.GetPixel(1, 0).a, 3);
        }

        [Fact]
        public void BadHeadersThrow()
        {
            // 53 bytes is one short of the 54-byte header.
            Assert.Throws<ArgumentException>(() => new BitMap().ParseBmp(new byte[53]));
            Assert.Throws<ArgumentException>(() => new BitMap().ParseBmp(null));
            byte[] topDown = Bmp.Make24(2, 2, (x, y) => new byte[3]);
            // Offset 22 holds the height; a negative height, a top-down bitmap, is expected to be
            // rejected.
            BitConverter.GetBytes(-2).CopyTo(topDown, 22);
            Assert.Throws<ArgumentException>(() => new BitMap().ParseBmp(topDown));
            byte[] tooBig = Bmp.Make24(2, 2, (x, y) => new byte[3]);
            // Offset 18 holds the width; at 100 pixels a 24-bit row needs 300 bytes, far more than
            // the 16 bytes of pixel data present.
            BitConverter.GetBytes(100).CopyTo(tooBig, 18);
            Assert.Throws<ArgumentException>(() => new BitMap().ParseBmp(tooBig));
        }
    }
}
