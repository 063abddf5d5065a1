// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic, Image and Text hold their data, nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        // The object's RectTransform; the object gets one if its transform is not one yet.
        public RectTransform rectTransform
        {
            get
            {
                RectTransform rt = transform as RectTransform;
                return rt != null ? rt : gameObject.AddComponent<RectTransform>();
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float m_FillAmount = 1f;

        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }
}
