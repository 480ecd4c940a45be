/*
 * Drives a tk2d camera from EasyTouch gestures. A two-finger swipe pans the camera inside fixed
 * x/y bounds, and pinches change its zoom factor, which may overshoot the limits by 0.2. Once no
 * finger touches the screen, Update pulls the zoom back inside ZoomMin..ZoomMax, and whenever the
 * zoom is near 1 it eases the camera back to its start position.
 */
using UnityEngine;

public class BoardCamera : MonoBehaviour
{

    public tk2dCamera selectedCamera;

    public int UpBound = -194;
    public int DownBound = 130;
    public int LeftBound = -60;
    public int RightBound = 120;

    public float ZoomMax = 2f;
    public float ZoomMin = 1f;

    /// <summary>
    /// Captured from this object's own transform in Start, not from selectedCamera; Update lerps
    /// the camera toward it.
    /// </summary>
    public Vector3 CenterPosition;

    private void Start()
    {
        EasyTouch.On_PinchIn += ZoomIn;
        EasyTouch.On_PinchOut += ZoomOut;
        EasyTouch.On_Swipe2Fingers += Swipe;
        CenterPosition = transform.position;

    }

    private void OnDestroy()
    {
        // Unsubscribing from the static EasyTouch events keeps them from calling into this
        // component after it is destroyed.
        EasyTouch.On_PinchIn -= ZoomIn;
        EasyTouch.On_PinchOut -= ZoomOut;
        EasyTouch.On_Swipe2Fingers -= Swipe;
    }

    private void Swipe(Gesture gesture)
    {
        
        // The swipe vector is normalized, so every call pans exactly 10 units opposite the
        // finger's direction whatever the swipe speed, and z is pinned at -10.
        selectedCamera.transform.position = new Vector3 ( selectedCamera.transform.position.x - (gesture.swipeVector.normalized.x*10f), selectedCamera.transform.position.y - (gesture.swipeVector.normalized.y*10f), -10f);

        // Keeps y within UpBound..DownBound (-194..130 by default) and then x within
        // LeftBound..RightBound.
        if (selectedCamera.transform.position.y < UpBound)
        {
            selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x, UpBound, -10f);
        }
        if (selectedCamera.transform.position.y > DownBound)
        {
            selectedCamera.transform.position = new Vector3(selectedCamera.transform.position.x, DownBound, -10f);
        }
        if (selectedCamera.transform.position.x < LeftBound)
        {
            selectedCamera.transform.position = new Vector3(LeftBound, selectedCamera.transform.position.y, -10f);
        }
        if (selectedCamera.transform.position.x > RightBound)
        {
            selectedCamera.transform.position = new Vector3(RightBound, selectedCamera.transform.position.y, -10f);
        }
    }

    private void ZoomOut(Gesture gesture)
    {
        selectedCamera.ZoomFactor += gesture.deltaPinch/500f;

        if (selectedCamera.ZoomFactor > ZoomMax+0.2f)
        {
            selectedCamera.ZoomFactor = ZoomMax+0.2f;
        }
    }

    private void ZoomIn(Gesture gesture)
    {
        selectedCamera.ZoomFactor -= gesture.deltaPinch / 500f;

        if (selectedCamera.ZoomFactor < ZoomMin-0.2f)
        {
            selectedCamera.ZoomFactor = ZoomMin-0.2f;
        }
    }

    private void Update()
    {
        // With t = Time.deltaTime the camera covers only a small share of the remaining distance
        // each frame, so recentering slows as it nears CenterPosition.
        if (selectedCamera.ZoomFactor <= 1.1f)
        {
            selectedCamera.transform.position = Vector3.Lerp(selectedCamera.transform.position, CenterPosition, Time.deltaTime);
        }

        if (Input.touchCount == 0)
        {
            if (selectedCamera.ZoomFactor > ZoomMax)
            {
                // Clamp makes this snap back in one frame: from 2.2 with deltaTime 0.016, 2.184
                // clamps to ZoomMax 2; likewise 0.8 becomes 1 on the ZoomMin side.
                selectedCamera.ZoomFactor = Mathf.Clamp(selectedCamera.ZoomFactor - Time.deltaTime, ZoomMin, ZoomMax);
            }
            if (selectedCamera.ZoomFactor < ZoomMin)
            {
                selectedCamera.ZoomFactor = Mathf.Clamp(selectedCamera.ZoomFactor + Time.deltaTime, ZoomMin, ZoomMax);
            }
            
        }
    }
}
