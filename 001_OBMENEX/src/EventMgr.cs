using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// unityevent : 内部函数绑定的都是addlistener 类型的  外部 通过unityevent.invoke();调用 UI button绑定的也是unityevent
/// action  : 内部函数绑定的都是 += 类型的 , 外部通过 +=绑定外部函数 , 可传递参数
/// </summary>
public static class EventMgr
{
    /// <summary>
    /// Static, so listeners persist until removed explicitly.
    /// </summary>
    public static UnityEvent applicationExit = new UnityEvent();
}
