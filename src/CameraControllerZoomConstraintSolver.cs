/*
 * Keeps ZoomDistance within the MinHardCameraY to MaxHardCameraY range on each late update. The
 * hard pass clamps any out-of-range distance to just inside the range and stops zoom motion. The
 * soft pass runs after it and sets a speed that pushes the distance out of the SoftCameraYSize
 * band at either end, in proportion to how deep into the band it lies.
 */
using DalleMex.InputGestures;
using UnityEngine;
using TS2Application.Presentation;

public class CameraControllerZoomConstraintSolver : CameraController
{
    private CameraControllerZoom.Parameters _zoomParameters;

    private const float _safeSolutionMargin = .01f;
    private const float _softBoundarySpeed = 15f;

    public CameraControllerZoomConstraintSolver(InputManager inputManager, InputGestures inputGestures,
        Camera camera, CameraModel cameraModel, Plane referencePlane, CameraControllerZoom.Parameters zoomParameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        _zoomParameters = zoomParameters;
    }

    public override void LateUpdateController()
    {
        SolveHardConstraint();
        SolveSoftConstraint();
    }

    private void SolveHardConstraint()
    {
        if (_cameraModel.ZoomDistance < _zoomParameters.MinHardCameraY ||
            _cameraModel.ZoomDistance > _zoomParameters.MaxHardCameraY)
        {
            // The clamp keeps a 0.01 margin from each limit, so the result lands strictly inside
            // the range the check above tests.
            _cameraModel.ZoomDistance = Mathf.Clamp(_cameraModel.ZoomDistance,
                _zoomParameters.MinHardCameraY + _safeSolutionMargin,
                _zoomParameters.MaxHardCameraY - _safeSolutionMargin);
            _cameraModel.ZoomDistanceSpeed = 0f;
        }
    }

    private void SolveSoftConstraint()
    {
        if (_cameraModel.ZoomDistance < _zoomParameters.MinHardCameraY + _zoomParameters.SoftCameraYSize)
        {
            // This replaces any existing speed. Example: min 100, band 50 and distance 110 give
            // (150 - 110) * 15 = 600 outward.
            _cameraModel.ZoomDistanceSpeed = (_zoomParameters.MinHardCameraY
                      + _zoomParameters.SoftCameraYSize
                      - _cameraModel.ZoomDistance) * _softBoundarySpeed;
        }
        else
        {
            if (_cameraModel.ZoomDistance > _zoomParameters.MaxHardCameraY - _zoomParameters.SoftCameraYSize)
            {
                // Negative result: in the upper band the speed pulls the distance back down toward
                // MaxHardCameraY minus the band.
                _cameraModel.ZoomDistanceSpeed = (_zoomParameters.MaxHardCameraY
                    - _zoomParameters.SoftCameraYSize
                    - _cameraModel.ZoomDistance) * _softBoundarySpeed;
            }
        }
    }
}
