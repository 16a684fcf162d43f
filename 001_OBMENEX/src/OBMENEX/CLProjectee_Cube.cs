/*
 * Single-screen cube mode. Init puts the left cube mesh object in the shared m_left on the Default
 * layer and calls Reset. Active shows it with tex and reports NORMAL_SIMGLE_SCREEN. DeActive is
 * whatever CLProjecteeBase provides.
 */
using UnityEngine;

namespace OBMENEX
{
	/*
	 * 描述： CubePanorame
	 * */
	public class CLProjectee_Cube : CLProjecteeBase 
	{
		public CLProjectee_Cube()
		{
            m_Type = PROJECT_TYPE.CUBE;
		}

		public override void Active (Texture2D tex)
		{
			Init();
			m_left.SetActive(true);
			(m_left.GetComponent<MeshRenderer>()).material.SetTexture("_MainTex", tex);
            LProjecteeManager.m_SeportDeviceCg.Invoke(DEVICE_TYPE.NORMAL_SIMGLE_SCREEN);
		}

	
		private void Init ()
		{
            leftMesh = GetMeshDataManger().PCubeMeshLeft;
            CLProjecteeBase.m_left = leftMesh.OrgMeshObj;
			CLProjecteeBase.m_left.layer = LayerMask.NameToLayer("Default");
			Reset ();
		}
	}
}
