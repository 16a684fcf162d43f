/*
 * Builds BMP files in memory for the parser tests: Make writes the header, puts any table right
 * after it and appends the rows in the order row(y, width) returns them, and Make24 builds those
 * rows from per-pixel R,G,B values.
 */
using System;
using System.Collections.Generic;

namespace Tests
{
    /// <summary>Small BMP files built in code: the 54-byte header, an optional colour table, padded rows from the bottom.</summary>
    static class Bmp
    {
        /// <summary>
        /// row(y, width) returns the raw bytes of row y, y 0 first, which is the bottom row; the
        /// header records the given width and height whatever the rows hold.
        /// </summary>
        public static byte[] Make(int width, int height, int bits, int compression, byte[] table, Func<int, int, byte[]> row)
        {
            var pixels = new List<byte>();
            for (int y = 0; y < height; y++)
            {
                var r = new List<byte>(row(y, width));
                while (r.Count % 4 != 0) r.Add(0);
                pixels.AddRange(r);
            }
            int offset = 54 + table.Length;
            var b = new byte[offset + pixels.Count];
            b[0] = (byte)'B'; b[1] = (byte)'M';
            BitConverter.GetBytes(b.Length).CopyTo(b, 2);
            BitConverter.GetBytes(offset).CopyTo(b, 10);
            // 40 is the size of the info header, which with the 14-byte file header makes the 54
            // bytes before the table; fields not set here stay zero.
            BitConverter.GetBytes(40).CopyTo(b, 14);
            BitConverter.GetBytes(width).CopyTo(b, 18);
            BitConverter.GetBytes(height).CopyTo(b, 22);
            b[26] = 1;
            b[28] = (byte)bits;
            b[30] = (byte)compression;
            table.CopyTo(b, 54);
            pixels.CopyTo(b, offset);
            return b;
        }

        /// <summary>24-bit; rgb(x, y) gives R, G, B.</summary>
        public static byte[] Make24(int width, int height, Func<int, int, byte[]> rgb)
        {
            return Make(width, height, 24, 0, new byte[0], (y, w) =>
            {
                var r = new List<byte>();
                // Each colour is written reversed, B,G,R, the byte order of 24-bit BMP pixels.
                for (int x = 0; x < w; x++) { byte[] c = rgb(x, y); r.Add(c[2]); r.Add(c[1]); r.Add(c[0]); }
                return r.ToArray();
            });
        }
    }
}
