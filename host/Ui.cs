using System;
using System.Reflection;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the editor does when a scene or a prefab is made: objects with their components, UI controls laid out
    /// in screen pixels (a canvas covers the screen, a child's position is relative to its parent's centre),
    /// serialized fields wired and persistent listeners set.
    /// </summary>
    public static class Ui
    {
        /// <summary>A screen-space canvas covering the screen.</summary>
        public static GameObject Canvas(string name, int sortingOrder = 0)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            rect.sizeDelta = new Vector2(Screen.width, Screen.height);
            rect.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
            go.AddComponent<UnityEngine.Canvas>().sortingOrder = sortingOrder;
            return go;
        }

        /// <summary>A UI object of a size at a position relative to its parent's centre.</summary>
        public static GameObject Node(GameObject parent, string name, float width = 100f, float height = 100f, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            rect.SetParent(parent == null ? null : parent.transform, false);
            rect.sizeDelta = new Vector2(width, height);
            rect.anchoredPosition = new Vector2(x, y);
            return go;
        }

        /// <summary>A full-size node over its parent.</summary>
        public static GameObject Fill(GameObject parent, string name)
        {
            Vector2 size = ((RectTransform)parent.transform).sizeDelta;
            return Node(parent, name, size.x, size.y);
        }

        public static Image Image(GameObject parent, string name, float width, float height, float x = 0f, float y = 0f, string sprite = null)
        {
            Image image = Node(parent, name, width, height, x, y).AddComponent<Image>();
            image.sprite = sprite == null ? null : Placeholder(sprite);
            return image;
        }

        public static Text Text(GameObject parent, string name, string text, float width = 200f, float height = 30f, float x = 0f, float y = 0f)
        {
            Text label = Node(parent, name, width, height, x, y).AddComponent<Text>();
            label.text = text;
            label.raycastTarget = false;
            return label;
        }

        public static Button Button(GameObject parent, string name, string label, float width = 200f, float height = 50f, float x = 0f, float y = 0f)
        {
            GameObject go = Node(parent, name, width, height, x, y);
            Image background = go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.targetGraphic = background;
            if (label != null)
            {
                Text(go, "Label", label, width, height);
            }
            return button;
        }

        public static Toggle Toggle(GameObject parent, string name, string label, bool isOn = false, float width = 200f, float height = 40f, float x = 0f, float y = 0f)
        {
            GameObject go = Node(parent, name, width, height, x, y);
            go.AddComponent<Image>();
            Toggle toggle = go.AddComponent<Toggle>();
            toggle.isOn = isOn;
            if (label != null)
            {
                Text(go, "Label", label, width, height);
            }
            return toggle;
        }

        public static T Input<T>(GameObject parent, string name, string placeholder, float width = 300f, float height = 40f, float x = 0f, float y = 0f) where T : InputField
        {
            GameObject go = Node(parent, name, width, height, x, y);
            go.AddComponent<Image>();
            T input = go.AddComponent<T>();
            input.placeholder = Text(go, "Placeholder", placeholder, width, height);
            return input;
        }

        public static Dropdown Dropdown(GameObject parent, string name, float width = 300f, float height = 40f, float x = 0f, float y = 0f)
        {
            GameObject go = Node(parent, name, width, height, x, y);
            go.AddComponent<Image>();
            return go.AddComponent<Dropdown>();
        }

        /// <summary>A blank placeholder sprite with a name (the art is not part of the scripts).</summary>
        public static Sprite Placeholder(string name)
        {
            Sprite sprite = Sprite.Create(Texture2D.whiteTexture, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>Sets a serialized field (any access level, declared on the type or a base), as the inspector does.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        /// <summary>A persistent listener, as set in the inspector.</summary>
        public static void OnClick(Button button, UnityAction call)
        {
            UnityEventTools.AddPersistentListener(button.onClick, call);
        }

        public static void OnClick(Button button, UnityAction<int> call, int argument)
        {
            UnityEventTools.AddIntPersistentListener(button.onClick, call, argument);
        }

        public static void OnClick(Button button, UnityAction<bool> call, bool argument)
        {
            UnityEventTools.AddBoolPersistentListener(button.onClick, call, argument);
        }
    }
}
