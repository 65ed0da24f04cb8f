/*
 * Gives a world segment its length, which the segment strip uses to space and recycle it.
 */
using UnityEngine;

namespace Game.Presentation.World.Segments
{
    public class WorldSegmentBehaviour : MonoBehaviour
    {
        public float Length = 1;
    }
}
