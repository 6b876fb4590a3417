// Stand-in for the Unity engine, written from the game's calls; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// The UI event system: which UI object is selected. `current` is the first enabled one on an
    /// object active in the hierarchy, or null when there is none.
    /// </summary>
    public class EventSystem : Behaviour
    {
        private GameObject selected;

        public static EventSystem current
        {
            get
            {
                List<EventSystem> systems = World.All<EventSystem>();
                foreach (EventSystem system in systems)
                {
                    if (system.enabled)
                    {
                        return system;
                    }
                }
                return null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            this.selected = selected;
        }
    }

    /// <summary>Marker of the interfaces that receive UI events.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Receives the pointer entering the object.</summary>
    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>Receives the pointer leaving the object.</summary>
    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    /// <summary>Data of a UI event, sent by an event system.</summary>
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    /// <summary>Data of a pointer event (enter, exit).</summary>
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
