// Stand-in for Unity's Canvas and RectTransform (UnityEngine): data only, no layout.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}
