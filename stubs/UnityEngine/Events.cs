// Stand-in for UnityEngine.Events (UnityEngine.dll): UnityAction and UnityEvent. A UnityEvent holds
// the listeners the code adds (AddListener) and the persistent ones a view wires in its file
// (a component's method by name, as the inspector's OnClick list does).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        // Persistent listeners: a target object and the name of its method with no arguments.
        internal readonly List<KeyValuePair<Object, string>> persistentCalls = new List<KeyValuePair<Object, string>>();

        // For the view loader: wires target.method() as the inspector does.
        internal void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new KeyValuePair<Object, string>(target, methodName));
        }

        // For Instantiate: a new event of the same type whose persistent listeners point at the copies
        // (remap gives the copy of an object, or the object itself when it is outside the copied
        // tree). Listeners added by code are not copied, as in Unity.
        internal UnityEventBase CloneForInstantiate(Func<Object, Object> remap)
        {
            UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<Object, string> call in persistentCalls)
                copy.persistentCalls.Add(new KeyValuePair<Object, string>(remap(call.Key), call.Value));
            return copy;
        }

        internal void InvokePersistent()
        {
            foreach (KeyValuePair<Object, string> call in persistentCalls.ToArray())
            {
                Object target = call.Key;
                if (target == null)
                    continue;
                MethodInfo method = target.GetType().GetMethod(call.Value,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    Debug.LogWarning("UnityEvent: " + target.GetType().Name + " has no method " + call.Value + "()");
                    continue;
                }
                try
                {
                    method.Invoke(target, null);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        // Persistent listeners first, then those added by code, each in the order added.
        public void Invoke()
        {
            InvokePersistent();
            foreach (UnityAction call in calls.ToArray())
                call();
        }
    }
}
