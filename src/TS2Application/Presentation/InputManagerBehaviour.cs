using System;
using System.Collections.Generic;
using DalleMex.Common;
using Game.Presentation;
using UnityEngine;
using UnityEngine.UI;

namespace TS2Application.Presentation
{
	/// <summary>
	/// While a filter is active only the buttons of the excluded object can be pressed; pressing one
	/// clears the filter and runs its reaction.
	/// </summary>
	public class InputManagerBehaviour : PixelUnityBehavior<PresentationContext>
	{
		private readonly List<Button> _blockedButtons = new List<Button>();
		private readonly List<Button> _excludedButtons = new List<Button>();
		private Action _reaction;
		private bool _filterActive;

		private void Awake()
		{
			Context.InputManager.RegisterBehaviour(this);
		}

		public void FilterInteraction(GameObject excludedObject, Action reaction)
		{
			ClearFilter();

			_filterActive = true;
			_reaction = reaction;

			foreach (Button button in FindObjectsOfType<Button>())
			{
				if (IsPartOf(button.transform, excludedObject.transform))
				{
					button.onClick.AddListener(OnExcludedButtonClicked);
					_excludedButtons.Add(button);
				}
				else if (button.interactable)
				{
					button.interactable = false;
					_blockedButtons.Add(button);
				}
			}
		}

		public bool IsInteractionFilterActive()
		{
			return _filterActive;
		}

		private void OnExcludedButtonClicked()
		{
			// Cleared first, so the reaction may set a new filter.
			Action reaction = _reaction;
			ClearFilter();
			reaction?.Invoke();
		}

		private void ClearFilter()
		{
			// Buttons destroyed meanwhile are skipped.
			foreach (Button button in _blockedButtons)
			{
				if (button)
				{
					button.interactable = true;
				}
			}

			foreach (Button button in _excludedButtons)
			{
				if (button)
				{
					button.onClick.RemoveListener(OnExcludedButtonClicked);
				}
			}

			_blockedButtons.Clear();
			_excludedButtons.Clear();
			_reaction = null;
			_filterActive = false;
		}

		private static bool IsPartOf(Transform child, Transform root)
		{
			for (Transform current = child; current != null; current = current.parent)
			{
				if (current == root)
				{
					return true;
				}
			}
			return false;
		}
	}
}
