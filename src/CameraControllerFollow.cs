/*
 * Steers the camera's pan position so a followed transform drifts toward a chosen screen point,
 * closing part of the gap each frame. StartFollowing sets the target and the screen point, which
 * defaults to the screen centre, and LateUpdateController then eases PanPosition. With
 * auto-disable on, the target is dropped once it leaves the camera's pixel rect after having been
 * seen inside it. Whenever the controller is active and holds no target, the camera's
 * CameraBehaviour is told to stop following.
 */
using TS2Application.Presentation;
using DalleMex.InputGestures;
using UnityEngine;

public class CameraControllerFollow : CameraController
{
    private const float _followStrength = 2f;

    private Transform _followObject;

    private Vector2 _desiredPositionOnScreen;

    private bool _followObjectWasOnScreen;

    private bool _autoDisableIfObjectLeavesScreen = true;

    public CameraControllerFollow(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane) : base(inputManager, inputGestures, camera, cameraModel,
        referencePlane)
    {
    }

    public void StartFollowing(Transform followObject, bool autoDisableIfObjectLeavesScreen, Vector2? positionOnScreenPixels = null)
    {
        _followObject = followObject;
        // Reset so that a target starting off screen is not dropped until it has appeared on
        // screen once.
        _followObjectWasOnScreen = false;
        _autoDisableIfObjectLeavesScreen = autoDisableIfObjectLeavesScreen;
        _desiredPositionOnScreen = positionOnScreenPixels ?? 
                                   new Vector2(_cameraModel.PixelWidth / 2, _cameraModel.PixelHeight / 2);
    }

    public override void LateUpdateController()
    {
        if (Active)
        {
            if (_followObject)
            {
                // Direction from the camera's local position toward the world point under the
                // desired screen position.
                Vector3 desiredViewDirection =
                    (_cameraModel.ScreenToWorldPoint(_desiredPositionOnScreen) -
                     _camera.transform.localPosition).normalized;
                float distance = Vector3.Distance(_followObject.position, _cameraModel.Position);
                // Puts the camera back along that direction at the current distance, which is
                // where it would see the target at the desired screen point.
                Vector3 trialTargetPos = _followObject.position - desiredViewDirection * distance;

                // Scale the direction by magnitude of y axis, so we move around parallel to horizontal plane.
                Vector3 trialTargetPosOnPlane = trialTargetPos + _cameraModel.Forward *
                    Mathf.Abs(trialTargetPos.y) / Mathf.Abs(_cameraModel.Forward.y);

                // The factor is deltaTime * 2; at 60 fps that is about 0.033, so roughly 3% of the
                // remaining gap closes each frame.
                _cameraModel.PanPosition =
                    Vector3.Lerp(_cameraModel.PanPosition, trialTargetPosOnPlane, Time.deltaTime * _followStrength);

                if (_autoDisableIfObjectLeavesScreen)
                {
                    Vector3 followObjectScreenPosition = _camera.WorldToScreenPoint(_followObject.position);
                    if (!_camera.pixelRect.Contains(followObjectScreenPosition))
                    {
                        // The target is dropped only if it had been on screen, so a target that
                        // starts off screen keeps being followed until it first appears.
                        if (_followObjectWasOnScreen)
                        {
                            _followObject = null;
                        }
                    }
                    else
                    {
                        _followObjectWasOnScreen = true;
                    }
                }
            }
			
			// Unity's bool conversion is also false for a destroyed transform, so losing the
			// target object ends following as well.
			if (!_followObject)
            {
                _camera.GetComponent<CameraBehaviour>().StopFollowing();
            }
        }
    }
}
