// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass). There is no Java VM and
// no Android device here: the few Java calls the game makes get plain answers, and the activity's raw
// handle is a small native struct through which the payment SDK stand-in (libsfunityoffline) calls
// back into the engine:
//   struct unity_context { void (*send_message)(const char*, const char*, const char*);
//                          void (*log)(const char*); };
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        const string UnityPlayer = "com.unity3d.player.UnityPlayer";
        const string Activity = "com.unity3d.player.UnityPlayerActivity";
        const string GetTime = "com.pritedex.iwanttd.GetTime";

        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            if (className == Activity && methodName == "OnPay")
            {
                Debug.Log("Android activity: OnPay(" + string.Join(", ", args ?? new object[0]) + ")");
                return;
            }
            Unknown("Call", methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (className == Activity && methodName == "IsTelecom" && typeof(T) == typeof(bool))
                return (T)(object)false;   // not a telecom (eGame) build
            return Unknown<T>("Call", methodName);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (className == GetTime && methodName == "GetJavaTime" && typeof(T) == typeof(long))
                return (T)(object)new DateTimeOffset(PlayerLoop.Now).ToUnixTimeMilliseconds();
            return Unknown<T>("CallStatic", methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == UnityPlayer && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject(Activity);
            return Unknown<T>("GetStatic", fieldName);
        }

        // The activity's handle: a pointer to the unity_context struct (see the top of this file).
        public IntPtr GetRawObject()
        {
            if (className == Activity)
                return NativeContext.Pointer;
            Debug.LogWarning("AndroidJavaObject(" + className + ").GetRawObject: no Java object here");
            return IntPtr.Zero;
        }

        public void Dispose()
        {
        }

        void Unknown(string kind, string member)
        {
            Debug.LogWarning("AndroidJavaObject(" + className + ")." + kind + "(" + member + "): no Java VM here");
        }

        T Unknown<T>(string kind, string member)
        {
            Unknown(kind, member);
            return default(T);
        }

        // The unity_context struct, allocated once; its function pointers come from delegates kept
        // alive in static fields for the life of the process.
        static class NativeContext
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            delegate void SendMessageFn(IntPtr obj, IntPtr method, IntPtr msg);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            delegate void LogFn(IntPtr text);

            static readonly SendMessageFn sendMessage = SendMessage;
            static readonly LogFn log = Log;

            internal static readonly IntPtr Pointer = Create();

            static IntPtr Create()
            {
                IntPtr p = Marshal.AllocHGlobal(2 * IntPtr.Size);
                Marshal.WriteIntPtr(p, 0, Marshal.GetFunctionPointerForDelegate(sendMessage));
                Marshal.WriteIntPtr(p, IntPtr.Size, Marshal.GetFunctionPointerForDelegate(log));
                return p;
            }

            static void SendMessage(IntPtr obj, IntPtr method, IntPtr msg)
            {
                PlayerLoop.SendMessage(Marshal.PtrToStringUTF8(obj), Marshal.PtrToStringUTF8(method),
                    Marshal.PtrToStringUTF8(msg));
            }

            static void Log(IntPtr text)
            {
                Debug.Log(Marshal.PtrToStringUTF8(text));
            }
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
