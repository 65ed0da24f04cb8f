/*
 * Drives a camera through an ordered list of controllers that share one camera model, one custom
 * transform and a horizontal reference plane at height zero. Awake first scales the height limits
 * for the screen aspect, then builds the controllers, so they all receive the scaled values. Each
 * LateUpdate runs every controller in list order, then the custom transform and the model, then
 * drops following when a pan gesture is active. Public methods switch zoom, following and the
 * custom transform by looking up controllers by type.
 */
using System.Collections.Generic;
using Game.Presentation;
using DalleMex.Common;
using DalleMex.InputGestures;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class CameraBehaviour : PixelUnityBehavior<PresentationContext>
{
    public UniversalRenderPipelineAsset LightweightAsset;

    [Header("Aspect ratio")]
    public bool AspectRatioCorrection = true;
    /// <summary>
    /// Width to height ratio the height limits are tuned for; a screen with exactly this aspect
    /// gets a correction factor of 1 and is left unchanged.
    /// </summary>
    public Vector2 ReferenceCameraWidthHeight = new Vector2(2, 1);

    [Header("Collider")]
    public Collider ColliderObject;
    
    [Header("Pan (world units)")]
    public CameraControllerPan.Parameters PanParameters;

    [Header("Rotation (degrees)")]
    public CameraControllerRotation.Parameters RotationParameters;

    [Header("Zoom (world units, degrees)")]
    public CameraControllerZoom.Parameters ZoomParameters;

    [Header("Gyro tilt (degrees)")]
    public CameraControllerGyroTilt.Parameters GyroTiltParameters;

    [Header("Shadows")]
    public ShadowSettings CloseToTerrain;
    public ShadowSettings FarFromTerrain;

    [System.Serializable]
    public class ShadowSettings
    {
        public float Distance = 1500.0f;
    }

    /// <summary>
    /// Plane through the origin facing up, handed to every controller as their common ground plane.
    /// </summary>
    private readonly Plane _referencePlane = new Plane(Vector3.up, 0.0f);

    /// <summary>
    /// Run in insertion order each LateUpdate: input controllers, then decay, then the constraint
    /// solvers, then the tilt controllers. Reordering the Add calls changes the order in which
    /// their effects are applied.
    /// </summary>
    private List<CameraController> _controllers = new List<CameraController>();

    private CameraModel _cameraModel;
    private CameraCustomTransform _cameraCustomTransform;
	
	/// <summary>
	/// Matches the exact runtime type, so a registered subclass of T is not found; with no match,
	/// Find returns null and the cast yields null.
	/// </summary>
	private T GetController<T>() where T : CameraController
	{
		return (T) _controllers.Find(x => x.GetType() == typeof(T));
	}

    private void Awake()
    {
        // Must run before the controllers are built, because it scales the ZoomParameters that
        // several of them receive.
        ApplyAspectRatioCorrectionToCamera();

        _cameraCustomTransform = new CameraCustomTransform(gameObject);
        _cameraModel           = new CameraModel(gameObject, ColliderObject, _cameraCustomTransform);

        // Context may be null here, in which case each controller gets a null input manager.
        _controllers.Add(new CameraControllerPan             (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane));
        _controllers.Add(new CameraControllerRotation        (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, RotationParameters));
        _controllers.Add(new CameraControllerZoom            (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, ZoomParameters));
        _controllers.Add(new CameraControllerFollow          (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane));
		// Following starts off and is switched on only through StartFollowing.
		GetController<CameraControllerFollow>()?.Deactivate();
		
        _controllers.Add(new CameraControllerPositionDecay   (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane));
        _controllers.Add(new CameraControllerZoomDecay       (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane));

        _controllers.Add(new CameraControllerColliderConstraintSolver(Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, ZoomParameters));
        _controllers.Add(new CameraControllerPositionConstraintSolver(Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, PanParameters, ZoomParameters));
        _controllers.Add(new CameraControllerZoomConstraintSolver    (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, ZoomParameters));
        
        _controllers.Add(new CameraControllerZoomTilt        (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, ZoomParameters));

		_controllers.Add(new CameraControllerGyroTilt        (Context?.InputManager, GetComponent<InputGestures>(), GetComponent<Camera>(), _cameraModel, _referencePlane, Context, GyroTiltParameters));
    }

    private void LateUpdate()
    {
        foreach (CameraController controller in _controllers)
        {
            controller.LateUpdateController();
        }

        // Called after the controller loop, in a fixed order: custom transform first, then the
        // model.
        _cameraCustomTransform.LateUpdate();
        _cameraModel.LateUpdateModel();

        // Checked after the controllers have run, so stopping here affects following from the next
        // frame's loop on.
        UpdateFollowing();
        
        UpdateShadows();
    }
	
	/// <summary>
	/// Editor drawing of the pan bounds: a bottom rectangle at MinHardCameraY and a top rectangle
	/// at MaxHardCameraY, inset on x and z by UpperBoundaryOffset, joined by four edges. Red shows
	/// the hard bounds; green shows the same shape inset by SoftBoundarySize.
	/// </summary>
	private void OnDrawGizmosSelected()
    {
        Vector3 worldLB = PanParameters.CollisionRectangleLB + new Vector3(0, ZoomParameters.MinHardCameraY, 0);
        Vector3 worldRT = PanParameters.CollisionRectangleRT + new Vector3(0, ZoomParameters.MinHardCameraY, 0);

        // For example, with LB (0,0,0), RT (100,0,100), an offset of 10 and a MaxHardCameraY of
        // 50, the top corners are (10,50,10) and (90,50,90).
        Vector3 topLB = PanParameters.CollisionRectangleLB + new Vector3(PanParameters.UpperBoundaryOffset, 0, PanParameters.UpperBoundaryOffset) + new Vector3(0, ZoomParameters.MaxHardCameraY, 0);
        Vector3 topRT = PanParameters.CollisionRectangleRT - new Vector3(PanParameters.UpperBoundaryOffset, 0, PanParameters.UpperBoundaryOffset) + new Vector3(0, ZoomParameters.MaxHardCameraY, 0);

        Vector3 softWorldLB = worldLB + new Vector3(PanParameters.SoftBoundarySize, 0, PanParameters.SoftBoundarySize);
        Vector3 softWorldRT = worldRT - new Vector3(PanParameters.SoftBoundarySize, 0, PanParameters.SoftBoundarySize);

        Vector3 softTopLB = topLB + new Vector3(PanParameters.SoftBoundarySize, 0, PanParameters.SoftBoundarySize);
        Vector3 softTopRT = topRT - new Vector3(PanParameters.SoftBoundarySize, 0, PanParameters.SoftBoundarySize);

        Gizmos.color = Color.red;
        Gizmos.DrawWireCube((worldLB + worldRT) * 0.5f, worldRT - worldLB);
        Gizmos.DrawWireCube((topLB + topRT) * 0.5f, topRT - topLB);
        Gizmos.DrawLine (worldLB, topLB);
        Gizmos.DrawLine (worldRT, topRT);
        // The two remaining corners are rebuilt by taking the x of one corner and the z of the
        // other.
        Gizmos.DrawLine (new Vector3(worldLB.x, worldLB.y, worldRT.z), new Vector3(topLB.x, topLB.y, topRT.z));
        Gizmos.DrawLine (new Vector3(worldRT.x, worldLB.y, worldLB.z), new Vector3(topRT.x, topLB.y, topLB.z));

        Gizmos.color = Color.green;
        Gizmos.DrawWireCube((softWorldLB + softWorldRT) * 0.5f, softWorldRT - softWorldLB);
        Gizmos.DrawWireCube((softTopLB + softTopRT) * 0.5f, softTopRT - softTopLB);
        Gizmos.DrawLine (softWorldLB, softTopLB);
        Gizmos.DrawLine (softWorldRT, softTopRT);
        Gizmos.DrawLine (new Vector3(softWorldLB.x, softWorldLB.y, softWorldRT.z), new Vector3(softTopLB.x, softTopLB.y, softTopRT.z));
        Gizmos.DrawLine (new Vector3(softWorldRT.x, softWorldLB.y, softWorldLB.z), new Vector3(softTopRT.x, softTopLB.y, softTopLB.z));
		
    }

    private void UpdateShadows()
    {
      
    }

    /// <summary>
    /// Factor is (reference width / reference height) / camera aspect. With 2 by 1 and a 16:9
    /// screen it is 2 / 1.78 ≈ 1.125, which raises both height limits and the camera's local y by
    /// 12.5%; narrower screens get larger factors. This runs once, so later aspect changes are not
    /// applied.
    /// </summary>
    private void ApplyAspectRatioCorrectionToCamera()
    {
        if (AspectRatioCorrection)
        {
            Camera camera = GetComponent<Camera>();
            float aspectRatioCorrection = ReferenceCameraWidthHeight.x / ReferenceCameraWidthHeight.y / camera.aspect;
            ZoomParameters.MinHardCameraY *= aspectRatioCorrection;
            ZoomParameters.MaxHardCameraY *= aspectRatioCorrection;

            Vector3 cameraTransform = transform.localPosition;
            cameraTransform.y *= aspectRatioCorrection;
            transform.localPosition = cameraTransform;
        }
    }

    /// <summary>
    /// ZoomIn passes true and ZoomOut passes false to the same call; both assume a zoom controller
    /// is registered.
    /// </summary>
    public void ZoomIn()
    {
        GetController<CameraControllerZoom>().ZoomToLimit(true);
    }

    public void ZoomOut()
    {
        GetController<CameraControllerZoom>().ZoomToLimit(false);
    }
    
    public bool IsFollowing => GetController<CameraControllerFollow>().Active;

    /// <summary>
    /// Activates the follow controller before handing it the target. forceFullZoomIn uses the same
    /// limit as ZoomIn; lockPan disables panning, and otherwise panning is explicitly re-enabled.
    /// </summary>
    public void StartFollowing(Transform followObject, bool forceFullZoomIn, bool lockPan, bool autoDisableIfObjectLeavesScreen = true, Vector2? positionOnScreenPixels = null)
    {
        GetController<CameraControllerFollow>().Activate();
        GetController<CameraControllerFollow>().StartFollowing(followObject, autoDisableIfObjectLeavesScreen, positionOnScreenPixels);
        if (forceFullZoomIn)
            GetController<CameraControllerZoom>().ZoomToLimit(true);

        if (lockPan)
            GetController<CameraControllerPan>().Deactivate();
        else
            GetController<CameraControllerPan>().Activate();
    }

    /// <summary>
    /// Pan is re-enabled unconditionally, which undoes a lockPan from StartFollowing.
    /// </summary>
    public void StopFollowing()
    {
        GetController<CameraControllerFollow>().Deactivate();
        GetController<CameraControllerPan>().Activate();
    }

    /// <summary>
    /// Any active pan gesture cancels following.
    /// </summary>
    private void UpdateFollowing()
    {
        if (GetController<CameraControllerFollow>().Active && GetController<CameraControllerPan>().IsInputGestureActive())
            StopFollowing();
    }

    public bool IsCustomTransformEnabled => _cameraCustomTransform.IsEnabled;

    public void EnableCustomTransform(Transform customTransform)
    {
        _cameraCustomTransform.Enable(customTransform);
    }

    public void DisableCustomTransform()
    {
        _cameraCustomTransform.Disable(); 
    }

    /// <summary>
    /// Quadratic ease-out from 0 to 1: t = 0 gives 0, t = 0.5 gives 0.75 and t = 1 gives 1, rising
    /// fast early and flattening near 1.
    /// </summary>
    public static float ShadowCurve(float t)
    {
        return 1.0f - (1.0f - t) * (1.0f - t);
    }
}
