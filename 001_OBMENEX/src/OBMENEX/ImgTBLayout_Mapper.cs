/*
 * Maps a top-bottom stereo texture: the left mesh's v is squeezed into 0.5-1 and the right mesh's
 * v into 0-0.5, while u is unchanged.
 */
using UnityEngine;

namespace OBMENEX
{
	/// <summary>
	/// 上下格式图片分布
	/// </summary>
	public class ImgTBLayout_Mapper : ImgLayout_BaseMapper
	{
		public ImgTBLayout_Mapper()
		{
			format = IMG_LAYOUT_FORMAT.DUAL_TB;
		}
		public override void ResetUVMap(GameObject left,GameObject right)
		{
			if(left!=null)
			{
				CgMeshUVUp(left.GetComponent<MeshFilter>().mesh);
			}
			if(right!=null)
			{
				CgMeshUVDown(right.GetComponent<MeshFilter>().mesh);
			}

		}
		private void CgMeshUVDown(Mesh mesh)
		{
			if(mesh==null)
				return;
			
			Vector2[] uvs=mesh.uv;
			for(int i=0;i<uvs.Length;i++)
			{
				// v=1 becomes 0.5 here and stays 1 in CgMeshUVUp. Like the side-by-side mapper, it
				// rescales whatever UVs the mesh currently holds.
				uvs[i] = new Vector2(uvs[i].x,uvs[i].y*0.5f);
			}
			mesh.uv = uvs;
			
		}
		private void CgMeshUVUp(Mesh mesh)
		{
			if(mesh==null)
				return;
			
			Vector2[] uvs=mesh.uv;
			for(int i=0;i<uvs.Length;i++)
			{
				uvs[i] = new Vector2(uvs[i].x,0.5f+uvs[i].y*0.5f);
			}
			mesh.uv = uvs;
		}
	}
}
