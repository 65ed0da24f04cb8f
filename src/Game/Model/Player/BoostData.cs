/*
 * Holds one boost's activation and next-activation times, mirrored in the Ticks fields. Serialize
 * must run before saving, and Deserialize after loading rebuilds the times as UTC.
 */
using System;
using UnityEngine;

namespace Game.Model.Player
{
    [Serializable]
    public class BoostData
    {
        public BoostType Type;
        public DateTime ActivationTime;
        public Int64 ActivationTimeTicks;
        public DateTime NextActivationTime;
        public Int64 NextActivationTimeTicks;

        public BoostData(BoostType type)
        {
            Type = type;
        }

        /// <summary>
        /// Active for 30 minutes from activation, both ends inclusive; it is inactive before
        /// activation.
        /// </summary>
        public bool IsActive(DateTime currentTime)
        {
            return currentTime >= ActivationTime && currentTime <= ActivationTime.AddMinutes(30);
        }

        /// <summary>
        /// For example, activated at 10:00 and checked at 10:12 leaves 18 minutes; outside the
        /// window the result is zero.
        /// </summary>
        public TimeSpan GetRemainingTime(DateTime currentTime)
        {
            var endTime = ActivationTime.AddMinutes(30);
            if (!IsActive(currentTime))
            {
                return TimeSpan.Zero;
            }

            return endTime - currentTime;
        }

        public void Serialize()
        {
            ActivationTimeTicks = ActivationTime.Ticks;
            NextActivationTimeTicks = NextActivationTime.Ticks;
        }

        public void Deserialize()
        {
            ActivationTime = new DateTime(ActivationTimeTicks, DateTimeKind.Utc);
            NextActivationTime = new DateTime(NextActivationTimeTicks, DateTimeKind.Utc);
        }
    }
}
