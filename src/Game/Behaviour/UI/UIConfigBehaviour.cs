using Game.Model;
using UnityEngine;

namespace Game.Behaviour.UI
{
    /// <summary>
    /// Shared UI settings: one colour per rarity, in RarityType order.
    /// </summary>
    public class UIConfigBehaviour : MonoBehaviour
    {
        public Color[] RarityColors =
        {
            new Color(0.75f, 0.75f, 0.75f),
            new Color(0.3f, 0.55f, 1f),
            new Color(0.3f, 0.8f, 0.35f),
            new Color(0.7f, 0.35f, 0.9f),
            new Color(1f, 0.65f, 0.15f),
        };

        public Color GetRarityColor(RarityType rarity)
        {
            return RarityColors[(int)rarity];
        }
    }
}
