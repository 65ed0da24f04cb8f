/*
 * Moves the pan position by the model's pan speed each late update and shrinks that speed by a
 * frame-rate-scaled factor, setting it to zero once it drops below a threshold.
 */
using DalleMex.InputGestures;
using UnityEngine;
using TS2Application.Presentation;

public class CameraControllerPositionDecay : CameraController
{
    private const float _minPanDecaySpeed = 0.1f;
    private const float _panSlowdown = 5f;

    public CameraControllerPositionDecay(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
    }

    public override void LateUpdateController()
    {
        // The threshold is compared with the squared magnitude, so it matches a speed of about
        // 0.32.
        if (_cameraModel.PanPositionSpeed.sqrMagnitude >= _minPanDecaySpeed)
        {
            _cameraModel.PanPosition += _cameraModel.PanPositionSpeed * Time.deltaTime;

            // Use Lerp to eliminate jerkyness due to change in refresh rate.
            float lerpConstant = Mathf.Clamp(Time.deltaTime * _panSlowdown, 0.01f, 0.99f);
            _cameraModel.PanPositionSpeed *= 1 - lerpConstant;

            if (_cameraModel.PanPositionSpeed.sqrMagnitude < _minPanDecaySpeed)
            {
                _cameraModel.PanPositionSpeed = Vector3.zero;
            }
        }
    }
}
