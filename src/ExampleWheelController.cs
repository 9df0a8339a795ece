/*
 * The up and down arrow keys spin the rigidbody around its local X axis. Each frame, the X angular
 * speed is turned into a motion amount and written to the optional renderer's material.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;

    Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the spin cap to 100.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1, 0, 0) * acceleration, ForceMode.Acceleration);
        }
        else if  (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1, 0, 0) * acceleration, ForceMode.Acceleration);
        }

        // For example, an angular X of −20 gives 0.2. The clamp below stops at ±0.25, which is
        // reached at a speed of 25.
        var value = -m_Rigidbody.angularVelocity.x / 100f;
        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(value, -0.25f, 0.25f));
        }
    }

    /// <summary>
    /// Caches the shader property ID so it is looked up only once.
    /// </summary>
    static class Uniforms
    {
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
