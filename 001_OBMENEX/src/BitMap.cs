/*
 * Decodes BMP bytes into a Unity Texture2D. ParseBmp(byte[]) first stores width, height, data
 * offset, bit count and compression from the header in fields and checks the array length. It then
 * calls the ref overload, which picks a decoder by bit count; every decoder reads those fields, so
 * the header must be parsed first. Decoders fill a width×height Color array from the bottom row
 * up, the order SetPixels uses, and any other bit count leaves all colours transparent black.
 */
using UnityEngine;
using System;

/// <summary>
/// Decodes a BMP from raw file bytes into a Texture2D. 16-bit 5-5-5, 24- and 32-bit pixels follow
/// the 54-byte header directly; 4- and 8-bit and 5-6-5 pixels start at the header's data offset.
/// </summary>
public class BitMap
{
    /// <summary>
    /// 图片的宽
    /// </summary>
    private int _width;
    /// <summary>
    /// 图片的高
    /// </summary>
    private int _height;
    /// <summary>
    /// 图片的每个像素所占的位数 【4(16色位图),8(256色位图),16位(64k色位图),24(真彩色位图),32位(增强型真彩色位图)】
    /// </summary>
    private int _type;
    /// <summary>
    /// 图片压缩的方式：【0 (BI_RGB)不压缩, 1(BI_RLE8)8位游程压缩,2(BI_RLE4)4位游程压缩】 ，实际工程基本没有采用压缩格式
    /// </summary>
    private int _bicompression;
    /// <summary>
    /// 像素数据的起始位置（文件头第10..13字节）
    /// </summary>
    private int _offset;

    public BitMap()
    {

    }

    public int Width
    {
        get
        {
            return _width;
        }
    }

    public int Height
    {
        get { return _height; }
    }

    public int Type
    {
        get
        {
            return _type;
        }

        set { _type = value; }
    }

    public int BiCompression
    {
        get
        {
            return _bicompression;
        }

        set
        {
            _bicompression = value;
        }
    }

    /// <summary>
    /// 计算bmp图片的宽和高
    /// </summary>
    /// <param name="ba"></param>
    /// <param name="bb"></param>
    /// <param name="bc"></param>
    /// <param name="bd"></param>
    /// <returns></returns>
    public int ParseBmpWidthNHeight(byte ba, byte bb, byte bc, byte bd)
    {
        // Reads the four bytes little-endian, lowest first: 32, 3, 0, 0 gives 32 + 3×256 = 800.
        // The sum is an int, so a last byte of 128 or more wraps negative, which ParseBmp rejects
        // for width and height.
        int woh = 0;
        int hxOne = ba;
        int hxTwo = bb * 256;
        int hxThree = bc * (int)(Mathf.Pow(256f, 2f));
        int hxFour = bd * (int)(Mathf.Pow(256f, 3f));
        woh = hxOne + hxTwo + hxThree + hxFour;
        return woh;
    }
    public Texture2D ParseBmp(byte[] lbytes)
    {
        if (lbytes == null || lbytes.Length < 54)
        {
            throw new ArgumentException("bmp header incomplete");
        }
        this._width = ParseBmpWidthNHeight(lbytes[18], lbytes[19], lbytes[20], lbytes[21]);
        this._height = ParseBmpWidthNHeight(lbytes[22], lbytes[23], lbytes[24], lbytes[25]);
        this.Type = lbytes[28];
        this.BiCompression = lbytes[30];
        this._offset = ParseBmpWidthNHeight(lbytes[10], lbytes[11], lbytes[12], lbytes[13]);

        // Each check throws before any Texture2D exists. The product check keeps width×height
        // within an int for the Color array.
        if (_width <= 0 || _height <= 0 || (long)_width * _height > int.MaxValue || RequiredLength() > lbytes.Length)
        {
            throw new ArgumentException("bmp size does not match data");
        }

        var tex = new Texture2D(Width, Height);
        var col = ParseBmp(ref lbytes);
        tex.SetPixels(col);
        tex.Apply();
        return tex;
    }

    /// <summary>
    /// Gives the minimum file size, counted from the 54-byte header on. For 24-bit, every row but
    /// the last adds width % 4 padding bytes, so 5×2 needs 54 + 30 + 1 = 85. Other depths round the
    /// total bits up to bytes, with at least 1 bit per pixel, so 2×2 at 32 bits needs 54 + (128 +
    /// 7) / 8 = 70.
    /// </summary>
    private long RequiredLength()
    {
        long pixels = (long)_width * _height;
        if (_type == 24)
        {
            return 54 + pixels * 3 + (long)(_width % 4) * (_height - 1);
        }
        return 54 + (pixels * Math.Max(_type, 1) + 7) / 8;
    }
    /// <summary>
    ///  解析图片拿到 orgin image
    /// </summary>
    public Color[] ParseBmp(ref byte[] bytes)
    {
        Color[] lcolors = new Color[this._width * this._height];
        if (this.Type == 4)
        {
            //16色位图
            lcolors = Parse4Bmp(bytes, lcolors);
        }
        else if (this.Type == 8)
        {
            //256色位图
            lcolors = Parse8Bmp(bytes, lcolors);
        }
        else if (this.Type == 16)
        {
            lcolors = Parse16Bmp(bytes, lcolors);
        }
        else if (this.Type == 24)
        {
            //24位图
            lcolors = Parse24Bmp(bytes, lcolors);
        }
        else if (this.Type == 32)
        {
            //32位图
            lcolors = Parse32Bmp(bytes, lcolors);
        }
        return lcolors;
    }

