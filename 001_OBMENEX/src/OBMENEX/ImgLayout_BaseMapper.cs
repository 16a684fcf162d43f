/*
 * Base for the texture layout mappers. Subclasses set format in their constructors and override
 * ResetUVMap, which does nothing here.
 */
using UnityEngine;

namespace OBMENEX
{
	/// <summary>
	/// Img Layout 纹理处理
	/// </summary>
	public class ImgLayout_BaseMapper
	{
		protected IMG_LAYOUT_FORMAT format;

		public ImgLayout_BaseMapper()
		{
		}

		public IMG_LAYOUT_FORMAT Format
		{
			get{ return format;}
		}

		public virtual void ResetUVMap(UnityEngine.GameObject left,UnityEngine.GameObject right)
		{
			
		}
	}
}
