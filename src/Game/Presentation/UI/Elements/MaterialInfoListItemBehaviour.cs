using System;
using Game.Behaviour.UI;
using Game.Model;
using DalleMex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Game.Presentation.UI.Elements
{
    /// <summary>
    /// One material or stat with its icon and a value: an amount, a rate per minute or a percent
    /// bonus. It can also act as a filter toggle or show the material's name when tapped.
    /// </summary>
    public class MaterialInfoListItemBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public Image Icon;
        public TMP_Text ValueText;

        [Header("Filter toggle")]
        public Button FilterButton;
        public GameObject FilterOnMark;

        [Header("Tooltip")]
        public Button TooltipButton;

        private string _name;
        private bool _isFilterOn;

        public void InitAmount(CargoType cargoType, double amount)
        {
            SetCargo(cargoType);
            ValueText.text = Math.Floor(amount).ToString("0");
        }

        /// <param name="showUnit">False shows the bare number, for rows under a per-minute
        /// heading.</param>
        public void InitPerMinute(CargoType cargoType, int amount, bool showUnit = true)
        {
            SetCargo(cargoType);
            ValueText.text = showUnit ? amount + "/min" : amount.ToString();
        }

        public void InitStatPercents(StatType statType, int value)
        {
            SetStat(statType);
            ValueText.text = "+" + value + "%";
        }

        public void InitStatPerMinute(StatData statData)
        {
            InitStatPerMinute(statData.Type, statData.Value);
        }

        public void InitStatPerMinute(StatType statType, int value)
        {
            SetStat(statType);
            ValueText.text = "+" + value + "/min";
        }

        /// <summary>
        /// With enabled, the filter button toggles on each tap and reports the new state; the
        /// toggle starts off.
        /// </summary>
        public void Filtering(bool enabled, Action<bool> onToggled)
        {
            _isFilterOn = false;
            FilterOnMark.SetActive(false);
            FilterButton.gameObject.SetActive(enabled);
            FilterButton.SetOnClickListener(() =>
            {
                _isFilterOn = !_isFilterOn;
                FilterOnMark.SetActive(_isFilterOn);
                onToggled?.Invoke(_isFilterOn);
            });
        }

        public void Tooltip(bool enabled)
        {
            TooltipButton.gameObject.SetActive(enabled);
            TooltipButton.SetOnClickListener(() => FloatingNotificationTextProvider.ShowText(_name));
        }

        private void SetCargo(CargoType cargoType)
        {
            _name = cargoType.ToString();
            Icon.sprite = Context.AssetManager.GetCargoSprite(cargoType);
        }

        private void SetStat(StatType statType)
        {
            _name = Context.AssetManager.GetStatName(statType);
            Icon.sprite = Context.AssetManager.GetStatSprite(statType);
        }
    }
}
