// Stand-in for Unity's engine (UnityEngine): time, screen, input, application, PlayerPrefs, WWW,
// textures and audio. What a device would show or play is printed instead.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>Each frame is 0.02 s of game time.</summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// Setting timeScale leaves deltaTime unchanged here, while Unity scales deltaTime by it.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Screen
    {
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Moved
    }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>Set by the host: tilt and axis stay, a key and a touch last one frame.</summary>
    public static class Input
    {
        internal static float horizontal;
        internal static KeyCode keyDown;

        public static Vector3 acceleration { get; internal set; }
        public static Touch[] touches { get; internal set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKeyDown(KeyCode key)
        {
            // KeyCode.None answers true whenever no key is down, whereas Unity answers false for
            // it.
            return key == keyDown;
        }

        public static float GetAxis(string axisName)
        {
            // Every axis but Horizontal reads 0; Unity reads the other set-up axes and throws for
            // unknown ones.
            return axisName == "Horizontal" ? horizontal : 0f;
        }
    }

    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH, else the folder "persistent" in the working directory.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Path.GetFullPath(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void LoadLevel(string name)
        {
            Engine.pendingScene = name;
        }

        public static void Quit()
        {
            Console.WriteLine("Application: quit");
            Engine.quit = true;
        }

        public static void OpenURL(string url)
        {
            // Prints the link where Unity would open it.
            Console.WriteLine("Open URL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine("Log: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception.Message);
        }
    }

    /// <summary>Kept in one file under persistentDataPath, written on each change.</summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, string> Prefs
        {
            get
            {
                return prefs ?? (prefs = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>());
            }
        }

        public static string GetString(string key)
        {
            string value;
            return Prefs.TryGetValue(key, out value) ? value : string.Empty;
        }

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }

        public static int GetInt(string key)
        {
            int value;
            return int.TryParse(GetString(key), out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            // Ints are stored as text, so GetString reads them and GetInt parses a numeric string,
            // where Unity keeps the two types apart.
            SetString(key, value.ToString());
        }
    }

    /// <summary>The only resources the scripts load are fonts; each is a blank placeholder.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            return new Font { name = path };
        }
    }

    public class Texture : Object
    {
    }

    public enum TextureFormat
    {
        RGB24
    }

    /// <summary>Keeps the bytes it is given: there is no codec, since there is no renderer.</summary>
    public sealed class Texture2D : Texture
    {
        private byte[] _data = new byte[0];

        public Texture2D(int width, int height)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
        }

        public bool LoadImage(byte[] data)
        {
            _data = data;
            return data.Length > 0;
        }

        public byte[] EncodeToJPG()
        {
            // Returns the loaded bytes as they came, where Unity encodes the pixels as JPEG.
            return _data;
        }
    }

    /// <summary>A real GET over System.Net.Http, done when made; sent to STAND_IN_SERVER when set.</summary>
    public sealed class WWW
    {
        public WWW(string url)
        {
            try
            {
                bytes = Engine.http.GetByteArrayAsync(Engine.Redirect(new Uri(url))).Result;
            }
            catch (Exception)
            {
                bytes = new byte[0];
            }
        }

        public byte[] bytes { get; private set; }

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(2, 2);
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>A blank clip, as the host gives for the game's sounds.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    /// <summary>Prints each play and stop instead of playing.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop, even for a clip that does not loop; Unity clears it
            // when the clip ends.
            isPlaying = true;
            Console.WriteLine("Audio: play " + clip.name + (loop ? " (loop)" : string.Empty));
        }

        public void Stop()
        {
            isPlaying = false;
            Console.WriteLine("Audio: stop " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine("Audio: play " + oneShot.name);
        }
    }
}
