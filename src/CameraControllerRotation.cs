using TS2Application.Presentation;
using System;
using DalleMex.InputGestures;
using UnityEngine;

/// <summary>
/// Tracks a rotate gesture when EnableRotation is set. On recognition and on each drag event, it
/// records the reference-plane point under the rotation centre and the rotate delta angle with its
/// sign flipped. LateUpdateController has an empty body, so this class does not write these values
/// to the camera model.
/// </summary>
public class CameraControllerRotation : CameraController
{
    private const float _rotationSoftBoundaryAngleSpeed = 20f;
    private const float _minRotationDecaySpeed = 2f;
    private const float _rotationSlowdown = 2f;

    [Serializable]
    public class Parameters
    {
        public bool EnableRotation = true;
        public float RotationHardBoundaryAngle = 30f;
        public float RotationSoftBoundaryAngle = 1f;
    }

    private Parameters _parameters;

    private Vector3 _desiredCameraForward;

    private float _rotationDeltaAngle;
    private float _rotationSpeed;

    private Vector3 _rotationCenter;

    private RotateGesture _rotateGesture;

    public CameraControllerRotation(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane, Parameters parameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        // Forces the soft angle at least 1 below the hard angle, for example hard 30 and soft 30
        // become soft 29; this changes the caller's Parameters instance.
        if (parameters.RotationSoftBoundaryAngle >= parameters.RotationHardBoundaryAngle)
        {
            parameters.RotationSoftBoundaryAngle = parameters.RotationHardBoundaryAngle - 1f;
        }

        _parameters = parameters;

        SetupGesture();
    }

    public override void LateUpdateController()
    {
    }

    private void SetupGesture()
    {
        // The gesture is registered with the InputGestures component on the camera object, not
        // with the _inputGestures passed to the constructor.
        var gestures = _camera.GetComponent<InputGestures>();
        _rotateGesture = new RotateGesture(() => (_inputManager?.IsCameraMovable() ?? true) && Active);

        _rotateGesture.GestureRecognizedEvent += delegate
        {
            if (_parameters.EnableRotation)
            {
                // This overload intersects the ray through the screen point with the reference
                // plane itself.
                _rotationCenter = GetPlaneIntersectionPoint(_rotateGesture.RotateCenterPositionPixels);
                _rotationDeltaAngle = 0f;
            }
        };

        _rotateGesture.GestureDraggingEvent += delegate
        {
            if (_parameters.EnableRotation)
            {
                _rotationCenter =
                    GetPlaneIntersectionPoint(_rotateGesture.RotateCenterPositionPixels);
                _rotationDeltaAngle = -_rotateGesture.RotateDeltaAngleDegrees;
            }
        };

        gestures.AddGesture(_rotateGesture);
    }
}
