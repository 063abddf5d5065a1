// Stand-in for ProCamera2D (asset store): keeps the camera targets and moves its camera to their weighted centre.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH;
        public float TargetInfluenceV;
    }

    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D _instance;

        public static ProCamera2D Instance
        {
            get
            {
                if (!_instance)
                    _instance = FindObjectOfType<ProCamera2D>();
                return _instance;
            }
        }

        private readonly List<CameraTarget> _targets = new List<CameraTarget>();
        private Vector2 _influence;     // asked for this frame (shake)
        private Vector2 _applied;       // now on the camera

        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f)
        {
            CameraTarget target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV
            };
            _targets.Add(target);
            return target;
        }

        public CameraTarget GetCameraTarget(Transform targetTransform)
        {
            foreach (CameraTarget target in _targets)
                if (target.TargetTransform == targetTransform)
                    return target;
            return null;
        }

        public void RemoveAllCameraTargets(float duration = 0f)
        {
            _targets.Clear();
        }

        public void ApplyInfluence(Vector2 offset)
        {
            _influence += offset;
        }

        private void LateUpdate()
        {
            Vector3 pos = transform.position - (Vector3)_applied;
            float x = 0f, y = 0f, h = 0f, v = 0f;
            foreach (CameraTarget target in _targets)
            {
                if (!target.TargetTransform)
                    continue;
                Vector3 p = target.TargetTransform.position;
                x += p.x * target.TargetInfluenceH;
                h += target.TargetInfluenceH;
                y += p.y * target.TargetInfluenceV;
                v += target.TargetInfluenceV;
            }
            if (h > 0f)
                pos.x = x / h;
            if (v > 0f)
                pos.y = y / v;
            _applied = _influence;
            _influence = Vector2.zero;
            transform.position = pos + (Vector3)_applied;
        }
    }
}
