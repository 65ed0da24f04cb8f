using System;
using Utils;

namespace Game.Behaviour.UI
{
    public partial class UIGameCanvasBehaviour
    {
        /// <summary>
        /// A boost runs this long after activation (see BoostData); the boost fills show the part
        /// left.
        /// </summary>
        private static readonly TimeSpan BoostDuration = TimeSpan.FromMinutes(30);

        /// <summary>
        /// Special offers run on local time. The button and its remaining time show only while an
        /// offer is available.
        /// </summary>
        private void RefreshSpecialOffer()
        {
            var shopModel = Context.GameModel.ShopModel;
            var now = DateTime.Now;
            shopModel.UpdateSpecialOffer(now);

            var isAvailable = shopModel.IsSpecialOfferAvailable(now);
            SpecialOfferButton.gameObject.SetActive(isAvailable);
            SpecialOfferRemainingText.gameObject.SetActive(isAvailable);
            if (isAvailable)
            {
                SpecialOfferRemainingText.text = (shopModel.GetSpecialOfferExpirationTime() - now).ToTimeText();
            }
        }

        private void RefreshProgress()
        {
            var warehouse = Context.GameModel.WarehouseModel;
            var train = Context.GameModel.TrainModel;

            DistanceProgress.fillAmount = Fraction(warehouse.CurrentDistance, train.NextLevelDistance);
            DistanceText.text = warehouse.CurrentDistance.ToString("0.0") + "/" + train.NextLevelDistance;
            DistanceRemainingText.text = warehouse.GetTimeToLevelUp().ToTimeText();

            DurabilityProgress.fillAmount = Fraction(warehouse.CurrentDurability, train.Durability);
            DurabilityText.text = Math.Ceiling(Math.Max(warehouse.CurrentDurability, 0)).ToString("0") + "/" + train.Durability;
            DurabilityRemainingText.text = warehouse.RemainingTimeInSeconds.ToTimeText();

            SpeedBoostFill.fillAmount = Fraction(warehouse.RemainingSpeedBoostTime.TotalSeconds, BoostDuration.TotalSeconds);
            CargoBoostFill.fillAmount = Fraction(warehouse.RemainingCargoBoostTime.TotalSeconds, BoostDuration.TotalSeconds);
            DurabilityBoostFill.fillAmount = Fraction(warehouse.RemainingDurabilityBoostTime.TotalSeconds, BoostDuration.TotalSeconds);

            // While the repair crew works, durability does not wear.
            DurabilityLockIcon.gameObject.SetActive(warehouse.RemainingDurabilityBoostTime > TimeSpan.Zero);
        }

        private static float Fraction(double value, double total)
        {
            return total > 0 ? (float)Math.Clamp(value / total, 0, 1) : 0f;
        }
    }
}
