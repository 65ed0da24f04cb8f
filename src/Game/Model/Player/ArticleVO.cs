/*
 * Serializable pairing of a cargo type with an integer amount.
 */
using System;

namespace Game.Model.Player
{
	[Serializable]
	public class ArticleVO
	{
		public CargoType Id;
		public int Amount;

		public ArticleVO(CargoType id, int amount)
		{
			Id = id;
			Amount = amount;
		}
	}
}
