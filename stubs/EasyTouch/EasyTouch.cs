// Replacement for EasyTouch, which cannot be had here: Gesture and the static events that the
// project subscribes to, raised by an EasyTouch component in the scene from the mouse in Input.
// A press released within 0.3 s without moving is a tap; a second tap within 0.3 s of the first is
// a double tap instead; moving while pressed is a swipe, and releasing it ends the swipe.
using UnityEngine;

public class Gesture
{
    public Vector2 position;
    public Vector2 deltaPosition;
}

public class EasyTouch : MonoBehaviour
{
    public delegate void TouchHandler(Gesture gesture);
    public static event TouchHandler On_SimpleTap;
    public static event TouchHandler On_DoubleTap;
    public static event TouchHandler On_Swipe;
    public static event TouchHandler On_SwipeEnd;

    const float TapTime = 0.3f;
    const float SwipeDistance = 5f;
    Vector3 startPos, lastPos;
    float downTime, lastTapTime = -1f;
    bool swiping;

    void Update()
    {
        Vector3 pos = Input.mousePosition;
        if (Input.GetMouseButtonDown(0))
        {
            startPos = lastPos = pos;
            downTime = Time.time;
            swiping = false;
        }
        else if (Input.GetMouseButton(0))
        {
            if (swiping || Vector3.Distance(pos, startPos) > SwipeDistance)
            {
                swiping = true;
                Raise(On_Swipe, pos, pos - lastPos);
            }
            lastPos = pos;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (swiping)
            {
                Raise(On_SwipeEnd, pos, pos - lastPos);
            }
            else if (Time.time - downTime <= TapTime)
            {
                if (lastTapTime >= 0 && Time.time - lastTapTime <= TapTime)
                {
                    lastTapTime = -1f;
                    Raise(On_DoubleTap, pos, Vector2.zero);
                }
                else
                {
                    lastTapTime = Time.time;
                    Raise(On_SimpleTap, pos, Vector2.zero);
                }
            }
            swiping = false;
        }
    }

    static void Raise(TouchHandler handler, Vector2 pos, Vector2 delta)
    {
        if (handler != null) handler(new Gesture { position = pos, deltaPosition = delta });
    }
}
