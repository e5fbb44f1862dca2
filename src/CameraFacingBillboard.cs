using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	void Update()
	{
		// The correct way for a billboard quad to face the camera would by aligning its forward vector with the cameras forward vector. 

		if (Camera.main != null)
        {
            // Copies the camera's orientation instead of pointing at it, so every billboard stays
            // parallel to the view plane.
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
        }
	}
}
