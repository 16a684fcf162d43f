/*
 * Defines the shared enums for device kind, playback mode, projection shape, image layout, load
 * progress, media kind and source layout, plus a struct pairing a layout with a projection type.
 */
using System;
using UnityEngine;

using OBMENEX;

public enum DEVICE_TYPE
{
    NORMAL_SIMGLE_SCREEN = 0,
    VR_STAND_SCREEN = 1,
    SP_3DTV = 2
}

public enum MEDIA_PLAY_MODE
{
    e_None = 0,
    e_BakeEye = 1,
    e_VRMode = 2
}

public enum PROJECT_TYPE
{
    /// <summary>
    /// Each shape has a single-image value and a _DUAL value numbered one higher.
    /// </summary>
    SPHERE_360 = 1,
    SPHERE_360_DUAL = 2,
    SPHERE_180 = 3,
    SPHERE_180_DUAL = 4,
    CUBE = 5,
    CUBE_DUAL = 6,
    CYLINDER_360 = 7,
    CYLINDER_360_DUAL = 8,
    CYLINDER_180 = 9,
    CYLINDER_180_DUAL = 10,
    PLANE = 11,
    PLANE_DUAL = 12,
    LiGuang_360 = 13,//--鱼眼
    LiGuang_360_Dual = 14
}

public enum IMG_LAYOUT_FORMAT
{
    NORMAL = 1,
    DUAL_LR = 2,
    DUAL_TB = 3
}

public enum LoadState
{
    LOAD_NONE,
    LOADING,
    LOAD_FINISH,
    LOAD_ERROR
}

public enum MEDIA_TYPE
{
    UNSUPPORT,
    PICTURE,
    VIDEO,
    ROAM      //漫游
    ,
    PPT3D,     //PPT3D
    LAB,       //lab
    MODEL      //三维资源
}

//视频文件排列方式
public enum MEDIA_LAYOUT_TYPE
{
    NORMAL = 1  // 普通
    ,
    LIGUANG     // 鱼眼
    ,
    LEFT_RIGHT  // 内容左右排列
    ,
    TOP_BOTTOM  // 内容上下排列
}


namespace OBMENEX
{
    /// <summary>
    /// Pairs the first two values that SetProjectee on ILProjectee takes.
    /// </summary>
    public struct ProjecteeType
    {
        public IMG_LAYOUT_FORMAT lformat;
        public PROJECT_TYPE projecttype;
    };
}

public enum jsontype
{
    Value_Number,
    Value_String,
    Array,
    Object
}
