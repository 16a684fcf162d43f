/*
 * Keeps one instance of each projection type and one mapper for each image layout, and switches
 * the visible projection on request. SetProjectee hides the previous projection, activates the new
 * one, which binds the shared left and right objects, and then lets the layout mapper rewrite
 * their UVs. The position, rotation, scale and texture setters all act on what Shown yields for
 * the current projection: the left object, plus the right one for a dual type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace OBMENEX
{
    /// <summary>
    /// 投影体管理: shows one projection at a time and maps the image layout onto it. Even
    /// PROJECT_TYPE values are the dual (per-eye) ones.
    /// </summary>
    public class LProjecteeManager : ILProjectee
    {
        public static CustomDeviceUnityEvent m_SeportDeviceCg = new CustomDeviceUnityEvent();

        private Dictionary<PROJECT_TYPE, CLProjecteeBase> m_Projectees = new Dictionary<PROJECT_TYPE, CLProjecteeBase>();
        private Dictionary<IMG_LAYOUT_FORMAT, ImgLayout_BaseMapper> m_Mappers = new Dictionary<IMG_LAYOUT_FORMAT, ImgLayout_BaseMapper>();
        private CLProjecteeBase m_Current;
        private string m_TextureName = string.Empty;

        public LProjecteeManager()
        {
            CLProjecteeBase[] projectees = new CLProjecteeBase[]
            {
                new CLProjectee_360Panorame(), new CLProjectee_360Panor_Dual(),
                new CLProjectee_180Panorame(), new CLProjectee_180Panor_Dual(),
                new CLProjectee_Cube(), new CLProjectee_Cube_Dual(),
                new CLProjectee_360PanorCylinder(), new CLProjectee_360PanorCylinder_Dual(),
                new CLProjectee_Plane(), new CLProjectee_Plane_Dual(),
                new CLProjectee_LiGuangPanorame(), new CLProjectee_LiGuangPanorame_Dual(),
            };
            foreach (CLProjecteeBase projectee in projectees)
            {
                m_Projectees[projectee.m_Type] = projectee;
            }
            ImgLayout_BaseMapper[] mappers = new ImgLayout_BaseMapper[] { new ImgNormalLayout_Mapper(), new ImgLRLayout_Mapper(), new ImgTBLayout_Mapper() };
            foreach (ImgLayout_BaseMapper mapper in mappers)
            {
                m_Mappers[mapper.Format] = mapper;
            }
        }

        private bool IsDual
        {
            // A type whose integer value is 2 counts as dual and one whose value is 1 as single;
            // with no projection chosen yet, nothing is dual.
            get { return m_Current != null && (int)m_Current.m_Type % 2 == 0; }
        }

        public void SetProjectee(IMG_LAYOUT_FORMAT lformat, PROJECT_TYPE ptype, Texture2D tex)
        {
            CLProjecteeBase projectee;
            if (!m_Projectees.TryGetValue(ptype, out projectee))
            {
                Logger.LogFormat("不支持的投影类型：{0}", ptype);
                return;
            }
            if (m_Current != null)
            {
                // The previous projection is hidden first, because both share the static m_left
                // and m_right that the new Active rebinds.
                m_Current.DeActive();
            }
            m_Current = projectee;
            projectee.Active(tex);
            m_TextureName = tex.name;
            // Runs after Active so the mapper works on the newly bound objects; a single
            // projection passes null for the right one. The layout must be one of the three
            // registered formats, or the dictionary indexer throws KeyNotFoundException.
            m_Mappers[lformat].ResetUVMap(CLProjecteeBase.m_left, IsDual ? CLProjecteeBase.m_right : null);
        }

        private IEnumerable<GameObject> Shown()
        {
            if (m_Current == null)
            {
                yield break;
            }
            yield return CLProjecteeBase.m_left;
            if (IsDual)
            {
                yield return CLProjecteeBase.m_right;
            }
        }

        public void SetPosition(Vector3 pos)
        {
            foreach (GameObject obj in Shown())
            {
                obj.transform.position = pos;
            }
        }

        public void SetRotation(Vector3 rot)
        {
            foreach (GameObject obj in Shown())
            {
                obj.transform.eulerAngles = rot;
            }
        }

        public void SetScale(Vector3 scale)
        {
            foreach (GameObject obj in Shown())
            {
                obj.transform.localScale = scale;
            }
        }

        public void UpdateTex(Texture2D tex)
        {
            foreach (GameObject obj in Shown())
            {
                // Reading the renderer's material property gives this renderer its own material
                // instance, so the new texture is set per object.
                obj.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", tex);
            }
            m_TextureName = tex.name;
        }

        public string GetTextureName()
        {
            return m_TextureName;
        }
    }
}
