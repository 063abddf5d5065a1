// Stand-in for Camera Filter Pack's old-movie effect (asset store): a behaviour with no rendering.
using UnityEngine;

public class CameraFilterPack_TV_Old_Movie : MonoBehaviour
{
}
