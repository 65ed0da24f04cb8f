/*
 * Scrolls a strip of randomly chosen segment prefabs toward negative Z, at the speed set by
 * SetSpeed scaled by ParallaxSpeedCoefficient. New segments are spawned ahead, and segments
 * farther than WorldLength are returned to a pool. Pooled instances are matched to prefabs by
 * name, so each prefab needs a distinct name. Awake creates the lists, and Update depends on them.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.Common;
using UnityEngine;

namespace Game.Presentation.World.Segments
{
    public class WorldSegmentsBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public float WorldLength = 100;
        public float SpawnAheadDistance = 10;
        public List<WorldSegmentBehaviour> WorldSegmentPrefabs;
        public float ParallaxSpeedCoefficient = 1;
        private List<WorldSegmentBehaviour> WorldSegmentInstancesVisible;
        private List<WorldSegmentBehaviour> WorldSegmentInstancesPool;

        private float _headPosition;
        private float _speed;

        private void Awake()
        {
            // Starting the head at -WorldLength makes the first Move fill the strip from
            // -WorldLength up to SpawnAheadDistance.
            _headPosition = -WorldLength;
            WorldSegmentInstancesVisible = new List<WorldSegmentBehaviour>();
            WorldSegmentInstancesPool = new List<WorldSegmentBehaviour>();
        }

        public void SetSpeed(float worldSpeed)
        {
            _speed = worldSpeed;
        }

        private void Update()
        {
            Move(_speed * ParallaxSpeedCoefficient * Time.deltaTime);
        }

        private void Move(float distance)
        {
            // _headPosition is where the next segment will be placed, and it shifts with the strip
            // so new segments butt against the last one.
            _headPosition -= distance;

            foreach (var worldSegmentInstance in WorldSegmentInstancesVisible)
            {
                worldSegmentInstance.transform.localPosition -= Vector3.forward * distance;
            }

            // A segment leaves once its distance from the origin, minus its length, exceeds
            // WorldLength. Only the first match is despawned each frame.
            var tailSegment = WorldSegmentInstancesVisible.FirstOrDefault(x => x.transform.localPosition.magnitude  - x.Length > WorldLength);
            if (tailSegment) {
                DespawnWorldSegment(tailSegment);
            }

            // Example: head -3, SpawnAheadDistance 10 and segments of length 4 spawn at -3, 1, 5
            // and 9, leaving the head at 13.
            while (_headPosition < SpawnAheadDistance)
            {
                var segment = SpawnRandomWorldSegment();
                segment.transform.localPosition = Vector3.forward * _headPosition;
                // Using at least 1 keeps the loop advancing even for a segment with zero or
                // negative Length.
                _headPosition += Mathf.Max(segment.Length, 1);
            }
        }

        private WorldSegmentBehaviour SpawnRandomWorldSegment()
        {
            // The integer Random.Range excludes its upper bound, so any prefab can be picked. An
            // empty prefab list makes the indexing throw.
            return SpawnWorldSegment(WorldSegmentPrefabs[Random.Range(0, WorldSegmentPrefabs.Count)]);
        }

        private WorldSegmentBehaviour SpawnWorldSegment(WorldSegmentBehaviour prefab)
        {
            // A pooled instance with the prefab's name is reused before a new one is instantiated.
            var poolIndex = WorldSegmentInstancesPool.FindIndex(x => x.name == prefab.name);
            WorldSegmentBehaviour inst;
            if (poolIndex != -1) {
                inst = WorldSegmentInstancesPool[poolIndex];
                WorldSegmentInstancesPool.RemoveAt(poolIndex);
                WorldSegmentInstancesVisible.Add(inst);
                inst.gameObject.SetActive(true);
                return inst;
            }
            else {
                inst = Instantiate(prefab, transform);
                WorldSegmentInstancesVisible.Add(inst);
                // Giving the clone the prefab's name, since Unity appends "(Clone)", lets the pool
                // lookup match it later.
                inst.name = prefab.name;
                return inst;
            }
        }

        private void DespawnWorldSegment(WorldSegmentBehaviour segment)
        {
            segment.gameObject.SetActive(false);
            WorldSegmentInstancesPool.Add(segment);
            WorldSegmentInstancesVisible.Remove(segment);
        }
    }
}
