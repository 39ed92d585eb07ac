// Stand-in for the game engine's API (UnityEngine.UI and UnityEngine.Events): plain UI components and events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
        /// <summary>A clone gets the scene's listeners in a list of its own.</summary>
        internal UnityEvent Copy() => new UnityEvent { calls = new List<UnityAction>(calls) };
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field here: Unity's Slider.value clamps to minValue..maxValue and raises
        /// onValueChanged, and neither happens in this stub.
        /// </summary>
        public float value;
    }

    public class Scrollbar : Selectable
    {
        public int numberOfSteps;
    }

    public class ScrollRect : Behaviour
    {
        public Scrollbar horizontalScrollbar;
        float position;
        public float horizontalNormalizedPosition
        {
            get => position;
            set => position = Mathf.Clamp01(value);
        }
    }
}
