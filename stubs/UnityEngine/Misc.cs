// Stand-in for the engine's rendering, animation and small helpers: Renderer, Camera, Material, Texture, Resources,
// ParticleSystem, LineRenderer, Animation, RenderSettings, Shader, Gizmos, GUILayout and Debug.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Shader
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        public int renderQueue = 2000;
        public Texture mainTexture;
    }

    public static class Resources
    {
        // The art is missing: a blank texture named after its path.
        public static Object Load(string path)
        {
            // Every path gives a new Texture2D, never null. Unity returns null when no asset
            // exists at the path, and otherwise returns the asset with its own type.
            return new Texture2D { name = path };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;

        [SerializeField]
        private Material m_Material;

        internal bool seen;

        public Material material
        {
            get { return m_Material ??= new Material { name = name }; }
            set { m_Material = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3>();

        public void SetVertexCount(int count)
        {
            while (positions.Count < count)
                positions.Add(Vector3.zero);
            positions.RemoveRange(count, positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < positions.Count)
                positions[index] = position;
        }
    }

    public class Camera : Behaviour
    {
        // The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.objects)
                    if (go.tag == "MainCamera" && go.Live)
                    {
                        Camera camera = go.GetComponent<Camera>();
                        if (camera != null && camera.enabled)
                            return camera;
                    }
                return null;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float emissionRate = 10f;
        public bool enableEmission = true;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AnimationClip : Object
    {
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
    }

    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> states = new List<AnimationState>();

        // host side: the clip last played or faded to
        public string lastPlayed { get; private set; }

        public bool isPlaying => lastPlayed != null;

        public AnimationState this[string name]
        {
            // An unknown name adds a new state here, and Play then returns true. In Unity the
            // indexer returns null and Play returns false for a clip it lacks.
            get
            {
                AnimationState state = states.Find(s => s.name == name);
                if (state == null)
                {
                    state = new AnimationState { name = name };
                    states.Add(state);
                }
                return state;
            }
        }

        public bool Play(string animation)
        {
            _ = this[animation];
            lastPlayed = animation;
            return true;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _ = this[newName];
        }

        /// <summary>
        /// fadeLength is ignored and the clip switches at once. Unity blends over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public IEnumerator GetEnumerator()
        {
            return states.ToArray().GetEnumerator();
        }
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance = 300f;
        public static Color ambientLight;

        internal static void Reset()
        {
            fogColor = ambientLight = default;
            fogStartDistance = 0f;
            fogEndDistance = 300f;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    public static class GUILayout
    {
        public static void Label(string text)
        {
            Host.GuiLabels.Add(text);
        }
    }
}
