/*
 * Turns a pan gesture into a pan position and a fling speed on the shared camera model. The
 * gesture's events turn the drag into an offset on a horizontal plane below the camera, and they
 * record a speed from the last frame's movement. LateUpdateController writes the position while
 * the gesture is live. Once the gesture ends, it hands the stored speed to PanPositionSpeed a
 * single time and leaves further motion to other controllers. Parameters also builds the boxes
 * that the position constraint solver keeps the pan inside.
 */
using TS2Application.Presentation;
using System;
using DalleMex.InputGestures;
using UnityEngine;

public class CameraControllerPan : CameraController
{
    [Serializable]
    public class Parameters
    {
        public Vector3 CollisionRectangleLB;
        public Vector3 CollisionRectangleRT;

        public float UpperBoundaryOffset;

        /// <summary>
        /// Example: LB (0,0,0), RT (1000,0,800), minY 100, maxY 400, offset 50 and coefficient 0.5
        /// give centre (500,250,400) and size (950,300,750).
        /// </summary>
        public Bounds HardBoundary(float upperOffsetCoefficient, float minY, float maxY)
        {
            Vector3 boundaryCenter = (CollisionRectangleLB + CollisionRectangleRT) * 0.5f;
            Vector3 boundarySize = CollisionRectangleRT - CollisionRectangleLB;

            boundaryCenter.y = (minY + maxY) * 0.5f;
            boundarySize.y = maxY - minY;

            float realUpperOffset = UpperBoundaryOffset * upperOffsetCoefficient;

            boundarySize.x -= 2f * realUpperOffset;
            boundarySize.z -= 2f * realUpperOffset;

            return new Bounds(boundaryCenter, boundarySize);
        }

        public float SoftBoundarySize = 300f;

        public Bounds SoftBoundary(float upperOffsetCoefficient, float minY, float maxY, float softYsize)
        {
            // The soft box is narrowed by softYsize at each vertical end, and Expand with a
            // negative amount shrinks x and z by SoftBoundarySize in total, or half of it per
            // side.
            Bounds result = HardBoundary(upperOffsetCoefficient, minY + softYsize, maxY - softYsize);
            result.Expand(new Vector3(-SoftBoundarySize, 0f, -SoftBoundarySize));
            return result;
        }
    }

    private Vector3 _beginPosition;
    private Vector3 _currentPosition;

    private Vector3 _currentSpeed = Vector3.zero;

    private PanGesture _panGesture;

    public CameraControllerPan(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane) : base(inputManager, inputGestures, camera, cameraModel,
        referencePlane)
    {
        SetupGesture();
    }

    public bool IsInputGestureActive()
    {
        return Active && _panGesture.IsRecognizedAndRecognizing;
    }

    public override void LateUpdateController()
    {
        if (!Active)
        {
            return;
        }

        if (_panGesture.IsRecognizedAndRecognizing)
        {
            // Keeps the flattened offset between LastPosition and PanPosition, so the pan position
            // tracks the drag without jumping by that offset.
            Vector3 lastOffset = _cameraModel.LastPosition - _cameraModel.PanPosition;
            lastOffset.y = 0f;
            _cameraModel.PanPosition = new Vector3(_currentPosition.x, 0f, _currentPosition.z) - lastOffset;
            // Zeroed so that any speed-driven controller does not move the camera while the finger
            // is down.
            _cameraModel.PanPositionSpeed = Vector3.zero;
        }
        else
        {
            // The fling speed is handed over once and then cleared, so it is not written again on
            // later frames.
            if (_currentSpeed.sqrMagnitude > 0f)
            {
                _cameraModel.PanPositionSpeed = new Vector3(_currentSpeed.x, 0f, _currentSpeed.z);
                _currentSpeed = Vector3.zero;
            }
        }
    }

    private void SetupGesture()
    {
        // The gesture is recognized only while this controller is active and the input manager
        // allows camera movement; when there is no input manager, only the active flag counts.
        _panGesture = new PanGesture(() => (_inputManager?.IsCameraMovable() ?? true) && Active);

        _panGesture.MinPanDistance = 0.02f;

        _panGesture.GestureRecognizedEvent += delegate
        {
            _beginPosition = _currentPosition = _cameraModel.LastPosition;
            _currentSpeed = Vector3.zero;
        };

        _panGesture.GestureDraggingEvent += delegate
        {
            // Both points come from a plane set Max(1, _beginPosition.y) below the ray origin,
            // with the ray direction in the camera parent's local space.
            Vector3 beginDrag = GetPlaneIntersectionPoint(_panGesture.DragStartPositionPixels, _beginPosition.y);
            Vector3 currentDrag = GetPlaneIntersectionPoint(_panGesture.DragCurrentPositionPixels, _beginPosition.y);

            Vector3 dragOffset = currentDrag - beginDrag;
            dragOffset.y = 0f;
            // Only z follows the drag; x keeps the value it was given when the gesture was
            // recognized.
            _currentPosition.z = _beginPosition.z - dragOffset.z;

            Vector3 previousDrag = GetPlaneIntersectionPoint(_panGesture.DragPreviousPositionPixels, _beginPosition.y);

            // Previous minus current makes the speed point against the finger's motion; its x
            // component is then cleared.
            _currentSpeed = (previousDrag - currentDrag) / Time.deltaTime;
            _currentSpeed.x = 0f;
        };

        _inputGestures.AddGesture(_panGesture);
    }
}
