// Stand-in for Unity's Application, SystemLanguage, Screen, ScreenOrientation, Cursor, CursorLockMode (UnityEngine): plain settings.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        public static int targetFrameRate = -1;
        /// <summary>
        /// Always English here, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
                    Directory.CreateDirectory(dataPath);
                }
                return dataPath;
            }
        }

        internal static void SetPersistentDataPath(string path)
        {
            Directory.CreateDirectory(path);
            dataPath = path;
            PlayerPrefs.Unload();
        }

        /// <summary>
        /// Quit only logs here; in a built Unity player it closes the application.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public enum SystemLanguage { English = 10 }

    public enum ScreenOrientation { LandscapeLeft = 3, AutoRotation = 5 }

    public static class Screen
    {
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
        public static bool autorotateToPortrait = true;
        public static bool autorotateToPortraitUpsideDown = true;
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum CursorLockMode { None = 0, Confined = 2 }

    public static class Cursor
    {
        public static CursorLockMode lockState = CursorLockMode.None;
        public static bool visible = true;
    }
}
