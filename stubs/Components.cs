// Stand-in for the Unity engine: the built-in components the scripts use, keeping their state
// for the host to read. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool useGravity = true, isKinematic;
        public RigidbodyInterpolation interpolation;

        /// <summary>
        /// Changes velocity at once by force / mass times the frame's deltaTime; Unity, in its
        /// default force mode, applies the force during the next physics step with the fixed
        /// timestep.
        /// </summary>
        public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;
        /// <summary>
        /// Moves the transform at once; Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public abstract class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collision(GameObject other) => gameObject = other;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Transform transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(Engine.layers, layerName);
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        // Against the enabled box colliders as axis-aligned boxes; the nearest hit wins, and a box
        // the ray starts inside is skipped.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask = -1)
        {
            // A layerMask of -1 tests every layer here; Unity's default leaves out the Ignore
            // Raycast layer.
            hitInfo = default;
            bool found = false;
            direction = direction.normalized;
            foreach (BoxCollider box in Engine.Active<BoxCollider>())
            {
                if (!box.enabled || (layerMask & 1 << box.gameObject.layer) == 0)
                    continue;
                Vector3 min = box.transform.position - box.size / 2, max = box.transform.position + box.size / 2;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = 0;
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        if (origin[i] < min[i] || origin[i] > max[i])
                            exit = -1;
                        continue;
                    }
                    float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                    if (Math.Min(t1, t2) > enter)
                    {
                        enter = Math.Min(t1, t2);
                        axis = i;
                    }
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter < 0 || enter > exit || enter > maxDistance || found && enter >= hitInfo.distance)
                    continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = -Math.Sign(direction[axis]);
                hitInfo = new RaycastHit { point = origin + direction * enter, normal = normal, distance = enter, transform = box.transform };
                found = true;
            }
            return found;
        }
    }

    // No controller asset exists: the current state is a name that the host may set.
    public class Animator : Behaviour
    {
        public string currentState = "";
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object value) && (bool)value;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = currentState };
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => name == state;
    }

    public class Renderer : Behaviour
    {
        private Material instance;
        // The renderer's own material.
        public Material material => instance ??= new Material();
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        private readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) => weights[index] = value;
        public float GetBlendShapeWeight(int index) => weights.TryGetValue(index, out float value) ? value : 0;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
    }

    public class ParticleSystem : Component
    {
        // Plays on awake, as by default.
        public bool isPlaying { get; private set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // Says on the console what it starts, as a speaker would be heard.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("(sound) " + clip.name);
        }

        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Holds no onClick event, unlike Unity's Button, so a click is played by calling the handler
    /// itself.
    /// </summary>
    public class Button : Component { }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable() => current = this;
        /// <summary>
        /// Only stores the object; Unity also sends deselect and select events to the old and new
        /// selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    // No scene content is loaded or unloaded: the build index becomes the active scene at the
    // next frame step, and sceneLoaded is raised with it.
    public static class SceneManager
    {
        private static int active = -1, pending = -1;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadSceneAsync(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void LoadPending()
        {
            if (pending < 0)
                return;
            active = pending;
            pending = -1;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = pending = -1;
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.AI
{
    // Walks straight toward its destination at its speed; there is no navigation mesh.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 velocity;
        private Vector3 target;
        private bool hasPath;

        public Vector3 destination
        {
            get => target;
            set { target = value; hasPath = true; }
        }

        public float remainingDistance => hasPath ? (target - transform.position).magnitude : 0;
        public bool SetDestination(Vector3 target) { destination = target; return true; }
        public void ResetPath() => hasPath = false;

        internal void Step(float deltaTime)
        {
            if (!hasPath)
                return;
            Vector3 next = Vector3.MoveTowards(transform.position, target, speed * deltaTime);
            velocity = (next - transform.position) / deltaTime;
            transform.position = next;
        }
    }
}
