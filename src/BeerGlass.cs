/*
 * Turns a UI glass about z in the direction last passed to Rotate, which persists until Rotate is
 * called again. The angle is kept between MinAngle and MaxAngle.
 */
using UnityEngine;

public class BeerGlass : MonoBehaviour {

    public float MinAngle;
    public float MaxAngle;
    public float RotationSpeed;

    RectTransform _rt;

    float _direction;

    public float CurrentAngle
    {
        get {
            // eulerAngles reports z in 0..360, so a small negative tilt reads as a value near 360.
            return _rt.eulerAngles.z;
        }
    }

	// Use this for initialization
	void Start () {
        _rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		
        if(_direction < 0)
        {
            //going left
            if(_rt.eulerAngles.z > MinAngle)
            {
                _rt.eulerAngles += new Vector3(0, 0, -RotationSpeed * Time.deltaTime);
            }

        } else if(_direction > 0)
        {
            //going right
            if(_rt.eulerAngles.z < MaxAngle)
            {
                _rt.eulerAngles += new Vector3(0, 0, RotationSpeed * Time.deltaTime);
            }
        }

        //clampin around 360
        if(_rt.eulerAngles.z > 250)
        {
            _rt.eulerAngles = new Vector3(0, 0, MinAngle);
        } else if(_rt.eulerAngles.z > MaxAngle)
        {
            _rt.eulerAngles = new Vector3(0, 0, MaxAngle);
        }               
	}

    public void Rotate(float direction)
    {
        _direction = direction;
    }
}
