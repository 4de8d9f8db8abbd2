// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): Text, Image, Button and UnityEvent.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        /// <summary>Listeners stored as the Inspector does (target and method name); see Host.Wire.</summary>
        internal readonly List<(Object target, string method)> persistent = new List<(Object, string)>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        /// <summary>Runtime listeners only.</summary>
        public void RemoveAllListeners() => listeners.Clear();

        /// <summary>Persistent listeners first, then runtime ones.</summary>
        public void Invoke()
        {
            // Each stored entry holds only a target and a method name, so no argument is passed;
            // Unity's persistent calls can also carry one fixed argument set in the Inspector.
            foreach (var (target, method) in persistent.ToArray())
            {
                if (target == null)
                    continue;
                MethodInfo m = Host.FindMethod(target.GetType(), method, 0);
                if (m != null)
                    Host.Call(target, m, null);
                else
                    Debug.LogError("MissingMethodException: " + target.GetType().Name + "." + method);
            }
            foreach (UnityAction call in listeners.ToArray())
                call();
        }

        internal void CopyPersistent(UnityEvent source, Dictionary<Object, Object> map)
        {
            foreach (var (target, method) in source.persistent)
                persistent.Add((target is not null && map.TryGetValue(target, out Object copy) ? copy : target, method));
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = new Color(0.196f, 0.196f, 0.196f);
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        /// <summary>Persistent listeners are re-pointed at the copies; runtime ones are not copied.</summary>
        internal override void CopyFrom(Component source, Dictionary<Object, Object> map)
        {
            Button button = (Button)source;
            interactable = button.interactable;
            onClick = new ButtonClickedEvent();
            onClick.CopyPersistent(button.onClick, map);
        }
    }
}
