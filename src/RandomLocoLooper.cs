/*
 * Every WaitTime seconds, replaces the game model's train locomotive with a freshly generated one
 * and respawns the AI train on the same object, looping forever from Start. The wait comes first,
 * so the first swap happens after one full interval.
 */
using System.Collections;
using System.Collections.Generic;
using AI.Trains;
using Game.Model;
using Game.Presentation;
using DalleMex.Common;
using UnityEngine;

public class RandomLocoLooper : PixelUnityBehavior<PresentationContext>
{
    public List<int> LocoIds = new List<int>();
    public float WaitTime = 2;
    private AITrainBehaviour _train;

    private void Start()
    {
        _train = GetComponent<AITrainBehaviour>();
        StartCoroutine(CycleLocomotives());
    }

    private IEnumerator CycleLocomotives()
    {
        var offset = 0;
        while (true)
        {
            yield return new WaitForSeconds(WaitTime);

            var ItemGenerator = Context.GameModel.TrainModel.ItemGenerator;
            var trainLevel = Context.GameModel.TrainModel.Level;
            var stats = new List<int>() {20, 20, 20, 20, 20};
            
            var trainLoco = ItemGenerator.GenerateLocomotive(trainLevel, stats);
            

            // Cycles through LocoIds: with three ids, offsets 0, 1, 2, 3 pick indices 0, 1, 2, 0.
            // An empty list keeps the generator's own asset.
            if (LocoIds.Count > 0)
            {
                var locoId = LocoIds[offset%LocoIds.Count];
                trainLoco.AssetId = locoId;
                trainLoco.LocoDef = Context.GameModel.Definitions.GetLocomotiveAssetDefinition(locoId);
            }
            
            Context.GameModel.TrainModel.SetLocomotive(trainLoco);
            // Respawn comes after SetLocomotive, so the AI train is rebuilt once the new
            // locomotive is set.
            _train.Respawn();

            offset++;
        }
    }
}
