// Stand-in for Unity's engine: AndroidJavaObject/Class/Proxy as a device that records each call and answers default values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        // Stand-in only: every call made on the Java side, in order (target is the class or object name).
        public static readonly List<(string target, string method, object[] args)> Calls = new List<(string, string, object[])>();

        internal readonly string m_Name;

        internal AndroidJavaObject(string name, bool quiet) { m_Name = name; }

        static void Record(string target, string method, object[] args)
        {
            args = args ?? new object[0];
            lock (Calls) Calls.Add((target, method, args));
            Console.WriteLine("[Android] " + target + "." + method + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")");
        }

        // Objects come back as new Java objects named after where they came from; everything else as default(T).
        T Answer<T>(string member)
        {
            return typeof(AndroidJavaObject).IsAssignableFrom(typeof(T)) ? (T)(object)new AndroidJavaObject(m_Name + "." + member, true) : default(T);
        }

        public void Call(string methodName, params object[] args) { Record(m_Name, methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(m_Name, methodName, args);
            return Answer<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Record(m_Name, fieldName, null);
            return Answer<T>(fieldName);
        }

        public void Dispose() { }

        public override string ToString() { return m_Name; }

        internal static void Reset() { lock (Calls) Calls.Clear(); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }

    // A C# object standing in for a Java interface.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
