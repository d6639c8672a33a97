// Stand-in for the Unity engine's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// Calls are dispatched by Java class name to small stand-ins of the device side: the game's activity
// (px2Dip, IntentShare), android.os.Build$VERSION.SDK_INT and UnityPlayer.currentActivity; any other call
// is logged and answers the default value.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const string CustomActivity = "com.velnozo.lib.UnityPlayerCustomActivity";
        private static AndroidJavaObject activity;
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            // Constructor arguments are ignored here; the real constructor passes them to the Java
            // constructor.
            this.className = className;
        }

        public void Call(string methodName, params object[] args) => Dispatch(methodName, args);
        public T Call<T>(string methodName, params object[] args) => Convert<T>(Dispatch(methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && (className == CustomActivity || className == "com.unity3d.player.UnityPlayer"))
            {
                activity = activity ?? new AndroidJavaObject(CustomActivity);
                return Convert<T>(activity);
            }
            if (className == "android.os.Build$VERSION" && fieldName == "SDK_INT")
            {
                // SDK_INT is fixed at 28 in this stub, whereas a device reports its own API level.
                return Convert<T>(28);
            }
            return Convert<T>(Log(fieldName, new object[0]));
        }

        /// <summary>
        /// Dispose does nothing here, while the real class releases its reference to the Java
        /// object.
        /// </summary>
        public void Dispose() { }

        private static T Convert<T>(object value) => value == null ? default : value is T t ? t : (T)System.Convert.ChangeType(value, typeof(T));

        private object Dispatch(string methodName, object[] args)
        {
            if (className == CustomActivity && methodName == "px2Dip")
            {
                return System.Convert.ToSingle(args[0]) / (Screen.dpi / 160f);
            }
            if (className == CustomActivity && methodName == "IntentShare")
            {
                string message = (args[1] as string ?? "").Replace("\r\n", "\\n").Replace("\n", "\\n");
                Debug.Log("IntentShare: share id " + args[0] + ", message \"" + message + "\", image \"" + args[2] + "\"");
                if (args.Length > 3 && args[3] is bool waits && waits)
                {
                    // As UnitySendMessage does, the answer arrives on the main thread at the next frame.
                    Engine.NextFrame.Add(() => GameObject.Find("UtilityManager")?.SendMessage("AndroidCallBackSuccess", "success"));
                }
                return null;
            }
            // Any other method is only logged and answers null, so Call<T> gives default; the real
            // class calls into Java.
            return Log(methodName, args);
        }

        private object Log(string member, object[] args)
        {
            Debug.Log("AndroidJavaObject " + className + "." + member + "(" + string.Join(", ", args.Select(a => a ?? "null")) + ")");
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = new AndroidJavaClass(javaInterface);
        }

        // The Java side calls the interface method; it runs the subclass's method of that name.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            for (Type t = GetType(); t != null && t != typeof(AndroidJavaProxy); t = t.BaseType)
            {
                MethodInfo method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                if (method != null)
                {
                    return method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as AndroidJavaObject;
                }
            }
            return null;
        }
    }
}
