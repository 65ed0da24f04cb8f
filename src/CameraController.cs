using TS2Application.Presentation;
using DalleMex.InputGestures;
using UnityEngine;

/// <summary>
/// Base for the camera controllers that share one CameraModel. Each subclass does its per-frame
/// work in LateUpdateController.
/// </summary>
public abstract class CameraController
{
    /// <summary>
    /// Largest ray direction y allowed in the altitude-based intersection. A ray must point at
    /// least slightly downward to meet a plane below the camera.
    /// </summary>
    private const float _maxRayY = -0.01f;
    protected InputManager _inputManager;
    protected InputGestures _inputGestures;
    protected Camera _camera;
    protected CameraModel _cameraModel;
    protected Plane _referencePlane;

    public bool Active = true;

    public CameraController(InputManager inputManager, InputGestures inputGestures, Camera camera,
        CameraModel cameraModel, Plane referencePlane)
    {
        _inputManager = inputManager;
        _inputGestures = inputGestures;
        _camera = camera;
        _cameraModel = cameraModel;
        _referencePlane = referencePlane;
    }

    public void Activate()
    {
        Active = true;
    }

    public void Deactivate()
    {
        Active = false;
    }

    public abstract void LateUpdateController();

    /// <summary>
    /// Find the intersection point of the cameras rotated forward vector and the XZ plane.
    /// </summary>
    /// <param name="screenPosPixels">Screen position to cast the Ray through.</param>
    /// <returns>Intersection point between input Ray (camera center) and chosen Plane</returns>
    protected Vector3 GetPlaneIntersectionPoint(Vector2 screenPosPixels)
    {
        var cameraComponent = _camera.GetComponent<Camera>();
        var cameraRay = cameraComponent.ScreenPointToRay(screenPosPixels);
        // The ray stays in world space, where the reference plane lies.
        return GetPlaneIntersectionPoint(cameraRay);
    }

    protected Vector3 GetPlaneIntersectionPoint(Ray ray)
    {
        // When the raycast fails, the error is logged and the point at the returned distance is
        // still used.
        if (!_referencePlane.Raycast(ray, out float distanceToPlane))
        {
            Debug.LogError("Failed to compute intersection between camera ray and reference plane. Make sure the camera Axes are set up correctly!");
        }
        return ray.GetPoint(distanceToPlane);
    }

    /// <summary>
    /// Similarly to GetPlaneIntersectionPoint, but uses a plaane which is located arbitrarily below the camera.
    /// Will spread vertical correspondence value so that it accounts for vertical discrepancy between camera height
    /// and plane height.
    /// </summary>
    /// <param name="screenPosPixels">Screen position to cast the Ray through.</param>
    /// <param name="cameraAltitude">Vertical distance to move plane below camera prior to intersection check.</param>
    /// <returns>Intersection point between input Ray (camera center) and chosen Plane</returns>
    protected Vector3 GetPlaneIntersectionPoint(Vector2 screenPosPixels, float cameraAltitude)
    {
        var cameraComponent = _camera.GetComponent<Camera>();
        var cameraRay = cameraComponent.ScreenPointToRay(screenPosPixels);
        // Only the direction is changed, into the parent's local space. The origin stays in world
        // space, so the plane below is placed relative to the camera's world position.
        cameraRay.direction = cameraComponent.transform.parent.worldToLocalMatrix.MultiplyVector(cameraRay.direction);

        return GetPlaneIntersectionPoint(cameraRay, cameraAltitude);
    }

    protected Vector3 GetPlaneIntersectionPoint(Ray ray, float cameraAltitude)
    {
        // The plane sits at least 1 unit below the ray origin, so an altitude of zero or less
        // still gives a plane under the camera. For example, altitude 0.2 puts the plane 1 unit
        // down.
        var alternativePlane = new Plane(
            Vector3.up,
            ray.origin + Vector3.down * Mathf.Max(1f, cameraAltitude)
        );

        // Cheap fix to prevent zoom top run into cases where camera ray never intersects target plane.
        if (ray.direction.y >= _maxRayY)
        {
            // For example, a direction of (0.3, 0.2, 0.9) becomes (0.3, -0.01, 0.9). It is not
            // renormalised, so distances along it are scaled.
            ray.direction = new Vector3(ray.direction.x, _maxRayY, ray.direction.z);
        }

        if (!alternativePlane.Raycast(ray, out float distanceToPlane))
        {
            Debug.LogError("Failed to compute intersection between camera ray and reference plane. Make sure the camera Axes are set up correctly.");
        }

        // Cheap fix to prevent zoom top from flying too far away.
        distanceToPlane = Mathf.Min(distanceToPlane, 500f);

        return ray.GetPoint(distanceToPlane);
    }
}
