/*
 * Wraps the slider's value in value2: reading returns value, and writing calls Set with the new
 * value and false.
 */
using UnityEngine;
namespace Media
{
    /// <summary>
    /// 滑块类
    /// </summary>
    public class VRVideoSlider : VideoSlider
    {
        public float value2
        {
            get
            {
                return this.value;
            }
            set
            {
                this.Set(value, false);
            }
        }
    }
}
