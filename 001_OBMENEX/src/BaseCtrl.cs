/*
 * Maps a media item's layout type onto projection settings and hands them to the shared projectee,
 * with Texture2D.blackTexture as the first texture. Top-bottom and left-right pick the dual
 * layouts on a 360 sphere, LIGUANG uses left-right with its own projection type, and any other
 * layout stays normal on the sphere.
 */
using UnityEngine;
using Media;
using OBMENEX;

public class BaseCtrl : MonoBehaviour
{
    //工程机
    protected ILProjectee mProjectee = null;

    public void PlayMedia(MediaInfo info)
    {
        IMG_LAYOUT_FORMAT imgLayoutFormat = IMG_LAYOUT_FORMAT.NORMAL;
        PROJECT_TYPE projectType = PROJECT_TYPE.SPHERE_360;
        switch (info.mediaLayoutType)
        {
            case MEDIA_LAYOUT_TYPE.TOP_BOTTOM:
                imgLayoutFormat = IMG_LAYOUT_FORMAT.DUAL_TB;
                break;
            case MEDIA_LAYOUT_TYPE.LEFT_RIGHT:
                imgLayoutFormat = IMG_LAYOUT_FORMAT.DUAL_LR;
                break;
            case MEDIA_LAYOUT_TYPE.LIGUANG:
                imgLayoutFormat = IMG_LAYOUT_FORMAT.DUAL_LR;
                projectType = PROJECT_TYPE.LiGuang_360;
                break;
            default:
                imgLayoutFormat = IMG_LAYOUT_FORMAT.NORMAL;
                break;
        }

        Logger.LogFormat("projectee layout:{0},MediaCenter.mediaInfo.mediaLayoutType:{1}", imgLayoutFormat, info.mediaLayoutType);
        // The projectee is fetched again on each call and kept in the field for subclasses.
        mProjectee = LProjectee_Toolkit.ProjectManager;
        mProjectee.SetProjectee(imgLayoutFormat, projectType, Texture2D.blackTexture);
    }
}
