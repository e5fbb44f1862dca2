/*
 * Turns the liquid image against the glass's z angle so its surface stays roughly level.
 */
using UnityEngine;

public class BeerLevel : MonoBehaviour {

    public RectTransform BeerGlass;

    private RectTransform _rt;
    private float _angleVelocity;

	// Use this for initialization
	void Start () {
        _rt = GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
        float givenAngle = BeerGlass.localEulerAngles.z;
        // SmoothDampAngle takes the wraparound into account and eases over about 0.1 s, capped at
        // 300 degrees per second.
        float currentAngle = Mathf.SmoothDampAngle(_rt.localEulerAngles.z, -givenAngle, ref _angleVelocity, 0.1f, 300f);
        _rt.localEulerAngles = new Vector3(0,0,currentAngle);
	}
}
