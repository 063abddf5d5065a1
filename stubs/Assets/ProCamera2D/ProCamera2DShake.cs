// Stand-in for ProCamera2D's shake extension (asset store): offsets the camera for the shake's duration.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake : MonoBehaviour
    {
        private float _duration;
        private float _timeLeft;
        private Vector2 _strength;
        private int _vibrato;
        private float _randomness;
        private float _angle;
        private int _step;

        public void Shake(float duration, Vector2 strength, int vibrato, float randomness, float initialAngle)
        {
            _duration = duration;
            _timeLeft = duration;
            _strength = strength;
            _vibrato = vibrato;
            _randomness = randomness;
            _angle = Random.Range(0f, 360f);
            _step = 0;
        }

        // The offset turns round vibrato times over the duration and fades to nothing at its end.
        private void Update()
        {
            if (_timeLeft <= 0f)
                return;
            _timeLeft -= Time.deltaTime;
            if (_timeLeft < 0f)
                _timeLeft = 0f;
            float t = 1f - _timeLeft / _duration;
            int step = (int)(t * _vibrato);
            if (step != _step)
            {
                _step = step;
                _angle += 180f + Random.Range(-180f, 180f) * _randomness;
            }
            float a = _angle * Mathf.Deg2Rad;
            ProCamera2D.Instance.ApplyInfluence(new Vector2(Mathf.Cos(a) * _strength.x, Mathf.Sin(a) * _strength.y) * (1f - t));
        }
    }
}
