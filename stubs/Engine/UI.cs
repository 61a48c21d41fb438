// Stand-in for Unity's UI (UnityEngine.UI): the components keep the values set on them; setting a
// text logs it (EngineLoop.Log). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        string s = "";
        public string text { get { return s; } set { s = Shown(this, s, value); } }

        // Null is kept as "", as Unity does; a new value on a shown object is logged.
        internal static string Shown(Component c, string old, string value)
        {
            if (value == null) value = "";
            if (value != old && c.gameObject.activeInHierarchy) EngineLoop.Log.Add("text " + c.gameObject.path + " = " + value.Replace("\r", "").Replace("\n", "\\n"));
            return value;
        }
    }

    public class InputField : MonoBehaviour
    {
        string s = "";
        public string text { get { return s; } set { s = Text.Shown(this, s, value); } }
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
