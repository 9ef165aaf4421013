// Stand-in for NGUI's EventDelegate: a callback kept as a delegate, or as a target and a method
// name (so that a cloned object's delegates point at the clone, as Unity's serialization does),
// with the parameters that NGUI's inspector binds to fields of the target.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Resolves each entry at call time: a delegate whose target is not a MonoBehaviour is called as it
/// is; otherwise the method is looked up by name on the target, with any parameter values read from
/// the named fields of the target. The static helpers run, add and remove the entries of a list,
/// skip adding a matching callback twice, and drop null entries and oneShot entries as the list
/// runs.
/// </summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour _target;
    [SerializeField] string _methodName;
    [SerializeField] string[] _parameterFields; // a parameter a field of the target, whose value the call passes
    [NonSerialized] Callback _callback;
    [NonSerialized] bool _rawDelegate;

    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        _methodName = methodName;
    }
    public EventDelegate(MonoBehaviour target, string methodName, string[] parameterFields) : this(target, methodName)
    {
        _parameterFields = parameterFields;
    }

    void Set(Callback call)
    {
        _callback = call;
        _target = call != null ? call.Target as MonoBehaviour : null;
        _rawDelegate = call != null && _target == null;
        _methodName = _target != null ? call.Method.Name : null;
    }

    Callback Resolve()
    {
        if (_rawDelegate) return _callback;
        if (_target == null || string.IsNullOrEmpty(_methodName)) return null;
        if (_parameterFields != null && _parameterFields.Length > 0)
        {
            MonoBehaviour target = _target;
            string[] fields = _parameterFields;
            MethodInfo method = Array.Find(target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                each => each.Name == _methodName && each.GetParameters().Length == fields.Length);
            if (method == null) return null;
            return () => method.Invoke(target, Array.ConvertAll(fields, field => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target)));
        }
        if (_callback == null || !ReferenceEquals(_callback.Target, _target))
        {
            MethodInfo m = null;
            for (Type t = _target.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethod(_methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            _callback = m != null ? (Callback)Delegate.CreateDelegate(typeof(Callback), _target, m) : null;
        }
        return _callback;
    }

    public bool Execute()
    {
        Callback call = Resolve();
        if (call == null) return false;
        call();
        return true;
    }

    bool Matches(Callback call)
    {
        if (call == null) return false;
        if (_rawDelegate) return _callback == call;
        return ReferenceEquals(_target, call.Target) && _methodName == call.Method.Name;
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback call) return Matches(call);
        if (obj is EventDelegate d) return _rawDelegate ? d._rawDelegate && d._callback == _callback : ReferenceEquals(_target, d._target) && _methodName == d._methodName;
        return false;
    }
    public override int GetHashCode() { return _methodName != null ? _methodName.GetHashCode() : 0; }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null) { list.RemoveAt(i); continue; }
            del.Execute();
            if (i >= list.Count || list[i] != del) continue; // the callback took itself out of the list
            if (del.oneShot) { list.RemoveAt(i); continue; }
            i++;
        }
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        if (list == null)
        {
            Debug.LogWarning("Attempting to add a callback to a list that's null");
            return null;
        }
        foreach (EventDelegate d in list) if (d != null && d.Matches(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        list.Add(del);
        return del;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Matches(callback))
            {
                list.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
}
