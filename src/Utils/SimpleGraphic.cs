/*
 * Reset makes this Graphic transparent yet a raycast target, so it can receive UI pointer events
 * while unseen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class SimpleGraphic : Graphic
    {
        protected void Reset()
        {
            color = Color.clear;
            raycastTarget = true;
        }
    }
}
