/*
 * Splits one texture into six faces and assigns them to a skybox material. Start calls
 * LProjectee_Toolkit.Box_Split and maps the array indices to the material's face slots; Box_Split
 * forwards to the same toolkit call, and Box_Split2 cuts the texture into six strips itself.
 */
using UnityEngine;
using OBMENEX;

public class SplitTex_test : MonoBehaviour {

    public Texture2D orgTes;
    public Material skyBox;
    public Texture2D[] targetR;
	// Use this for initialization
	void Start () {

        targetR = LProjectee_Toolkit.Box_Split(orgTes);

        // Box_Split must return at least six textures, because indices 0 to 5 are read.
        skyBox.SetTexture("_FrontTex", targetR[4]);
        skyBox.SetTexture("_BackTex", targetR[2]);
        skyBox.SetTexture("_LeftTex", targetR[3]);
        skyBox.SetTexture("_RightTex", targetR[5]);
        skyBox.SetTexture("_UpTex", targetR[1]);
        skyBox.SetTexture("_DownTex", targetR[0]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    public Texture2D[] Box_Split( Texture2D tex)
    {
        return LProjectee_Toolkit.Box_Split(tex);
    }

    public Texture2D[] Box_Split2(Texture2D tex)
    {
        Texture2D[] target = new Texture2D[6];
        // Each face is one sixth of the height; for a 1000 pixel tall texture lenSec is 166.67,
        // faces are 166 rows tall and start at rows 0, 166, 333, 500, 666 and 833.
        float lenSec = tex.height / 6.0f;
        int faceWidth = tex.width-5; int faceHeight = Mathf.FloorToInt(lenSec);
        int x = 0;

        int y = 0;
        // GetPixels counts rows from the bottom, so target[0] is the lowest strip and target[5]
        // the highest.
        Color[] col = tex.GetPixels(x, y, faceWidth, faceHeight);
        // Each strip gets its own new texture; Apply uploads the copied pixels before the texture
        // is stored.
        Texture2D Tcopy = new Texture2D(faceWidth, faceHeight);
        Tcopy.SetPixels(col);
        Tcopy.Apply();
        target[0] = Tcopy;

        y = Mathf.FloorToInt(lenSec);
        col = tex.GetPixels(x, y, faceWidth, faceHeight);
        Tcopy = new Texture2D(faceWidth, faceHeight);
        Tcopy.SetPixels(col);
        Tcopy.Apply();
        target[1] = Tcopy;

        y = Mathf.FloorToInt(lenSec*2);
        col = tex.GetPixels(x, y, faceWidth, faceHeight);
        Tcopy = new Texture2D(faceWidth, faceHeight);
        Tcopy.SetPixels(col);
        Tcopy.Apply();
        target[2] = Tcopy;

        y = Mathf.FloorToInt(lenSec*3);
        col = tex.GetPixels(x, y, faceWidth, faceHeight);
        Tcopy = new Texture2D(faceWidth, faceHeight);
        Tcopy.SetPixels(col);
        Tcopy.Apply();
        target[3] = Tcopy;

        y = Mathf.FloorToInt(lenSec*4);
        col = tex.GetPixels(x, y, faceWidth, faceHeight);
        Tcopy = new Texture2D(faceWidth, faceHeight);
        Tcopy.SetPixels(col);
        Tcopy.Apply();
        target[4] = Tcopy;

        y = Mathf.FloorToInt(lenSec*5);
        col = tex.GetPixels(x, y, faceWidth, faceHeight);
        Tcopy = new Texture2D(faceWidth, faceHeight);
        Tcopy.SetPixels(col);
        Tcopy.Apply();
        target[5] = Tcopy;

        return target;
    }

}
