/*
 * Turns a pinch gesture into changes of the model's zoom distance, and hands the final pinch speed
 * to ZoomDistanceSpeed when the pinch ends. The drag event stores the reciprocal of the gesture's
 * zoom factor, and LateUpdateController multiplies ZoomDistance by it each frame while the gesture
 * is live. Parameters holds the height limits and slope angles that the zoom, tilt and constraint
 * controllers also read.
 */
using TS2Application.Presentation;
using System;
using DalleMex.InputGestures;
using UnityEngine;

public class CameraControllerZoom : CameraController
{
    [Serializable]
    public class Parameters
    {
        public float MinHardCameraY = 100f;
        public float MaxHardCameraY = 400f;
        public float SoftCameraYSize = 50f;
        public float SlopeAngleAtZoomIn = 40f;
        public float SlopeAngleAtZoomOut = 60f;

        public float MaxHardCameraYAspectMatched
        {
            // Example: a 1080x1920 portrait screen gives 400 * 2 * 1.78, about 1422; 1920x1080
            // landscape gives 450.
            get { return MaxHardCameraY * 2f * InverseScreenAspectRatio; }
        }

        public float InverseScreenAspectRatio
        {
            get { return (float) Screen.height / (float) Screen.width; }
        }

        public float CalculateCoefficientFromHardY(float y)
        {
            // Example: y 250 with limits 100 and 400 gives 0.5; values outside the range clamp to
            // 0 or 1.
            return Mathf.Clamp01((y - MinHardCameraY) / (MaxHardCameraY - MinHardCameraY));
        }
    }

    private Parameters _parameters;

    private const float _maxZoomSpeed = 40f;
    private float _zoomSpeed;
    private Vector3 _positionSpeed;

    private float _zoomDelta = 1f;
    private ZoomGesture _zoomGesture;

    public CameraControllerZoom(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane, Parameters parameters)
        : base(inputManager, inputGestures, camera, cameraModel, referencePlane)
    {
        // Caps MinHardCameraY at the aspect-matched maximum; this changes the caller's Parameters
        // instance.
        if (parameters.MinHardCameraY > parameters.MaxHardCameraYAspectMatched)
        {
            parameters.MinHardCameraY = parameters.MaxHardCameraYAspectMatched;
        }

        _parameters = parameters;

        SetupGesture();
    }

    public override void LateUpdateController()
    {
        if (!Active)
        {
            return;
        }

        if (_zoomGesture.IsRecognizedAndRecognizing)
        {
            float prevDist = _cameraModel.ZoomDistance;
            // LerpUnclamped(0, d, t) is d * t. Example: a zoom factor of 1.25 gives 0.8, so a
            // distance of 300 becomes 240.
            _cameraModel.ZoomDistance = Mathf.LerpUnclamped(0, _cameraModel.ZoomDistance, _zoomDelta);
            _cameraModel.ZoomDistanceSpeed = 0f;
            _zoomSpeed = (_cameraModel.ZoomDistance - prevDist) / Time.deltaTime;
            // The measured speed is limited to ±40 units per second before it is handed over as
            // the fling speed.
            _zoomSpeed = Mathf.Clamp(_zoomSpeed, -_maxZoomSpeed, _maxZoomSpeed);
        }
        else
        {
            if (Mathf.Abs(_zoomSpeed) > 0f)
            {
                _cameraModel.ZoomDistanceSpeed = _zoomSpeed;
                _zoomSpeed = 0f;
            }
        }
    }

    public void ZoomToLimit(bool zoomIn)
    {
        // Sets a speed of twice MaxHardCameraY, negative to zoom in; the zoom decay and constraint
        // controllers then slow and stop it.
        _cameraModel.ZoomDistanceSpeed = _parameters.MaxHardCameraY * (zoomIn ? -2 : 2);
    }

    private void SetupGesture()
    {
        var gestures = _camera.GetComponent<InputGestures>();
        _zoomGesture = new ZoomGesture(() => (_inputManager?.IsCameraMovable() ?? true) && Active);

        _zoomGesture.GestureRecognizedEvent += delegate
        {
            _zoomDelta = 1f;
        };

        _zoomGesture.GestureDraggingEvent += delegate
        {
            // The reciprocal means a factor above 1 reduces the zoom distance and a factor below 1
            // increases it.
            _zoomDelta = 1f / _zoomGesture.ZoomDeltaFactor;
        };

        gestures.AddGesture(_zoomGesture);
    }
}
