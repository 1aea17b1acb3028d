// Stand-in for Unity's UI (UnityEngine.UI): texts and images keep what they are given; nothing is drawn.
// The namespaces UnityEngine.Events and UnityEngine.EventSystems, imported by the game but unused, get a marker.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public enum Type
        {
            Simple,
            Filled
        }

        public Type type;
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
    }
}

namespace UnityEngine.Events
{
    internal static class Marker
    {
    }
}

namespace UnityEngine.EventSystems
{
    internal static class Marker
    {
    }
}
