// Stand-in for the Unity engine, which cannot be had here: its value types and components, with only
// the members that the game's scripts, the example and the tests call. Nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);

        public Vector3 normalized
        {
            get
            {
                float m = Distance(this, zero);
                return m > 1e-5f ? this * (1f / m) : zero;
            }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)System.Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
    }

    /// <summary>Moved by the frame loop: position += velocity × the frame's time.</summary>
    public class Rigidbody2D : Component
    {
        public Vector3 velocity;
    }

    /// <summary>A circle trigger of radius × the transform's localScale.x.</summary>
    public class Collider2D : Component
    {
        public float radius = 0.5f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        float startSpeed;

        public MainModule main => new MainModule(this);

        public void Play()
        {
            isPlaying = true;
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float startSpeed
            {
                get { return system.startSpeed; }
                set { system.startSpeed = value; }
            }
        }
    }

    public enum KeyCode
    {
        Return, Space, Q, W, E, R, T, Y, Z, C, Keypad2, Keypad4, Keypad5, Keypad6, Keypad8, KeypadEnter
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool anyKeyDown => down.Count > 0;

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Application
    {
        public static void Quit()
        {
            Engine.running = false;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The named scene replaces the running one after the current frame.</summary>
        public static void LoadSceneAsync(string sceneName)
        {
            Engine.next = sceneName;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public ushort controlledAudioTrackCount;
        public bool isPlaying;
        readonly Dictionary<ushort, AudioSource> targets = new Dictionary<ushort, AudioSource>();
        readonly HashSet<ushort> enabledTracks = new HashSet<ushort>();

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            targets[trackIndex] = source;
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            return targets.TryGetValue(trackIndex, out AudioSource source) ? source : null;
        }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
            if (enabled)
            {
                enabledTracks.Add(trackIndex);
            }
            else
            {
                enabledTracks.Remove(trackIndex);
            }
        }

        public bool IsAudioTrackEnabled(ushort trackIndex)
        {
            return enabledTracks.Contains(trackIndex);
        }

        /// <summary>Nothing is decoded here, so there is nothing to prepare.</summary>
        public void Prepare()
        {
        }

        public void Play()
        {
            isPlaying = true;
        }
    }
}
