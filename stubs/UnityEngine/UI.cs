// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems):
// the UI parts hold their state and nothing is drawn; a label that changes is a line on the log, as the
// screen would show it. Not the engine rebuilt.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction p_call)
        {
            m_calls.Add(p_call);
        }

        public void RemoveAllListeners()
        {
            m_calls.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction l_call in m_calls.ToArray())
                l_call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData p_eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData p_eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData p_eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData p_eventData); }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Text : MaskableGraphic
    {
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                if (m_text != value)
                    Debug.Log("[Text] " + gameObject.name + ": " + value);
                m_text = value;
            }
        }
    }

    public class Mask : Behaviour { }
    public class GraphicRaycaster : Behaviour { }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }

        /// <summary>
        /// Nothing in this stub invokes onClick, while Unity's button invokes it on a click or a
        /// submit.
        /// </summary>
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class ScrollRect : Behaviour
    {
        public float horizontalNormalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
    }

    /// <summary>Show creates the list from the template and Hide destroys it, through the protected virtual methods.</summary>
    public class Dropdown : Selectable
    {
        [SerializeField]
        private RectTransform m_Template;
        private GameObject m_Dropdown;

        public void Show()
        {
            if (m_Dropdown == null)
                m_Dropdown = CreateDropdownList(m_Template != null ? m_Template.gameObject : null);
        }

        public void Hide()
        {
            if (m_Dropdown != null)
                DestroyDropdownList(m_Dropdown);
            m_Dropdown = null;
        }

        /// <summary>
        /// The template is ignored in this stub and the list is an empty object under the dropdown,
        /// while Unity's copy of the template is filled with one item per option.
        /// </summary>
        protected virtual GameObject CreateDropdownList(GameObject p_template)
        {
            GameObject l_list = new GameObject("Dropdown List", typeof(RectTransform));
            l_list.transform.SetParent(transform);
            return l_list;
        }

        protected virtual void DestroyDropdownList(GameObject p_dropdownList)
        {
            Destroy(p_dropdownList);
        }
    }
}
