/*
 * Serializable train state; GetUpgradeData returns the first upgrade of a type, or null when there
 * is none.
 */
using System;
using System.Collections.Generic;

namespace Game.Model.Player
{
	[Serializable]
	public class TrainData
	{
		public int Level;
		public Item Locomotive;
		public List<Item> Wagons;
		public List<UpgradeData> Upgrades;

		public UpgradeData GetUpgradeData(StatType statType)
		{
			return Upgrades.Find(x => x.Type == statType);
		}
	}
}
