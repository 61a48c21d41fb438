// Stand-in for Unity's UI (UnityEngine.UI): the components keep the values set on them; setting a
// text logs it (EngineLoop.Log). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        string s = "";
        string logged;      // its line in the log, which a newer one replaces: one line per object

        // Null is kept as "", as Unity does; a new value on a shown object is logged.
        public string text
        {
            get { return s; }
            set
            {
                if (value == null) value = "";
                if (value != s && gameObject.activeInHierarchy) Log(value);
                s = value;
            }
        }

        internal void Log(string value)
        {
            EngineLoop.Log.RemoveAll(l => ReferenceEquals(l, logged));
            EngineLoop.Log.Add(logged = "text " + gameObject.path + " = " + value.Replace("\r", "").Replace("\n", "\\n"));
        }

        internal override void Copied() { logged = null; }
    }

    // It shows its text in its text object.
    public class InputField : MonoBehaviour
    {
        string s = "";
        public Text textComponent { get; set; }
        public string text
        {
            get { return s; }
            set
            {
                s = value ?? "";
                if (textComponent != null) textComponent.text = s;
            }
        }
    }

    public class Toggle : MonoBehaviour
    {
        public bool isOn { get; set; } = true;
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text { get; set; }
        }

        public int value { get; set; }
        public List<OptionData> options { get; } = new List<OptionData>();
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }

    public class LayoutElement : MonoBehaviour
    {
        public float minWidth { get; set; } = -1;
        public float minHeight { get; set; } = -1;
    }

    public class Button : MonoBehaviour { }
}
