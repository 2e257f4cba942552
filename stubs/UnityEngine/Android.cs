// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject: a device stand-in that records every
// constructor and call made through the Java bridge (AndroidJavaObject.Calls) for the host and tests, and prints
// those on an intent and startActivity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaCall
    {
        public string ClassName;
        public string Method;
        public object[] Args;

        public override string ToString()
        {
            return ClassName + "." + Method + "(" + string.Join(", ", Array.ConvertAll(Args, arg => arg == null ? "null" : arg.ToString())) + ")";
        }
    }

    public class AndroidJavaObject
    {
        public static readonly List<AndroidJavaCall> Calls = new List<AndroidJavaCall>();

        internal readonly string className;
        private readonly object[] initArgs;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            initArgs = args;
            Record("<init>", args);
        }

        internal AndroidJavaObject(string className, bool silent)
        {
            this.className = className;
        }

        protected void Record(string method, object[] args)
        {
            var call = new AndroidJavaCall { ClassName = className, Method = method, Args = args ?? new object[0] };
            Calls.Add(call);
            if (className == "android.content.Intent" || method == "startActivity")
            {
                Console.WriteLine("Android: " + call);
            }
        }

        // Java builders (Intent.setAction, putExtra...) hand back the object itself; others give a new handle.
        private object Result<ReturnType>(string what)
        {
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                return new AndroidJavaObject(what, true);
            }
            if (typeof(ReturnType) == typeof(string))
            {
                return what;
            }
            return default(ReturnType);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (typeof(ReturnType) == typeof(AndroidJavaObject))
            {
                // Unity wraps the Java result in a new object, or gives null, but here the
                // receiver itself comes back.
                return (ReturnType)(object)this;
            }
            // java.io.File.exists() looks at the file the object was made for.
            if (className == "java.io.File" && methodName == "exists" && typeof(ReturnType) == typeof(bool))
            {
                return (ReturnType)(object)System.IO.File.Exists((string)initArgs[0]);
            }
            // A string comes back as the call's own text and any other type as its default, not as
            // anything Java computed.
            return (ReturnType)Result<ReturnType>(className + "." + methodName + "()");
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            Record(methodName, args);
            // A static call yields a fresh, unrecorded handle named after the call, or that text
            // when a string is asked for.
            return (ReturnType)Result<ReturnType>(className + "." + methodName + "()");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(string) && className == "android.content.Intent")
            {
                string value = fieldName.StartsWith("ACTION_") ? "android.intent.action." + fieldName.Substring(7)
                    : fieldName.StartsWith("EXTRA_") ? "android.intent.extra." + fieldName.Substring(6) : fieldName;
                return (FieldType)(object)value;
            }
            return (FieldType)Result<FieldType>(className + "." + fieldName);
        }

        public override string ToString()
        {
            return className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true)
        {
        }
    }
}
