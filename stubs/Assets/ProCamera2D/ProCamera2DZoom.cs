// Stand-in for ProCamera2D's zoom extensions (asset store): behaviours holding the fields the game sets.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>
    /// Unlike ProCamera2D's, these zoom nothing.
    /// </summary>
    public class ProCamera2DZoomToFitTargets : MonoBehaviour
    {
    }

    public class ProCamera2DTriggerZoom : MonoBehaviour
    {
        public float TargetZoom;
        public float ZoomSmoothness;
        public float ResetSizeSmoothness;
    }
}
