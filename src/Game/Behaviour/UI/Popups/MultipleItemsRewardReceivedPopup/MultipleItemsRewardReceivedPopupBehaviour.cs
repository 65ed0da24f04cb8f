/*
 * Lists several received reward items in one window, each drawn from a prefab, with the window
 * width growing with the item count.
 */
namespace Game.Behaviour.UI.Popups.MultipleItemsRewardReceivedPopup
{
    using System.Collections.Generic;
    using Game.Model;
    using Game.Presentation;
    using UnityEngine;
    using Utils;

    public class MultipleItemsRewardReceivedPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public RectTransform MainWindow;
        public Transform ItemsRoot;
        
        public int MainWindowWidthPerItem = 600;
        
        // prefabs
        public UISimpleItemElementBehaviour SimpleItemElementPrefab;

        public void Init(List<Item> items)
        {
            // The width is the per-item width times the count; for example, three items give 600 ×
            // 3 = 1800. An empty list gives width 0.
            MainWindow.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, MainWindowWidthPerItem * items.Count);
            // Clears entries left over from an earlier Init before building the new ones.
            ItemsRoot.DestroyChildren();
            foreach (var item in items)
            {
                Instantiate(SimpleItemElementPrefab, ItemsRoot).Init(item);
            }
        }
    }
}
