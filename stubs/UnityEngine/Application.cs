// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum SystemLanguage
    {
        Unknown = 42
    }

    public static class Application
    {
        // The device the stand-in plays (an Android phone); tests may set another.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static string identifier
        {
            get { return "com.example.idlegame"; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static string persistentDataPath
        {
            get
            {
                // Unity gives the system's per-app folder, but here the path is GAME_DATA_PATH or
                // a save folder under the working directory, created on every read.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                }
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Not a Unity API: the last URL OpenURL was given, for tests.
        public static string LastOpenedUrl { get; set; }

        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Console.WriteLine("OpenURL: " + url);
        }

        public static void Quit()
        {
            EngineLoop.IsQuitting = true;
        }
    }
}
