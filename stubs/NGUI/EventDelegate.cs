// Stand-in for NGUI: EventDelegate, the callback lists that widgets execute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    /// One argument for a method call named by target and method name: a fixed value,
    /// or a field/property read from an object when the call happens.
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;
        public Type expectedType = typeof(void);
        object mValue;
        bool mHasValue;

        public Parameter() { }
        public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
        public Parameter(object value) { this.value = value; }

        public object value
        {
            get
            {
                if (mHasValue) return mValue;
                if ((object)obj == null) return null;
                if (string.IsNullOrEmpty(this.field)) return obj;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                Type t = obj.GetType();
                FieldInfo fi = t.GetField(this.field, flags);
                if (fi != null) return fi.GetValue(obj);
                PropertyInfo pi = t.GetProperty(this.field, flags);
                return pi != null ? pi.GetValue(obj, null) : null;
            }
            set { mValue = value; mHasValue = true; }
        }
    }

    MonoBehaviour mTarget;
    string mMethodName;
    Parameter[] mParameters;
    Callback mCallback;

    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCallback = null; mParameters = null; }
    }

    public string methodName
    {
        get { return mMethodName; }
        set { mMethodName = value; mCallback = null; mParameters = null; }
    }

    public Parameter[] parameters
    {
        get
        {
            if (mParameters == null)
            {
                MethodInfo mi = FindMethod();
                if (mi != null)
                {
                    ParameterInfo[] pis = mi.GetParameters();
                    mParameters = new Parameter[pis.Length];
                    for (int i = 0; i < pis.Length; i++) mParameters[i] = new Parameter { expectedType = pis[i].ParameterType };
                }
                else mParameters = new Parameter[0];
            }
            return mParameters;
        }
    }

    public bool isValid
    {
        get
        {
            if (mCallback != null)
            {
                var owner = mCallback.Target as UnityEngine.Object;
                return (object)owner == null || owner != null;
            }
            return mTarget != null && !string.IsNullOrEmpty(mMethodName);
        }
    }

    /// Calls that name a behaviour's method survive Instantiate; closures do not.
    internal bool copiesWithObject
    {
        get { return mCallback != null ? mCallback.Target is UnityEngine.Object : (object)mTarget != null; }
    }

    public void Set(Callback call)
    {
        mTarget = null; mMethodName = null; mParameters = null;
        mCallback = call;
    }

    public void Set(MonoBehaviour target, string methodName)
    {
        mCallback = null; mParameters = null;
        mTarget = target; mMethodName = methodName;
    }

    MethodInfo FindMethod()
    {
        if ((object)mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
            foreach (MethodInfo mi in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                if (mi.Name == mMethodName) return mi;
        return null;
    }

    public bool Execute()
    {
        if (!isValid) return false;
        if (mCallback != null) { mCallback(); return true; }

        MethodInfo mi = FindMethod();
        if (mi == null) { Debug.LogError("EventDelegate: no method " + mMethodName + " on " + mTarget.GetType().Name); return false; }
        ParameterInfo[] pis = mi.GetParameters();
        Parameter[] ps = parameters;
        object[] args = new object[pis.Length];
        for (int i = 0; i < pis.Length; i++)
        {
            object v = i < ps.Length && ps[i] != null ? ps[i].value : null;
            if (v == null && pis[i].HasDefaultValue) v = pis[i].DefaultValue;
            if (v == null && pis[i].ParameterType.IsValueType) v = Activator.CreateInstance(pis[i].ParameterType);
            args[i] = v;
        }
        object result = mi.Invoke(mTarget, args);
        var routine = result as IEnumerator;
        if (routine != null) mTarget.StartCoroutine(routine);
        return true;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        if (obj == null) return !isValid;
        var call = obj as Callback;
        if (call != null) return mCallback != null && mCallback.Equals(call);
        var other = obj as EventDelegate;
        if (other == null) return false;
        if (mCallback != null || other.mCallback != null) return mCallback != null && mCallback.Equals(other.mCallback);
        return ReferenceEquals(mTarget, other.mTarget) && mMethodName == other.mMethodName;
    }

    public override int GetHashCode()
    {
        if (mCallback != null) return mCallback.GetHashCode();
        return ((object)mTarget == null ? 0 : mTarget.GetHashCode()) ^ (mMethodName ?? "").GetHashCode();
    }

    public override string ToString()
    {
        if (mCallback != null) return mCallback.Method.DeclaringType?.Name + "/" + mCallback.Method.Name;
        return ((object)mTarget == null ? "" : mTarget.GetType().Name + "/") + mMethodName;
    }

    // ---- lists ----

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del == null) { list.RemoveAt(i); continue; }
            try { del.Execute(); }
            catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
            if (i >= list.Count) break;
            if (!ReferenceEquals(list[i], del)) continue;
            if (del.oneShot) { list.RemoveAt(i); continue; }
            ++i;
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        return false;
    }
}

/// Instantiate copies every field of these components and shares the list objects between the original and
/// the copy. Each component holds a mark naming itself; a copy finds the original's mark and takes lists of its own
/// (keeping the calls to a behaviour's methods, as a copied scene object would, and leaving out closures).
sealed class NGUICopyMark
{
    readonly object owner;

    public NGUICopyMark(object owner) { this.owner = owner; }

    /// True once, for a component whose fields were copied from another one.
    public static bool IsCopy(ref NGUICopyMark mark, object self)
    {
        if (mark != null && ReferenceEquals(mark.owner, self)) return false;
        bool copied = mark != null;
        mark = new NGUICopyMark(self);
        return copied;
    }

    public static List<EventDelegate> Copy(List<EventDelegate> list)
    {
        var copy = new List<EventDelegate>();
        if (list != null)
            foreach (EventDelegate d in list)
                if (d != null && d.copiesWithObject) copy.Add(d);
        return copy;
    }
}
