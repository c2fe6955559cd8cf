// Stand-in for Unity's Android bridge: the device answers the few Java calls the game makes.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string m_ClassName;
        private readonly object[] m_Args;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Args = args;
        }

        public override string ToString()
        {
            return m_ClassName + "(" + string.Join(", ", m_Args) + ")";
        }

        /// <summary>
        /// Answers only these three fields, from fixed values or DeviceSettings, and throws for the
        /// rest; Unity reads any static field through JNI.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            switch (m_ClassName + "." + fieldName)
            {
                case "android.os.Build$VERSION.SDK_INT": return (T)(object)DeviceSettings.Sdk;
                case "com.unity3d.player.UnityPlayer.currentActivity": return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
                case "android.provider.Settings.ACTION_APPLICATION_DETAILS_SETTINGS": return (T)(object)"android.settings.APPLICATION_DETAILS_SETTINGS";
                default: throw new Exception("java.lang.NoSuchFieldError: " + m_ClassName + "." + fieldName);
            }
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            if (m_ClassName == "android.net.Uri" && methodName == "parse") return (T)(object)new AndroidJavaObject("android.net.Uri", args);
            throw new Exception("java.lang.NoSuchMethodError: " + m_ClassName + "." + methodName);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "getPackageName") return (T)(object)Application.identifier;
            throw new Exception("java.lang.NoSuchMethodError: " + m_ClassName + "." + methodName);
        }

        /// <summary>
        /// Here startActivity only writes a line through Host.Output and starts nothing; Unity
        /// calls the Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            if (methodName != "startActivity") throw new Exception("java.lang.NoSuchMethodError: " + m_ClassName + "." + methodName);
            Host.Output("[device] startActivity " + args[0]);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>A C# object that Java calls back through the named interface.</summary>
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }
    }
}
