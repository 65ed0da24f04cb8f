/*
 * Keeps the pan position inside the pan box in two layers on each late update. The hard pass moves
 * PanPosition straight back inside the hard boundary and stops its motion. The soft pass, run
 * afterwards, adds speed toward the smaller soft boundary in proportion to how far outside it the
 * position lies. Both boxes narrow as the zoom coefficient rises.
 */
using TS2Application.Presentation;
using DalleMex.InputGestures;
using UnityEngine;

public class CameraControllerPositionConstraintSolver : CameraController
{
    private CameraControllerPan.Parameters _panParameters;
    private CameraControllerZoom.Parameters _zoomParameters;

    /// <summary>
    /// Scales the correction by 1% so a corrected position lands slightly past the edge, inside the
    /// box.
    /// </summary>
    private const float _safeSolutionVectorMultiplier = 1.01f;
    private const float _softBoundarySpeed = 30f;

    public CameraControllerPositionConstraintSolver(InputManager inputManager, InputGestures inputGestures,
        Camera camera, CameraModel cameraModel, Plane referencePlane, CameraControllerPan.Parameters panParameters,
        CameraControllerZoom.Parameters zoomParameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        _panParameters = panParameters;
        _zoomParameters = zoomParameters;
    }

    public override void LateUpdateController()
    {
        // The hard pass runs first, so the soft pass measures a position that is already within
        // the hard box.
        SolveHardConstraint();
        SolveSoftConstraint();
    }

    private void SolveHardConstraint()
    {
        Vector3 solutionVector = CalculateOutOfBoundsSolutionVector(
            _panParameters.HardBoundary(
                _zoomParameters.CalculateCoefficientFromHardY(_cameraModel.ZoomDistance),
                _zoomParameters.MinHardCameraY,
                _zoomParameters.MaxHardCameraY
            )
        );

        if (solutionVector.sqrMagnitude > 0f)
        {
            _cameraModel.PanPosition += solutionVector;
            _cameraModel.PanPositionSpeed = Vector3.zero;
        }
    }

    private void SolveSoftConstraint()
    {
        Vector3 solutionVector = CalculateOutOfBoundsSolutionVector(
            _panParameters.SoftBoundary(
                _zoomParameters.CalculateCoefficientFromHardY(_cameraModel.ZoomDistance),
                _zoomParameters.MinHardCameraY,
                _zoomParameters.MaxHardCameraY,
                _zoomParameters.SoftCameraYSize)
        );

        if (solutionVector.sqrMagnitude > 0f)
        {
            // Example: 150 units outside gives (151.5 / 300) * 30, which adds about 15 units per
            // second toward the box.
            _cameraModel.PanPositionSpeed += (solutionVector / _panParameters.SoftBoundarySize) * _softBoundarySpeed;
        }
    }

    private Vector3 CalculateOutOfBoundsSolutionVector(Bounds bounds)
    {
        return CalculateOutOfBoundsSolutionVector(bounds, _cameraModel.PanPosition);
    }

    public Vector3 CalculateOutOfBoundsSolutionVector(Bounds bounds, Vector3 position)
    {
        // Y is replaced by the box centre, so only x and z decide containment.
        Vector3 projectedPosition = new Vector3(
                position.x,
                bounds.center.y,
                position.z
        );
        if (bounds.Contains(projectedPosition))
        {
            return Vector3.zero;
        }
        else
        {
            return (bounds.ClosestPoint(projectedPosition) - projectedPosition) *
                _safeSolutionVectorMultiplier;
        }
    }
}
