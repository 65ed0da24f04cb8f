/*
 * The boost kinds whose timing the warehouse model keeps as boost data.
 */
namespace Game.Model.Player
{
	public enum BoostType
	{
		RepairCrew,
		CargoCrew,
		Navigator
	}
}
