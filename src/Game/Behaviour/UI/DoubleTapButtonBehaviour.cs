using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Game.Behaviour.UI
{
    /// <summary>
    /// A button that acts only on a second tap within DoubleTapTime seconds of the first, so a
    /// single stray tap does nothing.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class DoubleTapButtonBehaviour : MonoBehaviour
    {
        public float DoubleTapTime = 0.5f;

        private float _firstTapTime;
        private bool _waitingForSecondTap;

        public void Init(Action onDoubleTap)
        {
            _waitingForSecondTap = false;
            GetComponent<Button>().SetOnClickListener(() =>
            {
                if (_waitingForSecondTap && Time.time - _firstTapTime <= DoubleTapTime)
                {
                    _waitingForSecondTap = false;
                    onDoubleTap?.Invoke();
                    return;
                }

                _waitingForSecondTap = true;
                _firstTapTime = Time.time;
            });
        }
    }
}
