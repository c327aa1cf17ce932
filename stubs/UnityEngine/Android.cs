// Stand-in for the phone's Java classes: each call is logged with its arguments, and java.io.File answers exists from the file system.
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string _className;
        private readonly object[] _args;

        public AndroidJavaObject(string className, params object[] args) : this(className, args, true)
        {
        }

        protected AndroidJavaObject(string className, object[] args, bool logged)
        {
            _className = className;
            _args = args;
            if (logged)
            {
                Debug.Log("native: new " + className + Arguments(args));
            }
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("native: " + _className + "." + methodName + Arguments(args));
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            if (typeof(T) == typeof(bool) && _className == "java.io.File" && methodName == "exists")
            {
                return (T)(object)File.Exists((string)_args[0]);
            }
            return Result<T>(_className + "." + methodName + "()");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Call<T>(methodName, args);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(_className + "." + fieldName);
        }

        /// <summary>
        /// Strings come back as the member's name, and objects as a stub that logs nothing. The
        /// real class returns the Java value.
        /// </summary>
        private static T Result<T>(string name)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)name;
            }
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name, new object[0], false) : default(T);
        }

        private static string Arguments(object[] args)
        {
            return "(" + string.Join(", ", args.Select(a => a == null ? "null" : a.ToString())) + ")";
        }

        public override string ToString()
        {
            return _className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, new object[0], false)
        {
        }
    }
}
