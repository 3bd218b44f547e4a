// Stand-in for the Unity engine API (UnityEngine): Time, Debug, Application, PlayerPrefs, Input (the
// pointer the host sets), Screen, Camera (rays through screen points), renderers, colliders,
// CanvasGroup, Animator and assets as plain data; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)EngineHost.now; }
        }

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir)
        {
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer,
        WSAPlayerX86,
        WSAPlayerX64
    }

    public static class Application
    {
        internal static string dataPath;

        // EngineHost.DataPath, else the STUBS_DATA_PATH environment variable, else a folder in the temp dir.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Environment.GetEnvironmentVariable("STUBS_DATA_PATH") ?? Path.Combine(Path.GetTempPath(), "cxg-client");
                }
                return dataPath;
            }
        }

        public static RuntimePlatform platform
        {
            get
            {
                return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    // Kept in memory and written to PlayerPrefs.json in the data folder on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (System.IO.File.Exists(FilePath))
                    {
                        var read = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(FilePath));
                        foreach (var pair in read)
                        {
                            values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : (object)pair.Value.GetString();
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        internal static void Unload()
        {
            values = null;
        }
    }

    // The pointer is where the host puts it (EngineHost.PointerPosition, in pixels); no joystick.
    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return EngineHost.PointerPosition; }
        }

        public static string[] GetJoystickNames()
        {
            return new string[0];
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 1920; }
        }

        public static int height
        {
            get { return 1080; }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var go in EngineHost.objects)
                {
                    var cam = go.GetComponent<Camera>();
                    if (cam != null && cam.enabled && go.activeInHierarchy)
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float orthographicSize { get; set; } = 5f;

        // Orthographic projection (the scene's camera is orthographic): the ray runs along the
        // camera's forward axis from the point of the camera plane that shows at the screen point;
        // orthographicSize is half the view's height, the width follows the screen's aspect.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float right = (pos.x / Screen.width - 0.5f) * 2f * orthographicSize * Screen.width / Screen.height;
            float up = (pos.y / Screen.height - 0.5f) * 2f * orthographicSize;
            var rot = transform.rotation;
            return new Ray(transform.position + rot * new Vector3(right, up, 0f), rot * Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    // The box is the unit cube around the object's origin, placed, turned and scaled by its transform.
    public class BoxCollider : Collider
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    // Parameters are stored and can be read back; there is no state machine, so triggers stay set.
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out var v) && v;
        }

        internal override void AfterClone()
        {
            parameters = new Dictionary<string, bool>(parameters);
        }
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Logger
    {
    }
}
