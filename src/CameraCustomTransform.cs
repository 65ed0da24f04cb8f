/*
 * Blends the camera pose toward a custom transform when one is enabled and back out when it is
 * disabled. LateUpdate ramps a weight between 0 and 1 at 2 per second, so a full blend takes half
 * a second. ModifyPositionRotation applies the eased weight to the position and rotation the
 * caller passes by reference.
 */
using UnityEngine;

public class CameraCustomTransform
{
    private const float _weightSpeed = 2f;

    private GameObject _camera;
    private Transform _customTransform;
    private Vector3 _storedPosition;
    private Quaternion _storedRotation;

    private float _weight;

    public bool IsEnabled { get { return _customTransform != null; } }
    public bool IsActive { get { return _weight > 0; } }

    public CameraCustomTransform(GameObject camera)
    {
        _camera = camera;
    }

    public void Enable(Transform customTransform)
    {
        _customTransform = customTransform;
    }

    public void Disable()
    {
        if (_weight > 0f)
        {
            // Resets the weight to full and stores the current camera pose, so the fade-out starts
            // from where the camera is rather than jumping.
            _weight = 1f;
            _storedPosition = _camera.transform.position;
            _storedRotation = _camera.transform.rotation;
        }
        _customTransform = null;
    }

    public void LateUpdate()
    {
        // The weight rises while a custom transform is set and falls otherwise, always clamped to
        // the range 0 to 1.
        _weight = Mathf.Clamp01(_weight + Time.deltaTime * _weightSpeed * (_customTransform == null ? -1 : 1));
    }

    public void ModifyPositionRotation(ref Vector3 position, ref Quaternion rotation)
    {
        // Smoothstep easing, 3w² - 2w³: a weight of 0.25 becomes about 0.156, and 0.5 stays 0.5.
        float weight = _weight * _weight * (3f - 2f * _weight);

        if (_weight > 0f)
        {
            if (_customTransform)
            {
                position = Vector3.Lerp(position, _customTransform.position, weight);
                rotation = Quaternion.Lerp(rotation, _customTransform.rotation, weight);
            }
            else
            {
                position = Vector3.Lerp(position, _storedPosition, weight);
                rotation = Quaternion.Lerp(rotation, _storedRotation, weight);
            }
        }
    }
}
