// Stand-in for Unity's UI package (UnityEngine.UI): the text, image and slider components the
// scripts fill; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0);
    }

    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Slider : Behaviour
    {
        [SerializeField] float m_value;
        public float minValue;
        public float maxValue = 1;
        public float value { get => m_value; set => m_value = Mathf.Clamp(value, minValue, maxValue); }
    }
}
