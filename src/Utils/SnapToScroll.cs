/*
 * Snaps a ScrollRect's content to fixed-size units along one axis. While no drag is active, Update
 * eases the content toward the target unit's position; at drag end, the target becomes the unit
 * nearest the content. SetTargetIndex lets other code move the target, and OnSnapPositionChanged
 * fires when the content settles on a target that differs from the last one reported.
 * ScrollDirection picks the axis and sign for every position calculation.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Mathf = UnityEngine.Mathf;

namespace Utils
{
    [RequireComponent(typeof(ScrollRect))]
    public class SnapToScroll : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public event Action<int> OnSnapPositionChanged;
        
        [Tooltip("Width of one unit with spacing")]
        [FormerlySerializedAs("UnitWidth")]
        public float UnitSize = 350;
        [Tooltip("How many elements should this behaviour expect")]
        public int UnitCount = 5;
        [Tooltip("Offset or left padding")]
        public float Offset = 0;

        /// <summary>
        /// Both horizontal directions read x and both vertical directions read y; the sign then
        /// differs per direction.
        /// </summary>
        public Scrollbar.Direction ScrollDirection;
        
        public float EasingSpeed = 10f;
        /// <summary>
        /// This is the distance at which snapping counts as reached.
        /// </summary>
        public float Threshold = 0.1f;

        /// <summary>
        /// Only SetTargetIndex writes this, so it stays within [0, UnitCount-1].
        /// </summary>
        private int _targetIndex;
        /// <summary>
        /// This starts at 0, so a first settle on index 0 raises no event unless
        /// InvalidateCallbackState has run.
        /// </summary>
        private int _prevTargetIndex;

        private ScrollRect _targetScrollRect;
        private RectTransform _targetTransform;
        
        private bool _isDragging;

        /// <summary>
        /// Will return the following set target index to original place if it is the same. Use for external control of scroll state
        /// </summary>
        public void SetTargetIndex(int id)
        {
            // A negative id targets unit 0 and a too-large id targets the last unit; with
            // UnitCount 5, id 9 gives 4.
            _targetIndex = Mathf.Clamp(id, 0, UnitCount - 1);
        }
        
        /// <summary>
        /// Disables/enables scroll rect so it won't be affected by user dragging
        /// </summary>
        public void SetScrollRectActive(bool value)
        {
            _targetScrollRect.enabled = value;
        }
        
        /// <summary>
        /// Get scroll rect enabled state
        /// </summary>
        public bool IsScrollRectActive()
        {
            return _targetScrollRect.isActiveAndEnabled;
        }

        /// <summary>
        /// Resets callback state
        /// </summary>
        public void InvalidateCallbackState()
        {
            // -1 lies outside the clamped range, so the next settle fires the event even for an
            // unchanged index.
            _prevTargetIndex = -1;
        }

        private void Awake()
        {
            _targetScrollRect = GetComponent<ScrollRect>();
            _targetTransform = _targetScrollRect.content;
        }

        private void Update()
        {
            // While dragging, only the ScrollRect moves the content.
            if (_isDragging)
            {
                return;
            }

            // This runs every non-dragging frame, also after settling, so only the callback's
            // index check stops repeated events.
            ScrollToTargetIndex();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _isDragging = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isDragging = false;
            // The target is picked at release, and Update then eases toward it from the current
            // position.
            SetTargetIndexToClosestByPosition();
        }

        private void ScrollToTargetIndex()
        {
            Vector3 localPosition = _targetTransform.localPosition;
            float currentPosition;
            // Any value outside the four directions throws, here and in the other switches.
            switch (ScrollDirection)
            {
                case Scrollbar.Direction.LeftToRight:
                case Scrollbar.Direction.RightToLeft:
                    currentPosition = localPosition.x;
                    break;
                case Scrollbar.Direction.BottomToTop:
                case Scrollbar.Direction.TopToBottom:
                    currentPosition = localPosition.y;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            float newPosition = GetPositionOfIndex(_targetIndex);

            // Inside Threshold the content is left where it is.
            if (Mathf.Abs(currentPosition - newPosition) <= Threshold)
            {
                TryInvokePositionChangedCallback();
                
                return;
            }

            Vector3 targetPosition;
            switch (ScrollDirection)
            {
                case Scrollbar.Direction.LeftToRight:
                case Scrollbar.Direction.RightToLeft:
                    targetPosition = new Vector3(newPosition, localPosition.y, localPosition.z);
                    break;
                case Scrollbar.Direction.BottomToTop:
                case Scrollbar.Direction.TopToBottom:
                    targetPosition = new Vector3(localPosition.x, newPosition, localPosition.z);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            
            // Each frame closes the fraction dt*EasingSpeed of the gap: at 10 and 0.016 s that is
            // 16%, so the motion slows as it nears the target.
            _targetTransform.localPosition = Vector3.Lerp(localPosition, targetPosition, Time.deltaTime * EasingSpeed);
        }

        private void TryInvokePositionChangedCallback()
        {
            if (_targetIndex == _prevTargetIndex)
            {
                return;
            }

            _prevTargetIndex = _targetIndex;
            OnSnapPositionChanged?.Invoke(_targetIndex);
        }

        private void SetTargetIndexToClosestByPosition()
        {
            Vector3 localPosition = _targetTransform.localPosition;
            float currentPosition;
            switch (ScrollDirection)
            {
                // The sign per direction makes the index formula below invert GetPositionOfIndex.
                // Example: RightToLeft with x 720 and size 350 gives round(2.06) = 2.
                case Scrollbar.Direction.LeftToRight:
                    currentPosition = localPosition.x;
                    break;
                case Scrollbar.Direction.RightToLeft:
                    currentPosition = -localPosition.x;
                    break;
                case Scrollbar.Direction.BottomToTop:
                    currentPosition = -localPosition.y;
                    break;
                case Scrollbar.Direction.TopToBottom:
                    currentPosition = localPosition.y;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // Overscroll before the first unit gives a negative index, which SetTargetIndex clamps
            // to 0. Example, LeftToRight: x -720, UnitSize 350, Offset 0 gives round(2.06) = 2.
            SetTargetIndex(Mathf.RoundToInt((-currentPosition - Offset) / UnitSize));
        }

        private float GetPositionOfIndex(int index)
        {
            // LeftToRight and TopToBottom move the content negative as the index grows, the other
            // two positive, mirrored with the offset.
            switch (ScrollDirection)
            {
                case Scrollbar.Direction.LeftToRight:
                case Scrollbar.Direction.TopToBottom:
                    return -index * UnitSize - Offset;
                case Scrollbar.Direction.RightToLeft:
                case Scrollbar.Direction.BottomToTop:
                    return index * UnitSize + Offset;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
