/*
 * Turns a horizontal ScrollRect into a looping roulette. The code treats the content as three
 * repeats of a block of UnitCount/3 units and shifts the content x by one block whenever it nears
 * an edge, so scrolling never runs out. Update drives a state machine: during a drag it only
 * measures speed, then FreeSpin coasts and snaps to the nearest unit. StartInfiniteScrolling
 * accelerates with the ScrollRect disabled, and StopInfiniteScrollingAtTargetIndex brakes to land
 * near a chosen unit, calls its callback, and snaps. OnSnapPositionChanged reports the
 * block-relative index once per new target.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Utils
{
    [RequireComponent(typeof(ScrollRect))]
    public class RouletteInfiniteScrollBehaviour : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// This caps the frame step so one long frame cannot jump the content several units or skip
        /// past a stop point.
        /// </summary>
        private const float _safeMaxTimeDelta = .1f; // prevent weirdness while game lagging
        private const float _minSpeedToSnap = 20; // prevent micro-snapping movements & shaking effect
        
        public Action OnDragStarted;
        
        [Tooltip("Width of one unit with spacing")]
        public float UnitWidth = 350;
        [Tooltip("How many elements should this behaviour expect")]
        public int UnitCount = 5;
        [Tooltip("Offset or left padding")]
        public float Offset;


        [Header("Snapping")]
        public float SnapEasingSpeed = 5f;
        /// <summary>
        /// Threshold does two jobs: it is the snap distance in ScrollToIndex, and the speed below
        /// which braking counts as stopped.
        /// </summary>
        public float Threshold = 0.5f;
        
        [Header("Infinite scrolling")]
        public float InfiniteScrollSpeed = 100f;
        public float Acceleration = 2f;
        /// <summary>
        /// This is a per-second lerp factor toward zero, not a fixed deceleration.
        /// </summary>
        public float FreeSpinDeceleration = .1f;
        /// <summary>
        /// This is the extra fraction added to the computed braking; 0.5 brakes 1.5 times as hard
        /// as a stop landing exactly on the point.
        /// </summary>
        [Range(0, .9f)]
        public float BreakingSoftness = .5f;

        private enum State
        {
            Dragging,
            FreeSpin,
            ScrollToIndex,
            InfiniteScrolling,
            StopRequested,
            Stopping
        }

        /// <summary>
        /// The default target 0 lies in the first block, so on the first frames the content shifts
        /// by one block and eases to unit UnitCount/3.
        /// </summary>
        private State _state = State.ScrollToIndex;
        
        // drag state
        private float _lastDragPosition;
        private float _lastDragSpeed;

        // snap state
        private int _targetIndex;
        /// <summary>
        /// This starts at 0, so a first settle on index 0 raises no event unless
        /// InvalidateCallbackState has run.
        /// </summary>
        private int _prevTargetIndex;

        // infinite scroll state
        private int _scrollTargetIndex;
        private float _scrollSpeed;
        /// <summary>
        /// This is a local x position; float.MaxValue means no stop has been requested.
        /// </summary>
        private float _stopScrollAt = float.MaxValue;
        /// <summary>
        /// This holds the previous frame's distance; a rise means the stop point was crossed,
        /// because CalculateDistanceToStop then wraps by a block.
        /// </summary>
        private float _lastDistanceToStop;
        private Action _onScrollStopped;

        private ScrollRect _targetScrollRect;
        private RectTransform _targetTransform;

        public event Action<int> OnSnapPositionChanged;
        
        /// <summary>
        /// Integer division applies here: UnitCount 9 with UnitWidth 350 gives 3 * 350 = 1050.
        /// </summary>
        private float BlockWidth => UnitWidth * (UnitCount / 3);

        /// <summary>
        /// Animated returning back only to the closest clone of this unit index
        /// </summary>
        public void ScrollToTargetIndex(int index)
        {
            _state = State.ScrollToIndex;
            SetTargetIndex(index, true);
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
            // -1 is never a target index, so the next settle fires OnSnapPositionChanged even for
            // an unchanged index.
            _prevTargetIndex = -1;
        }

        /// <summary>
        /// Start spinning unlimited. Can be struggled after some time. Target index is not taken into account.
        /// </summary>
        public void StartInfiniteScrolling()
        {
            _state = State.InfiniteScrolling;
            // With the ScrollRect off, user drags do not act on the content while it spins.
            _targetScrollRect.enabled = false;
            // Speed starts at zero and UpdateSpeed lerps it up toward InfiniteScrollSpeed.
            _scrollSpeed = 0;
            _stopScrollAt = float.MaxValue;
        }

        /// <summary>
        /// Performs stop request at given global target index
        /// </summary>
        public void StopInfiniteScrollingAtTargetIndex(int index, Action onScrollStopped)
        {
            // Passing false makes the stop target the middle-block copy of the index.
            SetTargetIndex(index, false);
            _onScrollStopped = onScrollStopped;
            _stopScrollAt = GetPositionOfIndex(_scrollTargetIndex);
            
            // Make this feel naturally weird
            _stopScrollAt += UnitWidth * UnityEngine.Random.Range(.4f, .3f) * (UnityEngine.Random.Range(0f, 1f) > .5f ? -1 : 1);
            
            _state = State.StopRequested;
            // The starting distance is recorded so UpdateState can detect the frame where the
            // content passes the stop point.
            _lastDistanceToStop = CalculateDistanceToStop();
        }
        
        private void SetTargetIndex(int index, bool scrollToClosest)
        {
            // Normalize input index into a range [0;unitCount)
            _targetIndex = Mathf.Clamp(index, 0, UnitCount - 1);
            // The index is then reduced to its block-relative value; with UnitCount 9, index 7
            // becomes 7 % 3 = 1.
            _targetIndex %= UnitCount / 3;

            if (scrollToClosest)
            {
                float currentPosition = _targetTransform.localPosition.x;
                _scrollTargetIndex = _targetIndex;
                // Find nearest locator of the element with this index
                float distanceToCurrentBestLocator = Mathf.Abs(GetPositionOfIndex(_scrollTargetIndex) - currentPosition);

                // This also checks the copies in the second and third blocks. Example: UnitCount
                // 9, UnitWidth 350, Offset 0, target 1 and x -2400 put copies 1, 4 and 7 at -350,
                // -1400 and -2450, so 7 wins.
                for (int i = 1; i < 3; i++)
                {
                    int copyIndex = _targetIndex + i * UnitCount / 3;

                    float distance = Mathf.Abs(GetPositionOfIndex(copyIndex) - currentPosition);
                    if (distance >= distanceToCurrentBestLocator)
                    {
                        continue;
                    }

                    _scrollTargetIndex = copyIndex;
                    distanceToCurrentBestLocator = distance;
                }
            }
            else
            {
                // Without the search, the middle-block copy is used, for example 1 + 3 = 4 for
                // UnitCount 9.
                _scrollTargetIndex = _targetIndex + UnitCount / 3;
            }
        }

        private void Awake()
        {
            _targetScrollRect = GetComponent<ScrollRect>();
            _targetTransform = _targetScrollRect.content;
        }

        private void Update()
        {
            // While dragging, the ScrollRect moves the content. Speed is sampled as positive when
            // the content moves toward more negative x, matching the sign UpdateInfiniteScrolling
            // uses.
            if (_state == State.Dragging)
            {
                _lastDragSpeed = (_lastDragPosition - _targetTransform.localPosition.x) / Time.deltaTime;
                _lastDragPosition = _targetTransform.localPosition.x;

                return;
            }

            // A 0.3 s frame counts as 0.1 s here.
            float safeDeltaTime = Time.deltaTime > _safeMaxTimeDelta ? _safeMaxTimeDelta : Time.deltaTime;

            if (_state == State.ScrollToIndex)
            {
                UpdateScrollToTargetIndex(safeDeltaTime);
            }
            else
            {
                // FreeSpin, InfiniteScrolling, StopRequested and Stopping all move the content
                // directly.
                UpdateInfiniteScrolling(safeDeltaTime);
            }

            // This runs after the move, so a switch to ScrollToIndex takes effect on the next
            // frame.
            UpdateState();

            // Update distance only when we know that scroll stop is not inevitable
            if (_state != State.ScrollToIndex)
            {
                _lastDistanceToStop = CalculateDistanceToStop();
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            OnDragStarted?.Invoke();
            _state = State.Dragging;
            // The current x is the baseline for the first speed sample.
            _lastDragPosition = _targetTransform.localPosition.x;
            _lastDragSpeed = 0;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _state = State.FreeSpin;
            // The drag's last measured speed carries into FreeSpin, where UpdateSpeed eases it
            // toward zero and UpdateState snaps once it falls below _minSpeedToSnap.
            SetTargetIndexToClosestByPosition();
            _scrollSpeed = _lastDragSpeed;
        }

        private void UpdateScrollToTargetIndex(float safeDeltaTime)
        {
            // Content and target are first moved into the middle block, so the ease runs toward
            // the middle-block copy.
            NormalizeTargetIndexAndTransform();

            float currentPosition = _targetTransform.localPosition.x;
            float newPosition = GetPositionOfIndex(_scrollTargetIndex);

            // Within Threshold the snap counts as done. This check repeats every idle frame, and
            // only the index comparison keeps the callback from firing again.
            if (Mathf.Abs(currentPosition - newPosition) <= Threshold)
            {
                TryInvokePositionChangedCallback();
                
                return;
            }

            var currentTransformPosition = _targetTransform.localPosition;
            var targetPosition = new Vector3(newPosition, currentTransformPosition.y, currentTransformPosition.z);
            // Each frame closes the fraction dt*SnapEasingSpeed of the gap: at 5 and 0.02 s, that
            // is 10% per frame.
            _targetTransform.localPosition = Vector3.Lerp(currentTransformPosition, targetPosition, safeDeltaTime * SnapEasingSpeed);
        }

        private void UpdateInfiniteScrolling(float safeDeltaTime)
        {
            UpdateSpeed(safeDeltaTime);
            
            // Found no simple way to use Scroll Rect to our desires, so lets move directly
            Vector3 localPosition = _targetTransform.localPosition;
            localPosition.x -= _scrollSpeed * safeDeltaTime;
            
            // Return back only by (UnitWidth * (UnitCount / 3)) in case of out of bounds, not kill our velocity
            localPosition.x += Offset;
            // Offset is added first so the wrap works in offset-free coordinates. With BlockWidth
            // 1050, x -900 becomes -1950 and x -2200 becomes -1150, keeping x within (-2100,
            // -1050).
            if (localPosition.x >= -BlockWidth)
            {
                localPosition.x -= BlockWidth;
            }

            if (localPosition.x <= -2 * BlockWidth)
            {
                localPosition.x += BlockWidth;
            }
            localPosition.x -= Offset;
            
            _targetTransform.localPosition = localPosition;
        }

        /// <summary>
        /// Update State logic based on conditions. State routine uses States fields to control states, so original state is destroyed.
        /// </summary>
        private void UpdateState()
        {
            if (_state == State.ScrollToIndex || _state == State.InfiniteScrolling)
            {
                return;
            }

            // The distance rises only when the content crosses the stop point at full speed. From
            // then on, braking covers nearly one whole block and ends at the stop point on the
            // next pass.
            if (_state == State.StopRequested && CalculateDistanceToStop() > _lastDistanceToStop)
            {
                _state = State.Stopping;
            }

            if (_state == State.Stopping)
            {
                // UpdateSpeed zeroes the speed at the end of braking; the callback then runs once
                // and the wheel snaps to the nearest copy of the target.
                if (_scrollSpeed <= 0)
                {
                    _onScrollStopped?.Invoke();
                    _onScrollStopped = null;
                    
                    ScrollToTargetIndex(_targetIndex);
                }

                return;
            }

            if (_state == State.FreeSpin)
            {
                // Once below this speed, the unit under the current position is picked again and
                // the wheel eases to it.
                if (Mathf.Abs(_scrollSpeed) < _minSpeedToSnap)
                {
                    SetTargetIndexToClosestByPosition();
                    ScrollToTargetIndex(_targetIndex);
                }
                return;
            }
        }

        private void UpdateSpeed(float safeDeltaTime)
        {
            // Both states hold full speed until UpdateState sees the stop point crossed.
            if (_state == State.InfiniteScrolling || _state == State.StopRequested)
            {
                _scrollSpeed = Mathf.Lerp(_scrollSpeed, Mathf.Abs(InfiniteScrollSpeed), safeDeltaTime * Acceleration);
                return;
            }

            if (_state == State.FreeSpin)
            {
                // At FreeSpinDeceleration 0.1 and 0.02 s, speed drops 0.2% per frame.
                _scrollSpeed = Mathf.Lerp(_scrollSpeed, 0, safeDeltaTime * FreeSpinDeceleration);
                return;
            }
        
            // Only Stopping reaches this point, since Dragging and ScrollToIndex never call
            // UpdateSpeed.
            float distanceToStop = CalculateDistanceToStop();

            if (distanceToStop > _lastDistanceToStop)
            { // Dealing with stopping floating point precision error
                _scrollSpeed = 0;
                return;
            }
            
            // a = (V - V0) / t, but final velocity is zero, so a = -V0/t
            // t = 2S / ( V0 + V), but final velocity is zero, so t = 2S / V0
            // a = -V0 / (2S / V0) = -(V0^2) / 2S

            float deceleration = -(_scrollSpeed * _scrollSpeed) / (2 * distanceToStop);
            deceleration *= 1 + BreakingSoftness; // Make it a little bit faster at the end
        
            // Example: speed 100, distance 1000 and softness 0.5 give -10000/2000 * 1.5 = -7.5 per
            // second.
            _scrollSpeed += deceleration * safeDeltaTime;

            // Threshold is read as a speed here; below it the wheel counts as stopped.
            if (_scrollSpeed <= Threshold)
            {
                _scrollSpeed = 0;
            }
        }

        private void SetTargetIndexToClosestByPosition()
        {
            // Example: UnitWidth 350, Offset 0 and x -1500 give round(4.29) = 4; with UnitCount 9
            // the scroll target is 4 and _targetIndex is 4 % 3 = 1.
            int closestIndex = Mathf.Abs(Mathf.RoundToInt((-_targetTransform.localPosition.x - Offset) / UnitWidth));
            _targetIndex = Mathf.Clamp(closestIndex, 0, UnitCount - 1);
            _scrollTargetIndex = _targetIndex;
            _targetIndex %= UnitCount / 3;
        }

        private float GetPositionOfIndex(int index)
        {
            // Index 4 with width 350 and offset 20 sits at -1420.
            return -index * UnitWidth - Offset;
        }

        private void TryInvokePositionChangedCallback()
        {
            if (_targetIndex == _prevTargetIndex)
            {
                return;
            }

            _prevTargetIndex = _targetIndex;
            // The reported value is always block-relative.
            OnSnapPositionChanged?.Invoke(_targetIndex % (UnitCount / 3));
        }

        /// <summary>
        /// This shifts the content by one block when the target lies in the first or third block
        /// and renumbers the target into the middle block, keeping its distance to the content.
        /// Example: UnitCount 9, target 7 at x -2450 becomes target 4 at x -1400.
        /// </summary>
        private void NormalizeTargetIndexAndTransform()
        {
            Vector3 localPosition = _targetTransform.localPosition;
            localPosition.x += Offset;
            bool transformNormalized = false;

            if (_scrollTargetIndex < UnitCount / 3)
            {
                localPosition.x -= BlockWidth;
                transformNormalized = true;
            }
            if (_scrollTargetIndex >= 2 * UnitCount / 3)
            {
                localPosition.x += BlockWidth;
                transformNormalized = true;
            }

            if (transformNormalized)
            {
                localPosition.x -= Offset;
                _targetTransform.localPosition = localPosition;
                _scrollTargetIndex = _scrollTargetIndex % (UnitCount / 3) + UnitCount / 3;
            }
        }

        private float CalculateDistanceToStop()
        {
            // This measures how far the content must still travel in the scroll direction; once
            // past the stop, one BlockWidth is added, so 10 past with BlockWidth 1050 reads 1040.
            float stopDistanceLocal = _targetTransform.localPosition.x - _stopScrollAt;

            if (stopDistanceLocal <= 0)
            {
                stopDistanceLocal += BlockWidth;
            }

            return stopDistanceLocal;
        }
    }
}
