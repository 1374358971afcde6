// Stand-in for the Unity engine: meshes, renderers, sound, the camera and rigid bodies.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
        }

        // There is no screen, so there are no normals to compute.
        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material;
        public bool enabled = true;
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPositions(Vector3[] positions) => positions.CopyTo(this.positions, 0);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Camera : Component
    {
        /// <summary>
        /// Returns the first Camera of any object, whatever its tag, unlike Unity, which returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public readonly List<AudioClip> played = new List<AudioClip>();
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public enum ForceMode { Impulse, Acceleration }

    public class Rigidbody : Component
    {
        public float mass = 1, drag, angularDrag;
        public Vector3 velocity, angularVelocity;

        /// <summary>
        /// Velocity changes at once here, whereas Unity applies an added force at the next physics
        /// step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += Change(force, mode);
        public void AddRelativeForce(Vector3 force, ForceMode mode) => velocity += Change(transform.rotation * force, mode);
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(transform.rotation * torque, mode);

        Vector3 Change(Vector3 force, ForceMode mode) => mode == ForceMode.Impulse ? force / mass : force * Time.deltaTime;
    }
}
