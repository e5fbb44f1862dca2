/*
 * Copies the Target's world position and rotation onto this RectTransform each frame.
 * ExecuteOnLateUpdate picks whether this happens in Update or in LateUpdate, which runs after
 * every Update and so includes the Target's moves from that frame.
 */
using UnityEngine;

public class CopyRectTransform : MonoBehaviour {

    public bool ExecuteOnLateUpdate;
    public RectTransform Target;
    private RectTransform _rt;

	// Use this for initialization
	void Start () {
        _rt = GetComponent<RectTransform>();
	}

    private void LateUpdate()
    {
        if (ExecuteOnLateUpdate) {
            _rt.position = Target.position;
            _rt.rotation = Target.rotation;
        }

    }
    // Update is called once per frame
    void Update () {

        if (!ExecuteOnLateUpdate) {
            _rt.position = Target.position;
            _rt.rotation = Target.rotation;
        }
    }
}
