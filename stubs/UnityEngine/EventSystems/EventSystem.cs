// Stands in for the Unity engine: UnityEngine.EventSystems (event system, input modules, event data, raycasters).
// No screen is drawn, so nothing is hit by a pointer; handlers run when the code or a test calls them.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public int pixelDragThreshold = 10;
        public BaseInputModule currentInputModule { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// The last system enabled becomes current, and disabling it leaves null; Unity keeps a
        /// list, where the first enabled system stays current and the next one takes over.
        /// </summary>
        protected override void OnEnable() { base.OnEnable(); current = this; }
        protected override void OnDisable() { if (current == this) current = null; base.OnDisable(); }

        // Each frame the first active input module on this object processes input.
        protected virtual void Update()
        {
            currentInputModule = null;
            foreach (var m in GetComponents<BaseInputModule>())
                if (m != null && m.IsActive()) { currentInputModule = m; break; }
            if (currentInputModule != null) currentInputModule.Process();
        }

        // The old selection is told it is deselected, the new one that it is selected.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == currentSelectedGameObject) return;
            var data = new BaseEventData(this);
            ExecuteEvents.Execute<IDeselectHandler>(currentSelectedGameObject, data, (h, e) => h.OnDeselect(e));
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute<ISelectHandler>(selected, data, (h, e) => h.OnSelect(e));
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule { }

    public partial class StandaloneInputModule : PointerInputModule
    {
        /// <summary>
        /// Empty, so no pointer, key or navigation events are ever sent; Unity's module reads
        /// mouse, touch and keyboard here.
        /// </summary>
        public override void Process() { }
    }

    public abstract class AbstractEventData
    {
        protected bool m_Used;
        public virtual bool used { get { return m_Used; } }
        public virtual void Use() { m_Used = true; }
        public virtual void Reset() { m_Used = false; }
    }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule { get { return m_EventSystem != null ? m_EventSystem.currentInputModule : null; } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    public class PhysicsRaycaster : BaseRaycaster { }
}
