// Stand-in for the Unity engine's physics, rendering, sound, UI, navigation and scene loading: plain
// versions of the members that the game and its host call. Nothing is drawn; sounds are written to
// the log; agents walk straight to their destination.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual float reach => 0;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float reach => radius;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        Vector3 angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f;

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
        public void AddTorque(Vector3 torque) => angularVelocity += torque / mass * Time.fixedDeltaTime;

        internal void Step()
        {
            velocity *= Mathf.Clamp01(1 - drag * Time.fixedDeltaTime);
            angularVelocity *= Mathf.Clamp01(1 - angularDrag * Time.fixedDeltaTime);
            position += velocity * Time.fixedDeltaTime;
            transform.Rotate(angularVelocity, angularVelocity.magnitude * Time.fixedDeltaTime / Mathf.Deg2Rad);
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
            GameObject.Active<Collider>().Where(c => (layerMask >> c.gameObject.layer & 1) != 0
                && Vector3.Distance(position, c.transform.position) <= radius + c.reach).ToArray();

        /// <summary>Moves the bodies, then tells colliders that began or ceased to overlap.</summary>
        internal static void Step()
        {
            GameObject.Active<Rigidbody>().ForEach(body => body.Step());
            List<Collider> all = GameObject.Active<Collider>();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (all[i].transform.root != all[j].transform.root
                        && Vector3.Distance(all[i].transform.position, all[j].transform.position) <= all[i].reach + all[j].reach)
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(pair => !touching.Contains(pair))) Contact(a, b, true);
            foreach (var (a, b) in touching.Where(pair => !now.Contains(pair) && pair.Item1 && pair.Item2)) Contact(a, b, false);
            touching = now;
        }

        static void Contact(Collider a, Collider b, bool enter)
        {
            if (a.isTrigger || b.isTrigger)
            {
                Host.Send(a.gameObject, enter ? "OnTriggerEnter" : "OnTriggerExit", b);
                Host.Send(b.gameObject, enter ? "OnTriggerEnter" : "OnTriggerExit", a);
            }
            else if (enter)
            {
                Host.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                Host.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public static Camera[] allCameras => GameObject.Active<Camera>().Where(c => c.enabled).ToArray();
    }

    public class Animator : Behaviour { }

    public class Renderer : Component
    {
        Material[] assigned = new Material[0];
        public bool enabled = true;

        public Material[] materials
        {
            get => (Material[])assigned.Clone();
            set => assigned = (Material[])value.Clone();
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(string name) { this.name = name; }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void SetColor(string property, Color color) => colors[property] = color;
        public Color GetColor(string property) => colors.TryGetValue(property, out Color color) ? color : default;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>The sound device is not rebuilt: what would play is written to the log.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, spatialBlend;

        public void PlayOneShot(AudioClip clip) => Debug.Log($"sound {clip.name} on {gameObject.name} at volume {volume}");
    }

    public static class Resources
    {
        /// <summary>An AudioClip from a file under Assets/Resources/ beside the program, or null.</summary>
        public static Object Load(string path, Type type)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", Path.GetDirectoryName(path));
            bool found = Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Length > 0;
            return found && type == typeof(AudioClip) ? new AudioClip(Path.GetFileName(path)) : null;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.AI
{
    /// <summary>With no nav mesh, the agent walks straight toward its destination each frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3? target;
        public float speed = 3.5f;
        public bool autoBraking = true;
        public bool pathPending => false;

        public Vector3 destination
        {
            get => target ?? transform.position;
            set => target = value;
        }

        public float remainingDistance => Vector3.Distance(transform.position, destination);

        internal void Move()
        {
            Vector3 way = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
            transform.forward = way;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        /// <summary>Carried out by the host's loader before the next Start pass.</summary>
        public static void LoadScene(string scenePath, LoadSceneMode mode) => Host.loads.Enqueue((scenePath, mode));
    }
}
