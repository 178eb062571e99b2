// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events and the canvas types):
// widgets hold their state (text, sprite, fill, colour, interactable) and nothing is drawn. A tap on
// a button arrives as onClick.Invoke(). Listeners wired as a scene wires them in the inspector are
// persistent (AddPersistentListener, the editor's UnityEventTools call) and survive
// RemoveAllListeners, as in the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyPersistent();
        protected static void Run(Action call)
        {
            try { call(); } catch (Exception e) { Debug.LogException(e); }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> persistent = new List<UnityAction>(), runtime = new List<UnityAction>();
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction call) => persistent.Add(call);
        public void Invoke()
        {
            foreach (UnityAction a in persistent.ToArray()) Run(() => a());
            foreach (UnityAction a in runtime.ToArray()) Run(() => a());
        }
        internal override UnityEventBase CopyPersistent()
        {
            var e = (UnityEvent)Activator.CreateInstance(GetType());
            e.persistent.AddRange(persistent);
            return e;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> persistent = new List<UnityAction<T0>>(), runtime = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void RemoveAllListeners() => runtime.Clear();
        public void AddPersistentListener(UnityAction<T0> call) => persistent.Add(call);
        public void Invoke(T0 arg)
        {
            foreach (UnityAction<T0> a in persistent.ToArray()) Run(() => a(arg));
            foreach (UnityAction<T0> a in runtime.ToArray()) Run(() => a(arg));
        }
        internal override UnityEventBase CopyPersistent()
        {
            var e = (UnityEvent<T0>)Activator.CreateInstance(GetType());
            e.persistent.AddRange(persistent);
            return e;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>Screen point relative to the rectangle's centre.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rectangle's own position and pivot are ignored here, and the
            // result is always true. So a point of (500, 400) in a rectangle sized 200 by 100
            // gives (400, 350). Unity instead projects the point through the camera onto the
            // rectangle's plane and returns false when it cannot.
            localPoint = screenPoint - rect.sizeDelta * 0.5f;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic { public Texture texture; }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite, pressedSprite, selectedSprite, disabledSprite;
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable = true;
        public Transition transition = Transition.ColorTint;
        public Graphic targetGraphic;
        public SpriteState spriteState;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : MonoBehaviour { }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool m_IsOn;
        public bool isOn
        {
            get => m_IsOn;
            // Only this toggle changes and only its own listeners hear the new value, since the
            // group field is never consulted. In Unity, turning on a toggle in a ToggleGroup turns
            // the group's other toggles off.
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    public class CanvasScaler : MonoBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
