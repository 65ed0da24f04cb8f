/*
 * Debug component whose public fields mirror the warehouse and train state each frame for the
 * inspector. Its public methods change that state directly through the game model in the
 * presentation context. Every generator call here gets five stats of 20 and the train's current
 * level. The results replace the locomotive, add a wagon, or fill the warehouse with one item per
 * asset id in fixed ranges.
 */
using System.Collections.Generic;
using Game.Model;
using Game.Model.Player;
using Game.Presentation;
using DalleMex.Common;
using UnityEngine;

public class DebugTool : PixelUnityBehavior<PresentationContext>
{
    public double Durability;
    public double Distance;
    public List<double> CargoAmounts;
    public TrainData Train;
    public int Power;

    public int UpgradeSpeedValue;
    public int UpgradeDurabilityValue;
    public int UpgradeCargoBonusValue;
    
    /// <summary>
    /// Unity also calls a method named Reset in the editor when the component is added or reset
    /// from its menu, not only when it is called explicitly.
    /// </summary>
    public void Reset()
    {
        Context.GameModel.WarehouseModel.Reset();
    }

    /// <summary>
    /// Copied every frame, so values typed into these fields are overwritten on the next Update.
    /// </summary>
    private void Update()
    {
        Durability = Context.GameModel.WarehouseModel.CurrentDurability;
        Distance = Context.GameModel.WarehouseModel.CurrentDistance;
        CargoAmounts = Context.GameModel.WarehouseModel.CargoAmounts;
        
        Train = Context.GameModel.TrainModel.TrainData;
        Power = Context.GameModel.TrainModel.Power;
        
        UpgradeSpeedValue = Context.GameModel.TrainModel.GetUpgradeValue(StatType.Speed);
        UpgradeDurabilityValue = Context.GameModel.TrainModel.GetUpgradeValue(StatType.Durability);
        UpgradeCargoBonusValue = Context.GameModel.TrainModel.GetUpgradeValue(StatType.CargoBonus);
    }

    public void AddRandomWagon()
    {
        var ItemGenerator = Context.GameModel.TrainModel.ItemGenerator;
        var trainLevel = Context.GameModel.TrainModel.Level;
        // Five stat entries, each 20, passed unchanged to the generator.
        var stats = new List<int>() {20, 20, 20, 20, 20};

        var trainWagon = ItemGenerator.GenerateWagon(trainLevel, stats);
        
        Context.GameModel.TrainModel.AddWagon(trainWagon);
    }

    public void GenerateRandomLocomotive()
    {
        var ItemGenerator = Context.GameModel.TrainModel.ItemGenerator;
        var trainLevel = Context.GameModel.TrainModel.Level;
        var stats = new List<int>() {20, 20, 20, 20, 20};
        
        var trainLoco = ItemGenerator.GenerateLocomotive(trainLevel, stats);
        
        // Replaces the current locomotive rather than adding one.
        Context.GameModel.TrainModel.SetLocomotive(trainLoco);
    }

    /// <summary>
    /// Adds 1,000,000 to cargo slots 0 to 4, then 5,000 to the Gem slot. The list must hold at
    /// least five entries, and if the Gem index is below 5 that slot gets both amounts.
    /// </summary>
    public void AddMaterials()
    {
        for (int i = 0; i < 5; i++)
        {
            Context.GameModel.WarehouseModel.CargoAmounts[i] += 1000000;
        }

        Context.GameModel.WarehouseModel.CargoAmounts[(int)CargoType.Gem] += 5000;
    }

    public void LevelUp()
    {
        Context.GameModel.TrainModel.LevelUp();
    }

    public void UpgradeSpeed()
    {
        Context.GameModel.TrainModel.Upgrade(StatType.Speed);
    }
    
    public void UpgradeDurability()
    {
        Context.GameModel.TrainModel.Upgrade(StatType.Durability);
    }
    
    public void UpgradeCargoBonus()
    {
        Context.GameModel.TrainModel.Upgrade(StatType.CargoBonus);
    }

    public void SerializeTrain()
    {
        // JsonUtility writes only the fields it can serialize, so the log shows the train and
        // warehouse data in that form.
        Log.Debug(JsonUtility.ToJson(Context.GameModel.TrainModel.TrainData));
        Log.Debug(JsonUtility.ToJson(Context.GameModel.WarehouseModel.WarehouseData));
    }

    /// <summary>
    /// Clears the warehouse's locomotive and wagon lists, then adds one generated item per asset
    /// id: locomotives 1 to 124 (124 items) and wagons 1 to 63 (63 items).
    /// </summary>
    public void GenerateAll()
    {
        Context.GameModel.WarehouseModel.WarehouseData.Locomotives.Clear();
        for (var i = 1; i < 125; i++)
        {
            var locoAssetDef = Context.GameModel.Definitions.GetLocomotiveAssetDefinition(i);

            var ItemGenerator = Context.GameModel.TrainModel.ItemGenerator;
            var trainLevel = Context.GameModel.TrainModel.Level;
            var stats = new List<int> {20, 20, 20, 20, 20};
            var trainLoco = ItemGenerator.GenerateLocomotive(trainLevel, stats);
            // The generated asset id and definition are overwritten, so each item carries the loop
            // index as its id with the matching definition.
            trainLoco.AssetId = i;
            trainLoco.LocoDef = locoAssetDef;
                        
            Context.GameModel.WarehouseModel.AddLocomotive(trainLoco);
        }
        Context.GameModel.WarehouseModel.WarehouseData.Wagons.Clear();
        for (var i = 1; i < 64; i++)
        {
            var wagonAssetDef = Context.GameModel.Definitions.GetWagonAssetDefinition(i);

            var ItemGenerator = Context.GameModel.TrainModel.ItemGenerator;
            var trainLevel = Context.GameModel.TrainModel.Level;
            var stats = new List<int> {20, 20, 20, 20, 20};
            var trainWagon = ItemGenerator.GenerateWagon(trainLevel, stats);
            trainWagon.AssetId = i;
            trainWagon.WagonDef = wagonAssetDef;
            
            Context.GameModel.WarehouseModel.AddWagon(trainWagon);
        }
    }
}
