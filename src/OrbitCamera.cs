/*
 * Turns this object's rotation from left-mouse drags or a camera thumbstick, and leaves it
 * untouched on frames with no input. A press records the mouse position and both angles. Each
 * later frame measures movement from the last recorded position, and the stick replaces that
 * movement when pushed. After applying it, the code records the new position and angles again, so
 * deltas stay per-frame. _latitude drives the Euler Y angle and is unbounded. _longitude drives
 * the X angle and is clamped to ±LongitudeLimit.
 */
using UnityEngine;

public class OrbitCamera : MonoBehaviour
{
    private float _latitude;
    private float _longitude;
    public float LongitudeLimit = 30f;
    private bool _dragging;
    private float _lastMouseX;
    private float _lastMouseY;
    private float _lastLat;
    private float _lastLon;

    private void Update()
    {
        if (!_dragging)
        {
            if (Input.GetMouseButtonDown(0))
            {
                _dragging = true;
                _lastMouseX = Input.mousePosition.x;
                _lastMouseY = Input.mousePosition.y;
                _lastLat = _latitude;
                _lastLon = _longitude;
            }
        }

        float deltaX = 0f;
        float deltaY = 0f;
        if (_dragging)
        {
            if (!Input.GetMouseButton(0))
            {
                _dragging = false;
            }
            else
            {
                deltaX = Input.mousePosition.x - _lastMouseX;
                deltaY = Input.mousePosition.y - _lastMouseY;
            }
        }

        // A squared-magnitude threshold of 0.01 means the stick must move past 0.1 before it
        // overrides the mouse delta.
        var thumbStickInput = new Vector2(Input.GetAxis("CamHorizontal"), Input.GetAxis("CamVertical"));
        if (thumbStickInput.sqrMagnitude > 0.01f)
        {
            deltaX = thumbStickInput.x;
            deltaY = thumbStickInput.y;
        }

        if (Mathf.Abs(deltaX) + Mathf.Abs(deltaY) > 0f)
        {
            var sinLat = Mathf.Sin(_latitude * Mathf.Deg2Rad);
            var cosLat = Mathf.Cos(_latitude * Mathf.Deg2Rad);
            var sinLon = Mathf.Sin(_longitude * Mathf.Deg2Rad);
            var cosLon = Mathf.Cos(_longitude * Mathf.Deg2Rad);
            // Horizontal input is scaled by the cosine of the X angle and vertical input by its
            // sine. At X = 0, deltaX fully turns Y and deltaY adds nothing to it.
            _latitude = _lastLat + deltaX * cosLon + deltaY * sinLon;
            _longitude = _lastLon - deltaY;
            // With the default limit of 30, an X angle of -45 becomes -30.
            if (Mathf.Abs(_longitude) > LongitudeLimit)
            {
                _longitude = Mathf.Sign(_longitude) * LongitudeLimit;
            }
            _lastMouseX = Input.mousePosition.x;
            _lastMouseY = Input.mousePosition.y;
            _lastLat = _latitude;
            _lastLon = _longitude;
            transform.rotation = Quaternion.Euler(_longitude, _latitude, 0f);
        }
    }
}
