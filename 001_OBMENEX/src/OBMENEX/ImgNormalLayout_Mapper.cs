/*
 * Layout for single-image textures: it reports NORMAL and leaves the UVs of both meshes untouched.
 */
using UnityEngine;

namespace OBMENEX
{
	/// <summary>
	/// 非左右格式
	/// </summary>
	public class ImgNormalLayout_Mapper : ImgLayout_BaseMapper 
	{
		public ImgNormalLayout_Mapper()
		{
			format = IMG_LAYOUT_FORMAT.NORMAL;
		}
		public override void ResetUVMap(GameObject left,GameObject right)
		{

		}


	}
}
