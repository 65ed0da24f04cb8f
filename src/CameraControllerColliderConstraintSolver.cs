/*
 * Keeps the camera at least MinHardCameraY above the collider surface beneath it by changing the
 * model's zoom distance. Each late update measures the clearance at the current pose. When the
 * clearance is too small, it estimates how clearance changes per unit of zoom with a one-step
 * probe, then applies a single Newton-style correction.
 */
using DalleMex.InputGestures;
using UnityEngine;
using TS2Application.Presentation;

public class CameraControllerColliderConstraintSolver: CameraController
{
    private CameraControllerZoom.Parameters _zoomParameters;

    private const float _zoomDistanceSolutionStep = 1f;

    public CameraControllerColliderConstraintSolver(InputManager inputManager, InputGestures inputGestures,
        Camera camera, CameraModel cameraModel, Plane referencePlane,
        CameraControllerZoom.Parameters zoomParameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        _zoomParameters = zoomParameters;
    }

    public override void LateUpdateController()
    {
        Vector3 projection = _cameraModel.Position;

        Vector3 colliderProjection = _cameraModel.CalculatePositionOnCollider(projection);
        float yDelta = projection.y - colliderProjection.y;

        // Signed margin above the required clearance; a negative value means the camera is too
        // close to the collider.
        float solution = yDelta - _zoomParameters.MinHardCameraY;

        if (yDelta < _zoomParameters.MinHardCameraY)
        {
            // Probe one unit further out, measure the margin there, then restore the zoom so only
            // the final correction changes the model.
            _cameraModel.ZoomDistance += _zoomDistanceSolutionStep;
            Vector3 trialProjection = _cameraModel.Position;
            Vector3 trialColliderProjection = _cameraModel.CalculatePositionOnCollider(trialProjection);
            float trialYDelta = trialProjection.y - trialColliderProjection.y - _zoomParameters.MinHardCameraY;
            _cameraModel.ZoomDistance -= _zoomDistanceSolutionStep;

            // Margin change per unit of zoom. Example: solution -20 and trial margin -15 give a
            // slope of 5, so the correction is 20 / 5 = 4 units of zoom.
            float deltaDelta = (trialYDelta - solution) / _zoomDistanceSolutionStep;
            float zoomDistanceSolveDelta = -solution / deltaDelta;

            // Only finite positive corrections are applied. A flat slope gives infinity and an
            // inverted one a negative value, and neither is used.
            if (zoomDistanceSolveDelta > 0 && !float.IsInfinity(zoomDistanceSolveDelta))
            {
                _cameraModel.ZoomDistance += zoomDistanceSolveDelta;
            }
        }
    }
}
