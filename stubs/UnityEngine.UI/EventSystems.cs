// Stand-in for UnityEngine.EventSystems: the EventSystem's selected object and the event data handed
// to UI event callbacks.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }
    }

    public class BaseEventData
    {
        readonly EventSystem system;
        public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
        /// <summary>The object the event system has selected.</summary>
        public GameObject selectedObject
        {
            get { return system.currentSelectedGameObject; }
            set { system.SetSelectedGameObject(value); }
        }
    }
}
