// Stand-in for the engine's Application, Debug log and PlayerPrefs; PlayerPrefs are kept in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Log
    }

    public static class Application
    {
        public static bool isPlaying = true;
        public static string persistentDataPath = Path.GetTempPath();
        public static int targetFrameRate = -1;

        public static event Action<string, string, LogType> logMessageReceived;

        internal static void Log(object message, LogType type)
        {
            if (logMessageReceived != null)
            {
                // The stack trace is always empty here, while the engine passes one.
                logMessageReceived(Convert.ToString(message, CultureInfo.InvariantCulture), string.Empty, type);
            }
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild = true;

        public static void Log(object message)
        {
            Application.Log(message, LogType.Log);
        }

        public static void LogError(object message)
        {
            Application.Log(message, LogType.Error);
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;
        private static string _loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '\t' }, 2)).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Values.ContainsKey(key) && int.TryParse(Values[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            float value;
            return Values.ContainsKey(key) && float.TryParse(Values[key], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.ContainsKey(key) ? Values[key] : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>
        /// Only Save writes the file here, while the engine also saves prefs when the application
        /// quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }
    }
}
