/*
 * Switches on the device gyroscope at construction and keeps its context and angle limits. Its
 * per-frame update has an empty body and leaves the camera model unchanged.
 */
using System;
using UnityEngine;
using DalleMex.InputGestures;
using Game.Presentation;

public class CameraControllerGyroTilt : CameraController
{
    private const float _horizontalAngleCoefficient = 5f;
    private const float _verticalAngleCoefficient = 15f;

    private PresentationContext _context;
    private Parameters _parameters;

    private Vector3 _offset = Vector3.zero;

    public CameraControllerGyroTilt(TS2Application.Presentation.InputManager inputManager, InputGestures inputGestures,
        Camera camera, CameraModel cameraModel, Plane referencePlane, PresentationContext context, Parameters parameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        _context = context;
        _parameters = parameters;

        // Input.gyro.enabled is a global input setting, so turning it on here affects every other
        // reader of the gyroscope.
        if (!Input.gyro.enabled)
        {
            Input.gyro.enabled = true;
        }
    }

    public override void LateUpdateController()
    {

    }

    /// <summary>
    /// Range attributes limit the inspector values for both limits to between 0 and 60.
    /// </summary>
    [Serializable]
    public class Parameters
    {
        [Range(0, 60)] public float MaxHorizontalAngle = 5f;
        [Range(0, 60)] public float MaxVerticalAngle = 5f;
    }
}
