// Stand-in for Unity's TextAsset, Texture, Texture2D, FilterMode and Sprite (UnityEngine): data holders, images blank.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    public enum FilterMode { Point = 0, Bilinear = 1 }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }

        public void SetPixels(Color[] colors) { }
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        Rect m_Rect;
        Texture2D m_Texture;

        public Rect rect { get { return m_Rect; } }
        public Texture2D texture { get { return m_Texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite s = new Sprite();
            s.m_Rect = rect;
            s.m_Texture = texture;
            return s;
        }
    }
}
