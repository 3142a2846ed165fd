// Stand-in for UnityEngine.EventSystems: the event system with its selection, pointer events and EventTrigger,
// and the pointer input the Driver feeds: a UI raycast over the screen-space canvases (drawing order, canvas
// groups that block raycasts), clicks, hovering and typing as a person would do them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Stands in for Unity's event system and drives it the way a pointer would. Click and Hover
    /// aim at the centre of an object. Raycast then looks through the root canvases in sortingOrder
    /// and keeps the last graphic that takes raycasts, and mouse input is queued around
    /// Engine.RunFrame. ProcessFrame delivers a queued click: it selects the nearest interactable
    /// Selectable and sends the click to the nearest active handler up the parent chain, or calls
    /// OnMouseDown on objects outside a canvas. Hover sends exit events first, then enter events,
    /// starting from the outermost parent.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is dropped here, while Unity's BaseEventData keeps it for its
        /// currentInputModule and selectedObject.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        [NonSerialized] private GameObject selected;

        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject selection)
        {
            if (ReferenceEquals(selection, selected))
            {
                return;
            }
            GameObject previous = selected;
            selected = selection;
            if (previous != null)
            {
                // Handlers here get the event even on disabled behaviours, unlike Unity's
                // ExecuteEvents, which skips components that are not active and enabled. Unity
                // also refuses a nested call made while a selection change is still in progress.
                foreach (IDeselectHandler handler in previous.GetComponents<IDeselectHandler>())
                {
                    handler.OnDeselect(new BaseEventData(this));
                }
            }
            if (selection != null)
            {
                foreach (ISelectHandler handler in selection.GetComponents<ISelectHandler>())
                {
                    handler.OnSelect(new BaseEventData(this));
                }
            }
        }

        public bool IsPointerOverGameObject()
        {
            // Only a UI raycast of canvas graphics at the mouse position is checked here, while
            // Unity asks its input module about the pointer's last raycast, which also covers
            // physics raycasters.
            return PointerInput.Raycast(Input.mousePosition) != null;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            Touch touch = Input.touches.FirstOrDefault(t => t.fingerId == pointerId);
            return Input.touches.Any(t => t.fingerId == pointerId) && PointerInput.Raycast(touch.position) != null;
        }

        protected override void OnEnable()
        {
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this)
            {
                current = null;
            }
        }

        // Unity's input module sends the selected object its per-frame update (the input field reads keys there).
        protected virtual void Update()
        {
            if (selected != null && selected.activeInHierarchy)
            {
                foreach (IUpdateSelectedHandler handler in selected.GetComponents<IUpdateSelectedHandler>())
                {
                    handler.OnUpdateSelected(new BaseEventData(this));
                }
            }
        }
    }

    /// <summary>
    /// Only the click type exists here, while Unity's EventTriggerType and EventTrigger also cover
    /// pointer, drag, scroll, select and submit events.
    /// </summary>
    public enum EventTriggerType { PointerClick }

    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        private List<Entry> delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get { return delegates; }
            set { delegates = value; }
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in delegates.ToList())
            {
                if (entry.eventID == id)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }

    /// <summary>The pointer, as Unity's input module drives it: raycasts, clicks, hovering and typing.</summary>
    internal static class PointerInput
    {
        private static GameObject pendingClick;
        private static readonly List<GameObject> hovered = new List<GameObject>();

        internal static void Clear()
        {
            pendingClick = null;
            hovered.Clear();
            EventSystem.current = null;
        }

        private static bool BlocksRaycasts(GameObject go)
        {
            return CanvasGroup.Allows(go, g => g.blocksRaycasts);
        }

        private static Rect WorldRect(RectTransform rect)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            return new Rect(corners[0].x, corners[0].y, corners[2].x - corners[0].x, corners[2].y - corners[0].y);
        }

        private static IEnumerable<GameObject> CanvasObjectsInDrawingOrder()
        {
            return Engine.SceneRoots()
                .Where(root => root.GetComponent<Canvas>() != null)
                .OrderBy(root => root.GetComponent<Canvas>().sortingOrder)
                .SelectMany(Engine.Subtree);
        }

        /// <summary>The topmost UI graphic under a screen point that takes raycasts, or null.</summary>
        internal static GameObject Raycast(Vector2 screenPoint)
        {
            GameObject hit = null;
            foreach (GameObject go in CanvasObjectsInDrawingOrder())
            {
                Graphic graphic = go.GetComponent<Graphic>();
                if (graphic != null && graphic.enabled && graphic.raycastTarget && go.activeInHierarchy
                    && go.transform is RectTransform rect && WorldRect(rect).Contains(screenPoint) && BlocksRaycasts(go))
                {
                    hit = go;
                }
            }
            return hit;
        }

        private static T FindHandler<T>(GameObject go) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                T handler = t.gameObject.components.OfType<T>().FirstOrDefault(h => !(h is Behaviour b) || b.isActiveAndEnabled);
                if (handler != null)
                {
                    return handler;
                }
            }
            return null;
        }

        private static Vector2 Centre(GameObject go)
        {
            return go.transform is RectTransform rect ? WorldRect(rect).center : (Vector2)Input.mousePosition;
        }

        // Where a pointer at the object's centre lands: the object itself, or what covers it.
        private static GameObject Target(GameObject go)
        {
            if (!(go.transform is RectTransform) || go.GetComponentInParent<Canvas>() == null)
            {
                return go;
            }
            return Raycast(Centre(go)) ?? go;
        }

        internal static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || (go.transform is RectTransform && !BlocksRaycasts(go)))
            {
                Engine.RunFrame();
                return false;
            }
            Input.QueueMouse(Centre(go), true, false);
            pendingClick = Target(go);
            bool reached = Related(pendingClick, go);
            Engine.RunFrame();
            Input.QueueMouse(Input.mousePosition, false, true);
            return reached;
        }

        // The pointer reached the object when what it hit is the object, inside it, or one of its parents.
        private static bool Related(GameObject hit, GameObject target)
        {
            for (Transform t = hit.transform; t != null; t = t.parent)
            {
                if (t.gameObject == target)
                {
                    return true;
                }
            }
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (t.gameObject == hit)
                {
                    return true;
                }
            }
            return false;
        }

        internal static void ProcessFrame()
        {
            if (pendingClick == null)
            {
                return;
            }
            GameObject target = pendingClick;
            pendingClick = null;
            if (target.GetComponentInParent<Canvas>() == null || !(target.transform is RectTransform))
            {
                foreach (MonoBehaviour behaviour in target.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Call(behaviour, "OnMouseDown");
                }
                return;
            }
            Selectable selectable = FindHandler<Selectable>(target);
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem != null)
            {
                GameObject selection = selectable != null && selectable.IsInteractable() ? selectable.gameObject : null;
                eventSystem.SetSelectedGameObject(selection);
            }
            FindHandler<IPointerClickHandler>(target)?.OnPointerClick(new PointerEventData(eventSystem) { position = Centre(target) });
        }

        internal static void Hover(GameObject go)
        {
            if (go != null && go.activeInHierarchy)
            {
                Input.QueueMouse(Centre(go), false, false);
                SetHovered(Target(go));
            }
            Engine.RunFrame();
        }

        internal static void UpdateHover()
        {
            SetHovered(Raycast(Input.mousePosition));
        }

        private static void SetHovered(GameObject go)
        {
            var chain = new List<GameObject>();
            for (Transform t = go == null ? null : go.transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            var data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
            foreach (GameObject left in hovered.Where(h => h != null && !chain.Contains(h)).ToList())
            {
                foreach (IPointerExitHandler handler in left.GetComponents<IPointerExitHandler>())
                {
                    handler.OnPointerExit(data);
                }
            }
            foreach (GameObject entered in chain.Where(c => !hovered.Contains(c)).Reverse().ToList())
            {
                foreach (IPointerEnterHandler handler in entered.GetComponents<IPointerEnterHandler>())
                {
                    handler.OnPointerEnter(data);
                }
            }
            hovered.Clear();
            hovered.AddRange(chain);
        }

        internal static bool Type(GameObject go, string text)
        {
            Dropdown dropdown = go == null ? null : go.GetComponent<Dropdown>();
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (dropdown != null && dropdown.IsInteractable() && go.activeInHierarchy)
            {
                int index = dropdown.options.FindIndex(o => o.text == text);
                if (index < 0 && !int.TryParse(text, out index))
                {
                    index = -1;
                }
                if (index >= 0 && index < dropdown.options.Count)
                {
                    dropdown.value = index;
                }
                Engine.RunFrame();
                return index >= 0 && index < dropdown.options.Count;
            }
            if (field == null || !field.IsInteractable() || !go.activeInHierarchy || !BlocksRaycasts(go))
            {
                Engine.RunFrame();
                return false;
            }
            if (EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(go);
            }
            field.OnPointerClick(new PointerEventData(EventSystem.current));
            field.TypeText(text);
            Engine.RunFrame();
            return true;
        }
    }
}
