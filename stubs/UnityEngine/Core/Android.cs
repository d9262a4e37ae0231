// Stand-in for UnityEngine's AndroidJavaClass/AndroidJavaObject (no Java VM here): every call is recorded
// in AndroidJavaObject.calls; starting an activity for a chooser intent finishes the share as a device
// would, sending OnSocialShareCompleted to the object named "root" at the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>Test hook: every construction and call, as "class.method(args)".</summary>
        public static readonly List<string> calls = new List<string>();
        internal readonly string className, value;

        public AndroidJavaObject(string className, params object[] args) : this(className, null, false)
        {
            Record("new", args);
        }
        internal AndroidJavaObject(string className, string value, bool _) { this.className = className; this.value = value; }
        public override string ToString() => value ?? className;
        /// <summary>
        /// Nothing is released here, whereas the real object frees its Java reference.
        /// </summary>
        public void Dispose() { }

        protected void Record(string method, object[] args) =>
            calls.Add(className + "." + method + "(" + string.Join(", ", Array.ConvertAll(args ?? new object[0], a => a?.ToString() ?? "null")) + ")");

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName.StartsWith("startActivity") && args.Length > 0 && args[0] is AndroidJavaObject intent && intent.value == "chooser")
                EngineHost.nextFrame.Add(() =>
                {
                    Debug.Log("[Share] the share chooser closed: OnSocialShareCompleted to root");
                    GameObject.Find("root")?.SendMessage("OnSocialShareCompleted", "", SendMessageOptions.DontRequireReceiver);
                });
        }
        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            // A call typed as AndroidJavaObject returns this same object, not the Java method's
            // result as a real call would; any other type gives default.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)this : default;
        }
        public T GetStatic<T>(string fieldName)
        {
            calls.Add(className + "." + fieldName);
            if (typeof(T) == typeof(string))
                return (T)(object)(fieldName.StartsWith("ACTION_") ? "android.intent.action." + fieldName.Substring(7)
                    : fieldName.StartsWith("EXTRA_") ? "android.intent.extra." + fieldName.Substring(6) : className + "." + fieldName);
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName == "currentActivity" ? "android.app.Activity" : className, fieldName, false);
            return default;
        }
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (typeof(T) != typeof(AndroidJavaObject)) return default;
            // createChooser yields the "chooser" marker object that Call("startActivity", ...)
            // checks for; a real call returns the Java method's own result object.
            return (T)(object)new AndroidJavaObject(className, methodName == "createChooser" ? "chooser" : methodName + "(" + args?[0] + ")", false);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, null, false) { }
    }
}
