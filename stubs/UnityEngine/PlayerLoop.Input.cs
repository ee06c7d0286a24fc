// Stand-in for Unity's input event system (EventSystem, raycaster and ExecuteEvents): PlayerLoop.Tap
// lets a try or a test tap an object the way a player's finger does.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class PlayerLoop
    {
        // A tap on go at screenPos: the first object from go up through its parents that has an enabled
        // pointer handler or an interactable Button gets OnPointerDown, OnPointerUp and OnPointerClick
        // on its components, then its Button's onClick when the Button is interactable and active.
        // A handler's exception is logged and the tap goes on, as Unity's ExecuteEvents does.
        public static void Tap(GameObject go, Vector2 screenPos = default(Vector2))
        {
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogWarning("Tap: " + (go == null ? "no object" : go.name + " is not active") + ", nothing tapped");
                return;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                GameObject target = t.gameObject;
                if (Handlers<IEventSystemHandler>(target).Count == 0 && FindButton(target, true) == null)
                    continue;
                var eventData = new PointerEventData { position = screenPos };
                foreach (IPointerDownHandler h in Handlers<IPointerDownHandler>(target))
                    Guard(() => h.OnPointerDown(eventData));
                foreach (IPointerUpHandler h in Handlers<IPointerUpHandler>(target))
                    Guard(() => h.OnPointerUp(eventData));
                foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(target))
                    Guard(() => h.OnPointerClick(eventData));
                Button button = FindButton(target, false);
                if (button != null)
                    Guard(button.Press);
                return;
            }
            Debug.LogWarning("Tap: nothing on " + go.name + " or above it reacts to a tap");
        }

        // The live components of an active object that implement T (a Behaviour only when enabled).
        static List<T> Handlers<T>(GameObject obj) where T : class
        {
            var list = new List<T>();
            if (obj == null || !obj.activeInHierarchy)
                return list;
            foreach (Component c in obj.components.ToArray())
            {
                T h = c as T;
                Behaviour b = c as Behaviour;
                if (h != null && !c.destroyed && (b == null || b.enabled))
                    list.Add(h);
            }
            return list;
        }

        // The object's enabled Button (only an interactable one when interactableOnly).
        static Button FindButton(GameObject obj, bool interactableOnly)
        {
            foreach (Button b in Handlers<Button>(obj))
                if (!interactableOnly || b.IsInteractable())
                    return b;
            return null;
        }
    }
}
