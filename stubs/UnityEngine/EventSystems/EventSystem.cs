// Stand-in for the Unity engine's event system (not the engine). There is no UI raycasting here,
// and board input never lies over UI, so no pointer is over a UI object.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        void OnEnable() { current = this; }

        public bool IsPointerOverGameObject() => false;
    }
}
