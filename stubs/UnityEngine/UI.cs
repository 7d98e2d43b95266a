// A stand-in for the Unity engine: the UI components and the event system, as data the host shows and
// presses. Nothing is drawn.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>Set by the host while the pointer is over a UI element.</summary>
        public static bool pointerOverUI;
        static EventSystem last;

        public EventSystem() { last = this; }

        public static EventSystem current => last;

        public bool IsPointerOverGameObject() => pointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
    }
}

namespace UnityEngine.Events
{
    using System.Collections.Generic;

    public delegate void UnityAction();

    /// <summary>The methods a button calls, in the order they were joined.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        /// <summary>What the host reads: each joined method and the object it is called on.</summary>
        public IReadOnlyList<UnityAction> listeners => calls;

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string value = "";
        public virtual string text { get => value; set => this.value = value; }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEngine.Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
    }

    public class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at the end of the frame; an unknown name throws.</summary>
        public static void LoadScene(string sceneName) => EngineLoop.RequestScene(sceneName);
    }
}

namespace UnityEngine.Audio
{
    /// <summary>A stand-in for the Unity engine's audio namespace, which one script names in a using.</summary>
    internal class AudioNamespace { }
}
