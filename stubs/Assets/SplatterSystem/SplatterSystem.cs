// Stand-in for SplatterSystem (asset store): the managers record the splats they are asked to spawn.
using System.Collections.Generic;
using UnityEngine;

namespace SplatterSystem
{
    public class SplatterSettings : ScriptableObject
    {
        public Color[] colors;
    }

    public struct Splat
    {
        public Vector3 position;
        public Vector2 direction;
        public Color color;
    }

    public class MeshSplatterManager : MonoBehaviour
    {
        public List<Splat> Splats { get; } = new List<Splat>();

        public void Spawn(Vector3 position)
        {
            Splats.Add(new Splat { position = position });
        }

        public void Spawn(SplatterSettings settings, Vector2 origin, Vector2 direction, Color color)
        {
            Splats.Add(new Splat { position = origin, direction = direction, color = color });
        }
    }

    public class BitmapSplatterManager : MonoBehaviour
    {
        public List<Splat> Splats { get; } = new List<Splat>();

        public void Spawn(Vector3 position)
        {
            Splats.Add(new Splat { position = position });
        }
    }
}
