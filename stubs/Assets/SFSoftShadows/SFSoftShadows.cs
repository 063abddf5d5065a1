// Stand-in for SF Soft Shadows (asset store): the light and the shadow-casting polygon, behaviours with no rendering.
using UnityEngine;

public class SFLight : MonoBehaviour
{
    public Color color = Color.white;
}

public class SFPolygon : MonoBehaviour
{
}
