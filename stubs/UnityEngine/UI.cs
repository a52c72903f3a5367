// Stand-in for the engine's UI (UnityEngine.UI, Canvas, CanvasGroup) and events (UnityEngine.Events), which keep
// state only (ENGINE.md, "Host services"), but for GridLayoutGroup, which lays out its cells. Persistent listeners (set by scene builders through UnityEventTools)
// follow their target when an object is instantiated; runtime listeners (AddListener) do not, as in the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Each event holds two listener lists: persistent entries of a target, a method and fixed
    /// arguments, added through UnityEventTools, and runtime delegates from AddListener. Invoke
    /// hands its arguments to Call, which runs the persistent entries first and then the runtime
    /// delegates, each over a copy of its list. It skips null targets, and where no fixed arguments
    /// were recorded it trims the event's arguments to the method's parameter count. An exception
    /// inside a listener goes to Engine.ReportException and the rest still run. Toggle and Slider
    /// raise onValueChanged only when the stored value changes, the slider after clamping to its
    /// range.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<(Object target, MethodInfo method, object[] args)> persistent = new List<(Object, MethodInfo, object[])>();
        protected readonly List<Delegate> runtime = new List<Delegate>();

        public void RemoveAllListeners() => runtime.Clear();

        protected void Call(object[] dynamicArgs)
        {
            foreach (var (target, method, args) in persistent.ToArray())
                if (target != null)
                {
                    try { method.Invoke(target, args ?? dynamicArgs.Take(method.GetParameters().Length).ToArray()); }
                    catch (TargetInvocationException e) { Engine.ReportException(e); }
                }
            foreach (var d in runtime.ToArray())
            {
                try { d.DynamicInvoke(dynamicArgs.Take(d.Method.GetParameters().Length).ToArray()); }
                catch (TargetInvocationException e) { Engine.ReportException(e); }
            }
        }

        internal UnityEventBase CloneWith(Func<Object, Object> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.persistent = persistent.Select(p => (remap(p.target), p.method, p.args)).ToList();
            copy.runtime.Clear();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void Invoke() => Call(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void Invoke(T0 arg0) => Call(new object[] { arg0 });
    }
}

namespace UnityEditor.Events
{
    /// <summary>What a scene file records as persistent listeners: a target object, a method and a fixed
    /// argument, or the event's own argument.</summary>
    public static class UnityEventTools
    {
        static void Add(UnityEventBase e, Delegate call, object[] args)
        {
            if (!(call.Target is UnityEngine.Object target)) throw new ArgumentException("A persistent listener needs an object's method.");
            e.persistent.Add((target, call.Method, args));
        }
        public static void AddPersistentListener(UnityEvent e, UnityAction call) => Add(e, call, new object[0]);
        public static void AddPersistentListener<T0>(UnityEvent<T0> e, UnityAction<T0> call) => Add(e, call, null);
        public static void AddVoidPersistentListener(UnityEventBase e, UnityAction call) => Add(e, call, new object[0]);
        public static void AddIntPersistentListener(UnityEventBase e, UnityAction<int> call, int argument) => Add(e, call, new object[] { argument });
        public static void AddBoolPersistentListener(UnityEventBase e, UnityAction<bool> call, bool argument) => Add(e, call, new object[] { argument });
        public static void AddObjectPersistentListener<T>(UnityEventBase e, UnityAction<T> call, T argument) where T : UnityEngine.Object
            => Add(e, call, new object[] { argument });
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class Canvas : Behaviour, IRequiresRectTransform
    {
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour, IRequiresRectTransform
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour, IRequiresRectTransform { }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] bool value = true;

        public bool isOn
        {
            get => value;
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float current;

        public float value
        {
            get => current;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition = 1f;
        public RectTransform content;
    }

    public class CanvasScaler : UIBehaviour
    {
        public float scaleFactor = 1f;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
        public Constraint constraint;
        public int constraintCount = 2;
        public Vector2 cellSize = new Vector2(100, 100);

        /// <summary>Lays the active children out in cells from the top-left inside the padding, as the engine
        /// rebuilds layout before drawing; each frame, so a new child or cell size is laid out on that frame.
        /// Only a fixed column count is laid out: it is the one constraint the scenes set.</summary>
        void LateUpdate()
        {
            var area = ((RectTransform)transform).rect;
            int index = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf || !(child is RectTransform cell)) continue;
                int column = index % constraintCount, row = index++ / constraintCount;
                cell.sizeDelta = cellSize;
                cell.anchoredPosition = new Vector2(
                    area.x + padding.left + column * (cellSize.x + spacing.x) + cell.pivot.x * cellSize.x,
                    area.y + area.height - padding.top - row * (cellSize.y + spacing.y) - (1 - cell.pivot.y) * cellSize.y);
            }
        }
    }
}
