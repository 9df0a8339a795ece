// Stand-in for Unity's engine components and assets (UnityEngine): physics bodies, colliders and
// joints, renderers and materials, lights, cameras, particles, animation, audio, lines and
// canvases. No physics, no rendering, no sound: each keeps the values set on it, Play() sets
// isPlaying and Stop() clears it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse, VelocityChange, Acceleration }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public float mass = 1f, drag, angularDrag = 0.05f;
        public bool isKinematic;
        public Vector3 velocity, angularVelocity;
        public RigidbodyConstraints constraints;
        /// <summary>Forces and torques applied since the host last cleared them.</summary>
        public Vector3 force, torque;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        /// <summary>
        /// ForceMode is ignored, and every call just adds to force, unlike Unity, where the mode
        /// decides how mass and the time step apply.
        /// </summary>
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += f;
        public void AddRelativeForce(Vector3 f, ForceMode mode = ForceMode.Force) => force += transform.rotation * f;
        public float maxAngularVelocity = 7f;
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force) => torque += t;
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => torque += new Vector3(x, y, z);
        public void AddRelativeTorque(Vector3 t, ForceMode mode = ForceMode.Force) => torque += transform.rotation * t;
        public void MovePosition(Vector3 p) => transform.position = p;
        public void MoveRotation(Quaternion r) => transform.rotation = r;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        /// <summary>
        /// Returns the object's position whatever p is, unlike Unity, which gives the point on the
        /// collider's bounding box that is closest to p.
        /// </summary>
        public Vector3 ClosestPointOnBounds(Vector3 p) => transform.position;
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
    public class CapsuleCollider : Collider { public Vector3 center; public float height = 2f; }

    public struct ContactPoint { public Vector3 point; }

    /// <summary>What the physics engine hands to OnCollisionEnter; the host fills it in.</summary>
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public ContactPoint GetContact(int index) => contacts[index];
    }

    public struct JointMotor { public float targetVelocity, force; }

    public class Joint : Component { public Vector3 anchor; }
    public class HingeJoint : Joint { public JointMotor motor; public bool useSpring; }
    public class ConfigurableJoint : Joint { }

    public class Cloth : Component
    {
        public CapsuleCollider[] capsuleColliders = new CapsuleCollider[0];
        public void ClearTransformMotion() { }
    }

    public class Texture : Object { }
    public class Sprite : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Material() { }
        internal Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetFloat(string property, float value) => floats[property] = value;
        public void SetFloat(int property, float value) => floats[Shader.properties[property]] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
        public void SetTextureOffset(string property, Vector2 offset) => offsets[property] = offset;
        public Vector2 GetTextureOffset(string property) => offsets.TryGetValue(property, out var v) ? v : new Vector2(0, 0);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[1];
        bool instanced;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public Material sharedMaterial { get => mats[0]; set { mats[0] = value; instanced = false; } }
        public Material[] sharedMaterials { get => mats; set => mats = value; }
        /// <summary>As in Unity: the renderer's own copy of its material, made on first use and named "(Instance)".</summary>
        public Material material
        {
            get
            {
                if (!instanced) mats[0] = mats[0] == null ? new Material() : new Material(mats[0]) { name = mats[0].name + " (Instance)" };
                instanced = true;
                return mats[0];
            }
            set { mats[0] = value; instanced = true; }
        }
        public Material[] materials
        {
            // Fills empty slots and returns the renderer's own array, unlike Unity, which returns
            // instanced copies of each material.
            get { for (int i = 0; i < mats.Length; i++) if (mats[i] == null) mats[i] = new Material(); return mats; }
            set => mats = value;
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public int positionCount;
        public readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();
        public void SetPosition(int index, Vector3 p) => positions[index] = p;
    }

    public class Light : Behaviour { public float intensity = 1f; }

    public class Camera : Behaviour { public float fieldOfView = 60f; }
    public class AudioListener : Behaviour { }
    public class Canvas : Behaviour { }

    public class AnimationClip : Object { }
    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool isPlaying;
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string name) { isPlaying = true; playing = name; return true; }
        /// <summary>
        /// mode is ignored, unlike Unity, where StopAll also stops the other playing clips.
        /// </summary>
        public bool Play(string name, PlayMode mode) => Play(name);
        /// <summary>The name of the clip last played by name.</summary>
        public string playing;
        public void Stop() => isPlaying = false;
        /// <summary>
        /// Returns clip whatever name is asked for, unlike Unity, which looks the clip up by name
        /// and gives null when it is missing.
        /// </summary>
        public AnimationClip GetClip(string name) => clip;
    }

    public enum PlayMode { StopSameLayer, StopAll }

    public static class Shader
    {
        internal static readonly List<string> properties = new List<string>();
        public static int PropertyToID(string name)
        {
            if (!properties.Contains(name)) properties.Add(name);
            return properties.IndexOf(name);
        }
    }

    public struct AnimatorStateInfo { public float normalizedTime; }
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        /// <summary>How far the current state has played, as the host sets it.</summary>
        public float normalizedTime;
        public void SetInteger(string name, int value) => ints[name] = value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { normalizedTime = normalizedTime };
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f, minDistance = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>How many times Play was called: the host reads it as the sound heard.</summary>
        public int plays;
        public void Play() { isPlaying = true; plays++; }
        public void Stop() => isPlaying = false;
    }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float c) { constant = c; }
            public static implicit operator MinMaxCurve(float c) => new MinMaxCurve(c);
        }
        public class EmissionModule { public bool enabled = true; public MinMaxCurve rateOverTime; }
        public class ShapeModule { public Vector3 scale = Vector3.one; }
        public class TriggerModule
        {
            public readonly Dictionary<int, Component> colliders = new Dictionary<int, Component>();
            public void SetCollider(int index, Component collider) => colliders[index] = collider;
        }
        public class MainModule { public MinMaxCurve startSize, startSpeed, startLifetime; public Color startColor; }
        readonly EmissionModule emissionModule = new EmissionModule();
        readonly MainModule mainModule = new MainModule();
        readonly ShapeModule shapeModule = new ShapeModule();
        readonly TriggerModule triggerModule = new TriggerModule();
        public ShapeModule shape => shapeModule;
        public TriggerModule trigger => triggerModule;
        public EmissionModule emission => emissionModule;
        public MainModule main => mainModule;
    }
}
