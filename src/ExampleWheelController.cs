/*
 * Spins a rigidbody wheel about its local x axis with the arrow keys. It passes a clamped spin
 * amount to a material property so a debug view can show motion vectors.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;
    
    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once, so SetFloat does not hash the name every frame.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the rigidbody's angular speed cap so the wheel can spin fast.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        { m_Rigidbody.AddRelativeTorque(new Vector3(-1*acceleration,0,0), ForceMode.Acceleration); }
        else if (Input.GetKey(KeyCode.DownArrow))
        { m_Rigidbody.AddRelativeTorque(new Vector3(1*acceleration,0,0), ForceMode.Acceleration); }

        // Calculate an approximated per-pixel motion vectors since our wheel is single colored 
        // And view it using the debug display feature
        float motion = -m_Rigidbody.angularVelocity.x / 100;
        if (motionVectorRenderer)
        {
            // At an x angular velocity of -10 rad/s, motion is 0.1. Beyond ±25 rad/s it stays at
            // ±0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motion, -0.25f, 0.25f));
        }
    }
}
