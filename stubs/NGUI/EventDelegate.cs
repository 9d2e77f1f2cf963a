// Stand-in for the NGUI UI kit: a serialized binding "call this method of that behaviour".
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    // One argument: the named public field of obj (obj itself when no field is named).
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public string field;

        public Parameter()
        {
        }

        public Parameter(UnityEngine.Object obj, string field)
        {
            this.obj = obj;
            this.field = field;
        }

        public object value
        {
            get
            {
                if (obj == null)
                {
                    return null;
                }
                if (string.IsNullOrEmpty(this.field))
                {
                    return obj;
                }
                // Reads public instance fields only, whereas NGUI's parameter can also read a
                // property of that name.
                FieldInfo info = obj.GetType().GetField(this.field, BindingFlags.Public | BindingFlags.Instance);
                if (info == null)
                {
                    Debug.LogError("EventDelegate: " + obj.GetType().Name + " has no public field " + this.field);
                    return null;
                }
                return info.GetValue(obj);
            }
        }
    }

    public MonoBehaviour target;
    public string methodName;
    public List<Parameter> parameters = new List<Parameter>();

    public EventDelegate()
    {
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    // Calls the target's method of that name (any access, base classes too) with the parameters' values.
    public void Execute()
    {
        // Returns nothing and logs when no method matches, whereas NGUI's Execute returns whether
        // the call was made.
        if (target == null || string.IsNullOrEmpty(methodName))
        {
            return;
        }
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            foreach (MethodInfo method in type.GetMethods(flags))
            {
                if (method.Name != methodName || method.GetParameters().Length != parameters.Count)
                {
                    continue;
                }
                object[] args = new object[parameters.Count];
                for (int i = 0; i < args.Length; i++)
                {
                    args[i] = parameters[i].value;
                }
                try
                {
                    method.Invoke(target, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
                return;
            }
        }
        Debug.LogError("EventDelegate: " + target.GetType().Name + " has no method " + methodName + " taking " + parameters.Count + " argument(s)");
    }

    /// <summary>
    /// No delegate is ever one-shot here, whereas NGUI's static Execute removes one-shot delegates
    /// from the list after running them.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
        {
            return;
        }
        foreach (EventDelegate del in new List<EventDelegate>(list))
        {
            if (del != null)
            {
                del.Execute();
            }
        }
    }
}
