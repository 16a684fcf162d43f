/*
 * Keeps two cameras' culling masks in step with the device type announced through
 * LProjecteeManager.m_SeportDeviceCg. Start records the original masks and subscribes; the handler
 * strips the opposite eye's layer for VR_STAND_SCREEN and restores the recorded masks for SP_3DTV.
 */
using UnityEngine;
namespace OBMENEX
{
    public class PrejecteeSpDeviceCgSetting : MonoBehaviour
    {
        //扩展：务必确保left,right默认的CullMask参数是正确的设置！
        public Camera left;
        public Camera right;
        //原始Mask值
        private int orgLeftCullMask;
        private int orgRightCullMask;
        /// <summary>
        /// Both cameras must be assigned before Start runs, since their masks are read here.
        /// </summary>
        void Start()
        {
            orgLeftCullMask = left.cullingMask;
            orgRightCullMask = right.cullingMask;
            LProjecteeManager.m_SeportDeviceCg.AddListener(OnSeportDeviceCg);
        }

        // Update is called once per frame
        void Update()
        {

        }

        //供设备类型切换执行调用
        private void OnSeportDeviceCg(DEVICE_TYPE type)
        {
            //避免多次重复修改原始值
            if (orgLeftCullMask == left.cullingMask && orgRightCullMask == right.cullingMask)
            {
                // Only runs while both masks still equal the recorded ones, so repeated events do
                // not strip the bits again.
                if (type == DEVICE_TYPE.VR_STAND_SCREEN)
                {
                    left.cullingMask = left.cullingMask & ~(1 << LayerMask.NameToLayer("RightView"));
                    right.cullingMask = right.cullingMask & ~(1 << LayerMask.NameToLayer("LeftView"));
                }
            }
            else
            {
                //平行视界的显示面恢复原始值（不在调用原始创建值，防止显示与原有模式差异）
                if (type == DEVICE_TYPE.SP_3DTV)
                {
                    // Reached only after a mask has changed, so it puts back what Start recorded.
                    left.cullingMask = orgLeftCullMask;
                    right.cullingMask = orgRightCullMask;
                }
            }
        }
    }
}
