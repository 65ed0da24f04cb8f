/*
 * Wraps one rewarded-video request. Construction reports "Requested" and subscribes four handlers
 * to the static IronSourceEvents. Opened and closed events only forward a status string. A reward
 * or a show failure forwards the status, calls the matching callback, logs, and removes all four
 * handlers, so the adapter stops listening after either outcome.
 */
using System;

namespace Game.Presentation.Managers
{
    public class IronSourceEventAdapter
    {
        private readonly Action _onRewarded;
        /// <summary>
        /// Optional and may stay null; when set, it receives the error description from a failed
        /// show.
        /// </summary>
        private readonly Action<string> _onFailed; 
        private readonly Action<string> _onEventReceived; 
        
        public IronSourceEventAdapter(Action<string> onEventReceived, Action onRewarded, Action<string> onFailed = null)
        {
            _onRewarded = onRewarded;
            _onFailed = onFailed;
            _onEventReceived = onEventReceived;

            // Reported before subscribing, so "Requested" is always the first status this instance
            // sends.
            _onEventReceived?.Invoke("Requested");
            
            RegisterEvents();
        }
        
        private void RegisterEvents()
        {
            IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
            IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        }

        private void RewardedVideoAdOpenedEvent()
        {
            _onEventReceived?.Invoke("Opened");
        }

        private void RewardedVideoAdClosedEvent()
        {
            _onEventReceived?.Invoke("Closed");
        }

        private void RewardedVideoAdShowFailedEvent(IronSourceError obj)
        {
            _onEventReceived?.Invoke("Failed");
            _onFailed?.Invoke(obj.getDescription());
            Log.Debug($"Video reward failed: {obj.getDescription()}", this.GetType());
            // After this, the instance no longer forwards any later Opened or Closed event,
            // because all four handlers are removed together.
            UnregisterEvents();
        }

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement obj)
        {
            _onEventReceived?.Invoke("Rewarded");
            _onRewarded?.Invoke();
            Log.Debug($"Video reward succeeded: {obj.getPlacementName()}", this.GetType());
            UnregisterEvents();
        }

        private void UnregisterEvents()
        {
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            IronSourceEvents.onRewardedVideoAdShowFailedEvent -= RewardedVideoAdShowFailedEvent;
            IronSourceEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
            IronSourceEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        }
    }
}
