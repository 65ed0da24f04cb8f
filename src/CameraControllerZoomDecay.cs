/*
 * Applies the model's zoom speed to the zoom distance each late update and shrinks that speed by a
 * frame-rate-scaled factor, setting it to zero once its size falls below 0.1.
 */
using DalleMex.InputGestures;
using UnityEngine;
using TS2Application.Presentation;

public class CameraControllerZoomDecay : CameraController
{
    private const float _minZoomDecaySpeed = 0.1f;
    private const float _zoomSlowdown = 5f;

    public CameraControllerZoomDecay(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
    }

    public override void LateUpdateController()
    {
        if (Mathf.Abs(_cameraModel.ZoomDistanceSpeed) >= _minZoomDecaySpeed)
        {
            _cameraModel.ZoomDistance += _cameraModel.ZoomDistanceSpeed * Time.deltaTime;

            // Use Lerp to eliminate jerkyness due to change in refresh rate.
            float lerpConstant = Mathf.Clamp(Time.deltaTime * _zoomSlowdown, 0.01f, 0.99f);
            _cameraModel.ZoomDistanceSpeed *= 1 - lerpConstant;

            if (Mathf.Abs(_cameraModel.ZoomDistanceSpeed) < _minZoomDecaySpeed)
            {
                _cameraModel.ZoomDistanceSpeed = 0f;
            }
        }
    }
}
