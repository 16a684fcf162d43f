/*
 * Contract for a projection surface: set layout, projection type and texture, transform it, swap
 * textures, report its texture name.
 */
using UnityEngine;
						
/// <summary>
/// 投影体接口
/// </summary>
public interface ILProjectee
{
    void SetProjectee(IMG_LAYOUT_FORMAT lformat, PROJECT_TYPE ptype, Texture2D tex);
    void SetPosition(Vector3 pos);
    void SetRotation(Vector3 rot);
    void SetScale(Vector3 scale);
    void UpdateTex(Texture2D tex);
 	string GetTextureName();
}
