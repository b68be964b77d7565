using System;
using UnityEngine;

namespace SoulEngine
{
    /// <summary>
    /// Calls an action once per interval of frame time; CurrentTime is the count of calls times the
    /// interval, so it hits every multiple exactly, up to and including total.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public float CurrentTime;
        private float _total;
        private float _interval;
        private Action _action;
        private float _elapsed;
        private int _steps;
        private bool _running;

        public void StartInvokeRepeating(float total, float interval, Action action)
        {
            _total = total;
            _interval = interval;
            _action = action;
            _elapsed = 0;
            _steps = 0;
            CurrentTime = 0;
            _running = true;
        }

        private void Update()
        {
            if (!_running)
            {
                return;
            }
            _elapsed += Time.deltaTime;
            while (_running && _elapsed >= _interval)
            {
                _elapsed -= _interval;
                _steps++;
                CurrentTime = _steps * _interval;
                _running = CurrentTime < _total;
                _action();
            }
        }
    }
}
