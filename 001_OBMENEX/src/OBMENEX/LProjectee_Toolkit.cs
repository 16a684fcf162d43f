/*
 * Holds the single projection manager, made on first access, and cuts a vertical strip texture
 * into six faces, one per sixth of its height.
 */
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 投影工具: the one projection manager, and the cube strip splitter.
    /// </summary>
    public static class LProjectee_Toolkit
    {
        private static LProjecteeManager s_ProjectManager = null;

        public static ILProjectee ProjectManager
        {
            get
            {
                if (s_ProjectManager == null)
                {
                    s_ProjectManager = new LProjecteeManager();
                }
                return s_ProjectManager;
            }
        }

        public static Texture2D[] Box_Split( Texture2D tex)
        {
            Texture2D[] target = new Texture2D[6];
            // With a 512 by 3001 texture, lenSec is about 500.17, each face is 500 pixels high,
            // and face i starts at floor(i times lenSec): 0, 500, 1000, 1500, 2000, 2500.
            // GetPixels counts y from the bottom, so face 0 is the bottom band.
            float lenSec = tex.height / 6.0f;
            int faceWidth = tex.width;  int faceHeight = Mathf.FloorToInt(lenSec);
            for (int i = 0; i < 6; i++)
            {
                int x = 0;
                int y = Mathf.FloorToInt(i * lenSec);
                Color[] col = tex.GetPixels(x, y, faceWidth, faceHeight);
                Texture2D Tcopy = new Texture2D(faceWidth, faceHeight);
                Tcopy.SetPixels(col);
                Tcopy.Apply();
                target[i] = Tcopy;
            }
            return target;
        }
    }
}
