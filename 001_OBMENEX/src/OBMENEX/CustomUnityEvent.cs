/*
 * Non-generic, [Serializable] subclasses of UnityEvent for int, bool and DEVICE_TYPE, so Unity can
 * serialize them and show them in the Inspector.
 */
using UnityEngine.Events;

namespace OBMENEX
{
    [System.Serializable]
    public class IntUnityEvent : UnityEvent<int>
    {
    }
    [System.Serializable]
    public class BoolUnityEvent : UnityEvent<bool>
    {
    }
    [System.Serializable]
    public class CustomDeviceUnityEvent : UnityEvent<DEVICE_TYPE>
    {
    }
}
