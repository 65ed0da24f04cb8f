/*
 * Reports which horizontal page of a ScrollRect is showing while the user drags, and calls the
 * callback passed to Init only when that page index changes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Utils
{
	[RequireComponent(typeof(ScrollRect))]
	public class PanelChangeEventDispatcher : MonoBehaviour, IDragHandler
	{
		public UnityAction<int> OnPanelChanged;
		public ScrollRect MainScrollRect;
		public int NumberOfPanels = 5;
		private int _lastActivePanel;

		private void Reset()
		{
			MainScrollRect = GetComponent<ScrollRect>();
		}

		public void Init(UnityAction<int> onPanelChanged)
		{
			OnPanelChanged = onPanelChanged;
		}

		// panel number calculated from actual position of scroll view
		public int ActivePanel
		{
			get
			{
				// Each panel takes an equal share of the content width. Example: width 2500 with 5
				// panels and content x -1300 gives round(1300/500) = 3, clamped to 0..4.
				float stepsize = MainScrollRect.content.sizeDelta.x / NumberOfPanels;
				return Mathf.Clamp(Mathf.RoundToInt(-MainScrollRect.content.localPosition.x / stepsize), 0, NumberOfPanels - 1);
			}
		}

		public void OnDrag(PointerEventData eventData)
		{
			var currentActivePanel = ActivePanel;
			if (currentActivePanel != _lastActivePanel)
			{
				_lastActivePanel = currentActivePanel;
				OnPanelChanged?.Invoke(currentActivePanel);
			}
		}

	}
}
