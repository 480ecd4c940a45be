// Plain stand-in for the EasyTouch plug-in (touch gestures): it raises its pinch and two-finger swipe events
// when the host feeds a touch screen's gesture.
public class Gesture
{
    public float deltaPinch;
    public UnityEngine.Vector2 swipeVector;
}

public static class EasyTouch
{
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void Swipe2FingersHandler(Gesture gesture);
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event Swipe2FingersHandler On_Swipe2Fingers;

    /// <summary>A pinch: fingers apart (positive) zooms out; together (negative) zooms in.</summary>
    public static void Pinch(float delta)
    {
        var g = new Gesture { deltaPinch = System.Math.Abs(delta) };
        if (delta > 0) { if (On_PinchOut != null) On_PinchOut(g); }
        else if (On_PinchIn != null) On_PinchIn(g);
    }
    /// <summary>Drops every listener, for a new run in the same process.</summary>
    public static void Forget() { On_PinchIn = null; On_PinchOut = null; On_Swipe2Fingers = null; }

    public static void Swipe2Fingers(UnityEngine.Vector2 vector)
    {
        if (On_Swipe2Fingers != null) On_Swipe2Fingers(new Gesture { swipeVector = vector });
    }
}
