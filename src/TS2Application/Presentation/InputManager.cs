/*
 * Answers per-frame input questions for the game: whether a press began or ended, whether it is
 * over UI, and whether the camera may move or a world object may be selected. Selection and camera
 * checks combine popup visibility from PopupManager with UI raycasts and the EventSystem's
 * selected object. Interaction filtering is delegated to whichever InputManagerBehaviour was
 * registered last.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Game.Presentation;
using TS2Application.Asset;
using DalleMex.PopupController;
using UnityEngine.UI;

namespace TS2Application.Presentation {
	
	public class InputManager {

		public  const float ClickTresholdPercent = 0.02f;
		/// <summary>
		/// Measured in pixels and scaled to screen width: on a 1080-pixel-wide screen the threshold
		/// is 21.6.
		/// </summary>
		public float ClickTreshold => Screen.width * ClickTresholdPercent;

		private readonly PresentationContext _context;
		/// <summary>
		/// Must be registered before FilterInteraction or IsInteractionFilterActive is called,
		/// otherwise they throw NullReferenceException.
		/// </summary>
		protected InputManagerBehaviour ActiveBehaviour;

		private PopupManager PopupManager => _context.PopupManager;

		public InputManager(PresentationContext context) {
			_context = context;
		}

		public void RegisterBehaviour(InputManagerBehaviour behaviour) {
			ActiveBehaviour = behaviour;
		}
		
		public void FilterInteraction(GameObject excludedObject, System.Action reaction = null) {
			ActiveBehaviour.FilterInteraction(excludedObject, reaction);
		}
		
		public bool IsInteractionFilterActive() {
			return ActiveBehaviour.IsInteractionFilterActive();
		}

		public bool IsTouchActiveAndMoved(int touchNumber) {
			if (Input.touchCount > touchNumber) {
				var touch = Input.GetTouch(touchNumber);
				return touch.phase == TouchPhase.Moved;
			}
			return false;
		}
		
		public bool IsTouchJustBegan() {
			return Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began);
		}

		public bool IsTouchJustEnded() {
			//independent of mobile/desktop
			return Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended);
		}

		public bool IsWorldObjectSelectable(PointerEventData eventData) {
			// Squared distances avoid a square root: a 20-pixel drag on a 1080-wide screen gives
			// 400, below 21.6 squared (about 466.6), so it still counts as a click.
			var isSelectable = Vector2.SqrMagnitude(eventData.pressPosition - eventData.position) < ClickTreshold * ClickTreshold;
			return isSelectable && IsWorldObjectSelectable();
		}

		public bool IsWorldObjectSelectable() {
			return IsAllPopupsClosed() && !IsTouchOverUi() && !IsReleaseOverUi();
		}

		public bool IsCameraMovable() {
			return IsAllPopupsClosed() && !IsTouchOverUi();
		}

		/// <summary> Is pressed/touched over UI? </summary>
		public bool IsTouchOverUi() {
			var isTouchOverUi = RaycastPointer().Any(x => x.gameObject.layer == LayerMask.NameToLayer("UI"));
			// True only on the frame the press began, so on later frames of a held press this
			// returns false.
			return IsTouchJustBegan() && isTouchOverUi; //onMouseDown / onTouchBegan
		}
		
		/// <summary> Is released over UI? </summary>
		private bool IsReleaseOverUi() {
			var selectedGameObject = EventSystem.current.currentSelectedGameObject;
			var isCursorOverUi = selectedGameObject != null && selectedGameObject.layer == LayerMask.NameToLayer("UI");
			return IsTouchJustEnded() && isCursorOverUi; //onMouseUp / onTouchEnd
		}
		
		private bool IsAllPopupsClosed() {
			return PopupManager.GetVisibleInstances().Count == 0;
		}
		
		/// <summary> Gets a USER POINTER (touch / mouse) - not controllers or other </summary>
		public static IEnumerable<RaycastResult> RaycastPointer() {
			var pointerEventData = new PointerEventData(EventSystem.current) {
				pointerId = -1,
				position = Input.mousePosition
			};
			var hits = new List<RaycastResult>();
			EventSystem.current.RaycastAll(pointerEventData, hits);
			return hits;
		}
	}
}
