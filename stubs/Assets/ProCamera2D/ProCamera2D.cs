// Stand-in for ProCamera2D (asset store): keeps the camera targets and moves its camera to their centre.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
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

        /// <summary>
        /// Both influence arguments are ignored here, so every target counts equally in the
        /// average, unlike ProCamera2D, which weights each target by them.
        /// </summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f)
        {
            CameraTarget target = new CameraTarget { TargetTransform = targetTransform };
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
            float x = 0f, y = 0f, n = 0f;
            foreach (CameraTarget target in _targets)
            {
                if (!target.TargetTransform)
                    continue;
                Vector3 p = target.TargetTransform.position;
                x += p.x;
                y += p.y;
                n++;
            }
            if (n > 0f)
            {
                pos.x = x / n;
                pos.y = y / n;
            }
            _applied = _influence;
            _influence = Vector2.zero;
            transform.position = pos + (Vector3)_applied;
        }
    }
}