    public Color[] Parse4Bmp(byte[] bytes, Color[] colors)
    {
        return ParseIndexedBmp(bytes, colors);
    }
    public Color[] Parse8Bmp(byte[] bytes, Color[] colors)
    {
        return ParseIndexedBmp(bytes, colors);
    }

    /// <summary>
    /// 4- and 8-bit pixels are indexes into the colour table that follows the 54-byte header
    /// (1 &lt;&lt; Type entries of B,G,R,0). Pixels start at the data offset (_offset),
    /// rows run bottom-up and are padded to 4 bytes, and 4-bit pixels take the high nibble first.
    /// </summary>
    private Color[] ParseIndexedBmp(byte[] bytes, Color[] colors)
    {
        // The table has 16 entries for 4-bit and 256 for 8-bit. Each entry is four bytes in blue,
        // green, red order, hence t + 2 for red.
        Color[] table = new Color[1 << this.Type];
        for (int i = 0; i < table.Length; i++)
        {
            int t = 54 + i * 4;
            table[i] = new Color((float)bytes[t + 2] / 255, (float)bytes[t + 1] / 255, (float)bytes[t] / 255);
        }
        // Row bytes are rounded up to a multiple of 4: width 10 at 4 bits gives (40 + 31) / 32 × 4
        // = 8, and at 8 bits gives 12.
        int rowBytes = (_width * this.Type + 31) / 32 * 4;
        for (int iy = 0; iy < _height; iy++)
        {
            for (int ix = 0; ix < _width; ix++)
            {
                int index;
                if (this.Type == 4)
                {
                    byte b = bytes[_offset + iy * rowBytes + ix / 2];
                    // Column 3 reads byte 1 and, being odd, keeps its low nibble.
                    index = ix % 2 == 0 ? b >> 4 : b & 15;
                }
                else
                {
                    index = bytes[_offset + iy * rowBytes + ix];
                }
                colors[iy * _width + ix] = table[index];
            }
        }
        return colors;
    }

    public Color[] Parse16Bmp(byte[] bytes, Color[] colors)
    {
        // Padded row width in pixels at two bytes each: width 3 becomes 4 pixels, which is 8
        // bytes.
        int lRest = _width + _width % 2;
        // Compression 0 is 5-5-5 read from byte 54, and 3 is 5-6-5 read from _offset. Any other
        // value leaves the colours unset.
        if (this._bicompression == 0)
        {
            for (int ix = 0; ix < _width; ix++)
            {
                for (int iy = 0; iy < _height; iy++)
                {
                    int lI = iy * _width + ix;
                    // Two bytes per pixel, little-endian, from 54 on; rows are padded to lRest
                    // pixels (4 bytes).
                    int lP = (iy * lRest + ix) * 2;
                    // The high byte holds red in bits 6 to 2 plus two green bits, and shifting
                    // left 1 then right 3 drops the green bits. Green joins those two bits, raised
                    // by 3, to the low byte's top three bits; blue is the low byte's bottom five.
                    int lR = (bytes[lP + 55]) << 1 >> 3;
                    int lG = ((bytes[lP + 55] << 6 & 255) >> 3) + (bytes[lP + 54] >> 5);
                    int lB = (bytes[lP + 54] & 31);
                    Color col = new Color((float)lR / 32, (float)lG / 32, (float)lB / 32);
                    colors[lI] = col;
                }
            }
        }
        else if (this._bicompression == 3)
        {
            // 5-6-5 pixels start at the data offset, after the colour masks.
            for (int ix = 0; ix < _width; ix++)
            {
                for (int iy = 0; iy < _height; iy++)
                {
                    int lI = iy * _width + ix;
                    int lP = _offset + (iy * lRest + ix) * 2;
                    // Red is the high byte's top five bits, and green is its low three joined to
                    // the low byte's top three. Green has six bits, hence the divide by 64.
                    int lR = bytes[lP + 1] >> 3;
                    int lG = ((bytes[lP + 1] & 7) << 3) + (bytes[lP] >> 5);
                    int lB = (bytes[lP] & 31);
                    Color col = new Color((float)lR / 32, (float)lG / 64, (float)lB / 32);
                    colors[lI] = col;
                }
            }
        }
        return colors;
    }

    public Color[] Parse24Bmp(byte[] bytes, Color[] colors)
    {
        // A row is 3 × width bytes padded to a multiple of 4, and that padding equals width % 4:
        // width 5 gives 15 bytes plus 1.
        int lrowoffset = _width % 4;
        for (int ix = 0; ix < _width; ix++)
        {
            for (int iy = 0; iy < _height; iy++)
            {
                int li = iy * _width + ix;
                // Pixels are stored blue, green, red, so red is at +56. Each earlier row adds
                // lrowoffset bytes.
                byte lr = bytes[(iy * _width + ix) * 3 + 56 + lrowoffset * iy];
                byte lg = bytes[(iy * _width + ix) * 3 + 55 + lrowoffset * iy];
                byte lb = bytes[(iy * _width + ix) * 3 + 54 + lrowoffset * iy];

                Color col = new Color((float)lr / 255, (float)lg / 255, (float)lb / 255);
                colors[li] = col;
            }
        }
        return colors;
    }
    public Color[] Parse32Bmp(byte[] bytes, Color[] colors)
    {
        //BGRA
        for (int i = 54; i < bytes.Length - 3 && (i - 54) / 4 < colors.Length; i += 4)
        {
            float r = bytes[i + 2] / 255f;
            float g = bytes[i + 1] / 255f;
            float b = bytes[i] / 255f;
            float a = bytes[i + 3] / 255f;
            Color col = new Color(r, g, b, a);
            colors[(i - 54) / 4] = col;
        }
        return colors;
    }
}
