// Stand-in for Unity's Android bridge (AndroidJavaClass, AndroidJavaObject): there is no Java VM
// or device here, so a call reaches nothing: it logs, and returns a bridge object for an object
// result and the default value otherwise.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string _name;

        public AndroidJavaObject(string className) { _name = className; }

        static T Result<T>(string name, string method)
        {
            Debug.Log("No Android device: " + name + "." + method + " not called.");
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(name + "." + method);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Result<object>(_name, methodName); }
        public T Call<T>(string methodName, params object[] args) { return Result<T>(_name, methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(_name, methodName); }
        public T GetStatic<T>(string fieldName) { return Result<T>(_name, fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
