/*
 * These frame-count gates are true every 29th, 13th or 7th frame, so work gated by different ones
 * seldom shares a frame.
 */
using UnityEngine;

namespace Utils
{
    public static class UpdateState
    {
        public static bool LowPriorityPrimeUpdate => Time.frameCount % 29 == 0;

        public static bool MediumPriorityPrimeUpdate => Time.frameCount % 13 == 0;
        
        public static bool HighPriorityPrimeUpdate => Time.frameCount % 7 == 0;
    }
}
