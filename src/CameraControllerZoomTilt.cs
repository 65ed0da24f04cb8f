/*
 * Sets the camera's vertical angle on each late update by blending between the zoom-in and
 * zoom-out slope angles according to where the zoom distance lies in the hard height range.
 */
using DalleMex.InputGestures;
using UnityEngine;
using TS2Application.Presentation;

public class CameraControllerZoomTilt : CameraController
{
    private CameraControllerZoom.Parameters _zoomParameters;

    public CameraControllerZoomTilt(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane, CameraControllerZoom.Parameters zoomParameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        _zoomParameters = zoomParameters;
    }

    public override void LateUpdateController()
    {
        // Example with the default parameters: distance 250 gives a coefficient of 0.5, which
        // blends 40 and 60 to a vertical angle of 50.
        var coefficient = Mathf.Clamp01((_cameraModel.ZoomDistance - _zoomParameters.MinHardCameraY)
                          / (_zoomParameters.MaxHardCameraY - _zoomParameters.MinHardCameraY));

        _cameraModel.ZoomVerticalAngle = Mathf.Lerp(_zoomParameters.SlopeAngleAtZoomIn,
            _zoomParameters.SlopeAngleAtZoomOut, coefficient);
    }
}
