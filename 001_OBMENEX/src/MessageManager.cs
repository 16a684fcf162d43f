/*
 * A lazily created shared dispatcher that maps a message name to a multicast delegate. Registering
 * a name again chains the callback, so the same callback registered twice runs twice.
 * Unregistering removes one instance and drops the key once no callback is left. Sending a name
 * that nobody registered does nothing.
 */
using System.Collections.Generic;

public class MessageManager
{
    public delegate void CommonEvent(object data);

    /// <summary>
    /// 视频播放器消息消息
    /// </summary>
    public static string VideoPlayEnd = "VideoPlayEnd";

    private static MessageManager instance = null;
    private Dictionary<string, CommonEvent> m_dicEvents = new Dictionary<string, CommonEvent>();

    public static MessageManager GetInstance()
    {
        if (instance == null)
            instance = new MessageManager();
        return instance;
    }

    public void RegisterMessage(string message, CommonEvent callBack)
    {
        if (m_dicEvents.ContainsKey(message))
        {
            m_dicEvents[message] += callBack;
        }
        else
        {
            m_dicEvents.Add(message, callBack);
        }
    }

    public void UnRegisterMessage(string message, CommonEvent callBack)
    {
        if (m_dicEvents.ContainsKey(message))
        {
            m_dicEvents[message] -= callBack;
            if (m_dicEvents[message] == null)
            {
                m_dicEvents.Remove(message);
            }
        }
    }

    public void SendMessage(string message, object param)
    {
        if (m_dicEvents.ContainsKey(message))
        {
            m_dicEvents[message](param);
        }
    }
}
