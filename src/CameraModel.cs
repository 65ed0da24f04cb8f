using UnityEngine;

/// <summary>
/// The camera pose the controllers work on: a pan position on the ground, a height above it
/// (ZoomDistance) and a vertical angle. The horizontal heading stays the one the camera starts
/// with. LateUpdateModel places the camera from them.
/// </summary>
public class CameraModel
{
    private readonly GameObject _camera;
    private readonly Camera _cameraComponent;
    private readonly Collider _collider;
    private readonly CameraCustomTransform _customTransform;
    private readonly Plane _groundPlane = new Plane(Vector3.up, 0f);
    private readonly float _horizontalAngle;

    public Vector3 PanPosition { get; set; }
    public Vector3 PanPositionSpeed { get; set; }
    public float ZoomDistance { get; set; }
    public float ZoomDistanceSpeed { get; set; }
    /// <summary>
    /// Degrees below the horizon that the camera looks down.
    /// </summary>
    public float ZoomVerticalAngle { get; set; }

    /// <summary>
    /// Where the camera was placed last, before the custom transform blend.
    /// </summary>
    public Vector3 LastPosition { get; private set; }

    public Vector3 Forward => Rotation * Vector3.forward;

    /// <summary>
    /// The camera position for the current values: back from the pan position along the view
    /// direction until the height above it is ZoomDistance.
    /// </summary>
    public Vector3 Position
    {
        get
        {
            Vector3 forward = Forward;
            return PanPosition - forward * (ZoomDistance / -forward.y);
        }
    }

    public int PixelWidth => _cameraComponent.pixelWidth;
    public int PixelHeight => _cameraComponent.pixelHeight;

    private Quaternion Rotation => Quaternion.Euler(ZoomVerticalAngle, _horizontalAngle, 0f);

    public CameraModel(GameObject camera, Collider collider, CameraCustomTransform customTransform)
    {
        _camera = camera;
        _cameraComponent = camera.GetComponent<Camera>();
        _collider = collider;
        _customTransform = customTransform;

        Transform cameraTransform = camera.transform;
        Vector3 forward = cameraTransform.forward;
        _horizontalAngle = cameraTransform.eulerAngles.y;
        ZoomVerticalAngle = Mathf.Atan2(-forward.y, new Vector2(forward.x, forward.z).magnitude) * Mathf.Rad2Deg;
        ZoomDistance = cameraTransform.position.y;
        LastPosition = cameraTransform.position;

        // The pan position is the ground point the camera looks at, or the point below it when it
        // does not look down.
        Ray viewRay = new Ray(cameraTransform.position, forward);
        PanPosition = _groundPlane.Raycast(viewRay, out float distance)
            ? viewRay.GetPoint(distance)
            : new Vector3(cameraTransform.position.x, 0f, cameraTransform.position.z);
    }

    /// <summary>
    /// The ground point seen at this screen position from where the camera is now.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector2 screenPosition)
    {
        Ray ray = _cameraComponent.ScreenPointToRay(screenPosition);
        _groundPlane.Raycast(ray, out float distance);
        return ray.GetPoint(distance);
    }

    /// <summary>
    /// The point of the collider's surface straight below or above the position; the ground plane
    /// where there is no collider.
    /// </summary>
    public Vector3 CalculatePositionOnCollider(Vector3 position)
    {
        if (_collider)
        {
            Ray downRay = new Ray(new Vector3(position.x, _collider.bounds.max.y + 1f, position.z), Vector3.down);
            if (_collider.Raycast(downRay, out RaycastHit hit, Mathf.Infinity))
            {
                return hit.point;
            }
        }

        return new Vector3(position.x, 0f, position.z);
    }

    public void LateUpdateModel()
    {
        Vector3 position = Position;
        Quaternion rotation = Rotation;
        LastPosition = position;

        _customTransform.ModifyPositionRotation(ref position, ref rotation);
        _camera.transform.position = position;
        _camera.transform.rotation = rotation;
    }
}
