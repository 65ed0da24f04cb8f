/*
 * Checks the warehouse popup that OpenWarehouse leaves at the locomotive's tab, with LeftButton
 * stepping toward the wagon slots. Helpers read the tab strip, the tab showing the active sprite
 * and the active wagon panels. AssertEquipShown checks the Screen text for a panel's equip and
 * trash buttons. Each test confirms a change both in the model (Train, Warehouse) and on screen.
 * Where the test itself adds wagons, it compares stat arrows and the income totals as equipped
 * wagons change.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Model;
using Game.Presentation.UI.Popups.WarehousePopup;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The warehouse from the HUD: the train's slots as tabs, equipping, trashing and filtering.
    /// </summary>
    public class WarehouseTests : UiTest
    {
        /// <summary>
        /// In hierarchy order: the six wagon slots "6/6" to "1/6", then the locomotive's tab with
        /// an empty label.
        /// </summary>
        private static WarehouseTabBehaviour[] Tabs(WarehousePopupBehaviour popup) => popup.TabsParent.GetComponentsInChildren<WarehouseTabBehaviour>();

        /// <summary>
        /// Single fails unless exactly one tab shows the active sprite, so this also checks that
        /// only one tab is selected.
        /// </summary>
        private static string Selected(WarehousePopupBehaviour popup) => Tabs(popup).Single(x => x.TabImage.sprite == x.ActiveTabSprite).TabText.text;

        private static List<WagonInfoPanelBehaviour> Wagons(WarehousePopupBehaviour popup) =>
            popup.WagonListParent.GetComponentsInChildren<WagonInfoPanelBehaviour>().Where(x => x.gameObject.activeSelf).ToList();

        private static void AssertEquipShown(string panel, bool shown)
        {
            // Screen lists a button as "path: [button]"; equip and trash must both show or both be
            // absent.
            Assert.Equal(shown, Screen.Contains(panel + "/EquipButton: [button]"));
            Assert.Equal(shown, Screen.Contains(panel + "/TrashButon: [button]"));
        }

        [Fact]
        public void TabsPerSlotEquipALocomotiveAndAWagonIntoTheEmptySlot()
        {
            StartAtTheHud();
            var popup = OpenWarehouse();
            Assert.Equal(new[] { "6/6", "5/6", "4/6", "3/6", "2/6", "1/6", "" }, Tabs(popup).Select(x => x.TabText.text));
            Assert.Contains("EquippedLocomotive/VehicleNameText: \"Locomotive 14\"", Screen);
            // Equip and trash show on the unequipped items alone.
            AssertEquipShown("EquippedLocomotive", false);
            AssertEquipShown("LocomotiveInfoPanelPrefab(Clone)", true);
            // Taken as the locomotive that the first panel's equip button equips.
            var locomotive = Warehouse.Locomotives[0];

            Click("LocomotiveInfoPanelPrefab(Clone)/EquipButton");

            Assert.Same(locomotive, Train.Locomotive);
            Assert.Contains("EquippedLocomotive/VehicleNameText: \"" + locomotive.LocoDef.Name, Screen);
            // From the locomotive's tab, one step left selects "1/6"; five more reach "6/6", where
            // the left arrow hides.
            Click("LeftButton");
            Assert.Equal("1/6", Selected(popup));
            AssertEquipShown("EquippedWagon", false);
            Assert.DoesNotContain("LocomotiveInfoPanelPrefab", Screen);
            for (var i = 0; i < 5; i++)
            {
                Click("LeftButton");
            }

            Assert.Equal("6/6", Selected(popup));
            Assert.False(popup.LeftButton.gameObject.activeSelf);
            // The sixth slot starts empty; after equipping, the wagon is found at Wagons[5].
            Assert.Equal("Empty", popup.EquippedWagon.EquippedStateMachine.CurrentState);
            AssertEquipShown("EquippedWagon", false);
            // The empty slot shows no wagon of the tab before, only the train's totals.
            Assert.DoesNotContain("EquippedWagon/VehicleNameText", Screen);
            Assert.DoesNotContain("EquippedWagon/Stats[0]", Screen);
            Assert.Contains("EquippedWagon/MaterialWood/ValueText", Screen);
            AssertEquipShown("WagonInfoPanelPrefab(Clone)", true);
            var wagon = Warehouse.Wagons[0];

            Click("WagonInfoPanelPrefab(Clone)/EquipButton");

            Assert.Same(wagon, Train.Wagons[5]);
            Assert.Contains("EquippedWagon/VehicleNameText: \"" + wagon.WagonDef.Name, Screen);
            Assert.Equal("6/6", Selected(popup));
        }

        [Fact]
        public void TrashTakesADoubleTap()
        {
            StartAtTheHud();
            var popup = OpenWarehouse();
            var locomotive = Warehouse.Locomotives[0];

            // Taps 20 frames apart are not a double tap, so both locomotives stay.
            Click("LocomotiveInfoPanelPrefab(Clone)/TrashButon");
            Frames(20);
            Click("LocomotiveInfoPanelPrefab(Clone)/TrashButon");
            Assert.Equal(2, Warehouse.Locomotives.Count);
            // This tap comes one frame after the previous one, so it trashes, leaving one active
            // locomotive panel.
            Click("LocomotiveInfoPanelPrefab(Clone)/TrashButon");

            Assert.DoesNotContain(locomotive, Warehouse.Locomotives);
            Assert.Single(popup.LocomotiveListParent.GetComponentsInChildren<LocomotiveInfoPanelBehaviour>(), x => x.gameObject.activeSelf);
        }

        [Fact]
        public void CargoFiltersShowOnlyTheWagonsCarryingTheChosenCargo()
        {
            StartAtTheHud();
            // Single also asserts that exactly one warehouse wagon carries steel.
            var steel = Warehouse.Wagons.Single(x => x.GetStatValue(StatType.CargoSteel) > 0).WagonDef.Name;
            var popup = OpenWarehouse();
            Click("LeftButton");
            Assert.Equal(2, Wagons(popup).Count);

            Click("WagonIncomeInfoPanel/MaterialCoal/FilterButton");
            Click("WagonIncomeInfoPanel/MaterialSteel/FilterButton");
            // With coal and steel both on, both wagons still show, each carrying one of them.
            Assert.Equal(2, Wagons(popup).Count);
            Click("WagonIncomeInfoPanel/MaterialCoal/FilterButton");

            // Turning coal off again leaves only the steel wagon and clears coal's mark.
            Assert.Equal(new[] { steel }, Wagons(popup).Select(x => x.VehicleNameText.text));
            Assert.False(popup.WagonIncomeInfoPanel.MaterialCoal.FilterOnMark.activeSelf);
        }

        [Fact]
        public void ArrowsCompareWithTheEquippedWagonAndTheIncomeFollowsTheTrain()
        {
            StartAtTheHud();
            // Two rare wagons with wood 30 and wood 5 make one better and one worse than the
            // equipped wagon; both take definition 44 for their name and asset.
            var better = new Item(RarityType.Rare, new List<StatData> { new StatData(StatType.CargoWood, 30) }, 44);
            var worse = new Item(RarityType.Rare, new List<StatData> { new StatData(StatType.CargoWood, 5) }, 44);
            better.WagonDef = worse.WagonDef = Model.Definitions.GetWagonAssetDefinition(44);
            Warehouse.AddWagon(better);
            Warehouse.AddWagon(worse);
            var popup = OpenWarehouse();
            Click("LeftButton");
            Assert.Contains("LocomotiveIncomeInfoPanel/MaterialWood/ValueText: \"60/min\"", Screen);

            // Best first: wood 30, coal 10, steel 10, wood 5, against the equipped wood 10.
            var panels = Wagons(popup);
            // Coal and steel wagons get neither arrow against a wood wagon.
            Assert.Equal(new[] { true, false, false, false }, panels.Select(x => x.ArrowBetter.activeSelf));
            Assert.Equal(new[] { false, false, false, true }, panels.Select(x => x.ArrowWorse.activeSelf));

            // The first panel is the wood 30 wagon, by the best-first order.
            Click("WagonInfoPanelPrefab(Clone)/EquipButton");
            // Waits for a frame divisible by 3, when the income panel updates.
            Refresh(3);

            Assert.Same(better, Train.Wagons[0]);
            // Wood rises from 60 to 80/min: the wood 30 wagon replaces the wood 10 one, a gain of
            // 20.
            Assert.Contains("WagonIncomeInfoPanel/MaterialWood/ValueText: \"80/min\"", Screen);
            // Against the new wood 30 wagon, every listed panel now shows the worse arrow.
            Assert.All(Wagons(popup), x => Assert.True(x.ArrowWorse.activeSelf));
        }
    }
}
