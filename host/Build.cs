/*
 * Creates scene objects the way the editor would. Each helper makes a named GameObject, optionally
 * under a parent and inactive, adds one component, fills its fields and returns it so callers can
 * keep wiring. Sprites and audio clips are cached by name in two static dictionaries, so two
 * requests for the same name return the same asset. Buttons get the sprite cached under their own
 * name, and can receive a persistent click listener.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Helpers that make a scene's objects as the editor would: a named object under a parent,
    /// widgets, placeholder art (a blank sprite or an empty clip named after its use), and
    /// buttons wired in the inspector (persistent listeners).
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// Placeholder sprites keyed by name, shared by every scene setup for the life of the
        /// process. A destroyed entry compares equal to null in Unity, so it is rebuilt on the next
        /// request.
        /// </summary>
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        /// <summary>
        /// Placeholder clips keyed by name, kept and rebuilt under the same rule as the sprites.
        /// </summary>
        static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

        public static GameObject Node(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false for worldPositionStays keeps the default local transform, so a new
            // child sits at its parent's origin.
            if (parent != null) go.transform.SetParent(parent, false);
            // The object is deactivated after it is parented, so it starts hidden in place.
            if (!active) go.SetActive(false);
            return go;
        }

        public static GameObject Node(string name, Transform parent, Vector3 localPosition)
        {
            GameObject go = Node(name, parent);
            go.transform.localPosition = localPosition;
            return go;
        }

        public static Sprite Art(string name)
        {
            // Art("gold") called twice returns the same Sprite, unless the first one has been
            // destroyed.
            if (!sprites.TryGetValue(name, out Sprite s) || s == null) sprites[name] = s = new Sprite(name);
            return s;
        }

        public static AudioClip Sound(string name, float seconds = 0.5f)
        {
            // The length in samples is seconds times 44100, truncated, on one channel: 0.5 gives
            // 22050 and 120 gives 5292000. The first call for a name fixes the length, and a later
            // call with other seconds gets the cached clip.
            if (!clips.TryGetValue(name, out AudioClip c) || c == null) clips[name] = c = AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
            return c;
        }

        public static AnimationClip Clip(string name, float length, WrapMode mode) =>
            new AnimationClip { name = name, length = length, wrapMode = mode };

        public static Animation Animations(GameObject go, params AnimationClip[] animationClips)
        {
            Animation anim = go.AddComponent<Animation>();
            // Each clip is registered under its own name, which is the name callers use to play
            // it.
            foreach (AnimationClip c in animationClips) anim.AddClip(c, c.name);
            return anim;
        }

        public static Text Label(string name, Transform parent, string text = "")
        {
            Text t = Node(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static LocalizedAsset Localized(string name, Transform parent, string key)
        {
            Text t = Label(name, parent);
            // The label starts with empty text, and the LocalizedAsset on the same object holds
            // only the key.
            LocalizedAsset l = t.gameObject.AddComponent<LocalizedAsset>();
            l.localizedKey = key;
            return l;
        }

        public static Image Picture(string name, Transform parent, string sprite = null, bool active = true)
        {
            Image i = Node(name, parent, active).AddComponent<Image>();
            if (sprite != null) i.sprite = Art(sprite);
            return i;
        }

        public static Button Button(string name, Transform parent, UnityAction onClick = null, bool active = true)
        {
            GameObject go = Node(name, parent, active);
            Image image = go.AddComponent<Image>();
            // Buttons with the same name share one cached sprite.
            image.sprite = Art(name);
            Button b = go.AddComponent<Button>();
            b.targetGraphic = image;
            // The listener is persistent, as wiring in the inspector would be, not a runtime
            // AddListener.
            if (onClick != null) b.onClick.AddPersistentListener(onClick);
            return b;
        }

        public static T Collider<T>(GameObject go, Vector3 center, Vector3 size, bool trigger = false, string layer = null) where T : BoxCollider
        {
            T c = go.AddComponent<T>();
            c.center = center;
            c.size = size;
            c.isTrigger = trigger;
            // The layer is looked up by name and set on the whole object, not only on the
            // collider.
            if (layer != null) go.layer = LayerMask.NameToLayer(layer);
            return c;
        }

        public static ItemInfo Info(GameObject go, ELEMENT_TYPE type)
        {
            ItemInfo info = go.AddComponent<ItemInfo>();
            info.previewElementType = type;
            // All five values come from the enum value's text. A type printing as X gets "X_NAME",
            // "X_DESC" and the sprites "icon_X", "icon_X_disabled" and "icon_X_pushed".
            info.objectName = type + "_NAME";
            info.description = type + "_DESC";
            info.gameIcon = Art("icon_" + type);
            info.gameIconDisabled = Art("icon_" + type + "_disabled");
            info.gameIconPushed = Art("icon_" + type + "_pushed");
            return info;
        }
    }
}
