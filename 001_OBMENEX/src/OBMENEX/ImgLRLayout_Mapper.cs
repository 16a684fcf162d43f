/*
 * Maps a side-by-side stereo texture onto a left and a right mesh by squeezing each mesh's u
 * coordinates into one half: the left into 0-0.5 and the right into 0.5-1.
 */
using UnityEngine;

namespace OBMENEX
{
	/// <summary>
	/// 左右图纹理分布 
	/// </summary>
	public class ImgLRLayout_Mapper : ImgLayout_BaseMapper
	{
		public ImgLRLayout_Mapper()
		{
			format = IMG_LAYOUT_FORMAT.DUAL_LR;
		}
		public override void ResetUVMap(GameObject left,GameObject right)
		{
			if(left!=null)
			{
				CgMeshUVLeft(left.GetComponent<MeshFilter>().mesh);
			}
			if(right!=null)
			{
				CgMeshUVRight(right.GetComponent<MeshFilter>().mesh);
			}

		}

		private void CgMeshUVLeft(Mesh mesh)
		{
			if(mesh==null)
				return;
			
			Vector2[] uvs=mesh.uv;
			for(int i=0;i<uvs.Length;i++)
			{
				// Works on the UVs the mesh has now: u=1 becomes 0.5 on the left and 1 on the
				// right. A second call on the same left mesh turns 0.5 into 0.25.
				uvs[i] = new Vector2(uvs[i].x*0.5f,uvs[i].y);
			}
			mesh.uv = uvs;
		}
		private void CgMeshUVRight(Mesh mesh)
		{
			if(mesh==null)
				return;
			
			Vector2[] uvs=mesh.uv;
			for(int i=0;i<uvs.Length;i++)
			{
				uvs[i] = new Vector2(0.5f+uvs[i].x*0.5f,uvs[i].y);
			}
			mesh.uv = uvs;
		}
	}

}
