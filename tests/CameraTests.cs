/*
 * Drives the game scene's CameraBehaviour with touches, gestures and direct calls, and checks its
 * position and tilt frame by frame. Each test first calls StartCamera. It sets a square pan
 * rectangle and the height of the collider object, then closes the starting popup so that touches
 * reach the camera. GroundUnder casts a ray from a screen pixel to the plane y = 0, so tests can
 * compare what lies under a finger or under the screen centre before and after a move. Touch sends
 * one touch and advances one frame.
 */
using StandInPlayer;
using Tests.Support;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The game scene's camera and its controllers, driven by touches as a device sends them.</summary>
    public class CameraTests : GameTest
    {
        /// <summary>
        /// The middle pixel of the 1920 by 1080 screen these tests assume.
        /// </summary>
        private static readonly Vector2 Center = new Vector2(960f, 540f);

        private CameraBehaviour _camera;

        private Transform Transform => _camera.transform;

        /// <summary>The Player's ground (top at 0, pan rectangle 1000 each way), raised or narrowed where a test asks.</summary>
        private void StartCamera(float halfSize = 1000f, float ground = 0f)
        {
            StartGame();
            _camera = Object.FindObjectOfType<CameraBehaviour>();
            // The pan rectangle runs from -halfSize to halfSize on both x and z, so halfSize 100
            // gives a 200-unit square.
            _camera.PanParameters.CollisionRectangleLB = new Vector3(-halfSize, 0f, -halfSize);
            _camera.PanParameters.CollisionRectangleRT = new Vector3(halfSize, 0f, halfSize);
            // Moving the collider object raises the ground that the zoom must stay above; the zoom
            // test raises it to 100.
            _camera.ColliderObject.transform.position = new Vector3(0f, ground, 0f);
            Click("CloseButton");
        }

        private Vector3 GroundUnder(Vector2 pixel)
        {
            var ray = _camera.GetComponent<Camera>().ScreenPointToRay(pixel);
            // The plane stays at y = 0 whatever ground StartCamera was given, so a raised collider
            // does not change what GroundUnder returns.
            new Plane(Vector3.up, 0f).Raycast(ray, out var distance);
            return ray.GetPoint(distance);
        }

        private static void Touch(TouchPhase phase, Vector2 position)
        {
            Engine.SetTouches(new Touch { position = position, phase = phase });
            Frames(1);
        }

        private static void Drag(Vector2 from, Vector2 to)
        {
            Gestures.Drag(from, to, () => Frames(1));
        }

        /// <summary>Tilt follows the zoom: 40 degrees at the lowest hard height, 60 at the highest.</summary>
        private void AssertTiltFollowsTheHeight()
        {
            var zoom = _camera.ZoomParameters;
            // share is 0 at MinHardCameraY and 1 at MaxHardCameraY. With the zoom test's hard
            // limits of 112.5 and 450, a camera at 162.5 gives share 50 / 337.5 ≈ 0.148 and an
            // expected tilt of about 42.96 degrees.
            var share = (Transform.position.y - zoom.MinHardCameraY) / (zoom.MaxHardCameraY - zoom.MinHardCameraY);
            Assert.Equal(Mathf.Lerp(40f, 60f, share), Transform.eulerAngles.x, 0.01);
        }

        [Fact]
        public void AOneFingerDragPansTheGroundWithTheFingerAndTheReleaseGlidesToAStop()
        {
            StartCamera();
            var start = Transform.position;
            var grabbed = GroundUnder(Center);
            var finger = Center;
            Touch(TouchPhase.Began, finger);
            // Six moves of 50 pixels carry the finger 300 pixels down from the centre.
            for (var i = 0; i < 6; i++)
            {
                finger -= new Vector2(0f, 50f);
                Touch(TouchPhase.Moved, finger);
            }

            // The ground point that was first under the finger is still under it, within half a
            // unit along z. x is unchanged because the drag was purely vertical.
            Assert.Equal(grabbed.z, GroundUnder(finger).z, 0.5);
            Assert.Equal(start.x, Transform.position.x, 0.001);
            var released = Transform.position.z;
            Touch(TouchPhase.Ended, finger);
            // Clearing all touches after the ended touch starts the glide. glide is negative
            // because z keeps growing after the release.
            Engine.SetTouches();
            Frames(1);
            var glide = released - Transform.position.z;
            Frames(60);
            var stopped = Transform.position.z;
            Frames(1);

            Assert.True(released > start.z);
            Assert.True(glide < 0f);
            // Over the next 60 frames the camera travels more than twice its first glide step; one
            // more frame leaves z unchanged, so it has stopped.
            Assert.True(stopped - released > -glide * 2f);
            Assert.Equal(stopped, Transform.position.z);
        }

        [Fact]
        public void PanningStaysInTheHardBoundsAndSpringsBackOutOfTheSoftMargin()
        {
            StartCamera(100f);
            // halfSize 100 puts the hard edge at z = -100, and the soft margin here is 40 units.
            _camera.PanParameters.SoftBoundarySize = 40f;

            // The pan position is the ground at the screen centre.
            Drag(Center - new Vector2(0f, 500f), Center + new Vector2(0f, 500f));
            // The 1000-pixel drag would carry the centre far past the rectangle, yet the ground
            // under the centre ends between -100 and -80, inside the hard edge.
            Assert.InRange(GroundUnder(Center).z, -100f, -80f);
            Frames(90);

            // After 90 frames without touches, the centre has moved back inward to between -80 and
            // -70.
            Assert.InRange(GroundUnder(Center).z, -80f, -70f);
        }

        [Fact]
        public void APinchZoomsAndTheTiltFollows()
        {
            StartCamera();
            var start = Transform.position.y;
            AssertTiltFollowsTheHeight();

            // The 30 frames after the pinch let the released zoom glide on.
            Gestures.Pinch(1.5f, () => Frames(1));
            Frames(30);

            // The fingers' spread divides the height; the release glides on a little.
            Assert.InRange(Transform.position.y, start / 1.5f - 10f, start / 1.5f - 1f);
            AssertTiltFollowsTheHeight();
        }

        [Theory]
        [InlineData(true, 0f, 162.5f)]
        [InlineData(false, 0f, 400f)]
        [InlineData(true, 100f, 212.5f)]
        public void ZoomInAndOutStopInsideTheHardAndSoftLimitsAndAboveTheTerrain(bool zoomIn, float ground, float height)
        {
            // Heights scale by 1.125 for the 16:9 screen: hard 112.5 to 450, soft band 50.
            StartCamera(ground: ground);
            // Tracking the lowest and highest heights over 90 frames catches any overshoot while
            // the zoom moves, not only where it settles.
            var lowest = float.MaxValue;
            var highest = float.MinValue;

            if (zoomIn)
            {
                _camera.ZoomIn();
            }
            else
            {
                _camera.ZoomOut();
            }

            for (var i = 0; i < 90; i++)
            {
                Frames(1);
                lowest = Mathf.Min(lowest, Transform.position.y);
                highest = Mathf.Max(highest, Transform.position.y);
            }

            // The lower bound is the larger of the hard minimum and ground plus that minimum, so
            // with ground 100 the camera may never go below 212.5.
            Assert.InRange(lowest, Mathf.Max(112.5f, ground + 112.5f) - 0.01f, 450f);
            Assert.InRange(highest, 112.5f, 450f);
            // Zooming in settles 50 above the hard minimum when the ground is at 0 (162.5), but at
            // ground plus 112.5 (212.5) when the ground is raised. Zooming out settles 50 below
            // the 450 maximum (400).
            Assert.Equal(height, Transform.position.y, 0.05);
            AssertTiltFollowsTheHeight();
        }

        [Fact]
        public void FollowingCentresTheObjectUntilItLeavesTheScreenOrFollowingStops()
        {
            StartCamera();
            var target = new GameObject("Target").transform;
            target.position = new Vector3(200f, 0f, 300f);

            _camera.StartFollowing(target, true, true);
            // 150 frames give the camera time to reach the zoom-in height and centre the target.
            Frames(150);

            Assert.True(_camera.IsFollowing);
            // 162.5 is the same settled zoom-in height as in the zoom test at ground 0.
            Assert.Equal(162.5f, Transform.position.y, 0.05);
            var onScreen = _camera.GetComponent<Camera>().WorldToScreenPoint(target.position);
            // The target projects onto the screen centre (960, 540) to within half a pixel.
            Assert.Equal(960f, onScreen.x, 0.5);
            Assert.Equal(540f, onScreen.y, 0.5);
            // The pan is locked: a drag neither moves the camera nor ends following.
            var followed = Transform.position;
            Drag(Center, Center + new Vector2(0f, 300f));
            Assert.True(_camera.IsFollowing);
            Assert.Equal(0f, Vector3.Distance(followed, Transform.position), 0.1);

            // Moving the target 5000 units away puts it off screen, and one frame later following
            // has ended by itself.
            target.position = new Vector3(0f, 0f, 5000f);
            Frames(1);
            Assert.False(_camera.IsFollowing);

            // Started again with false as its second argument and stopped at once, following stays
            // off. The same drag now moves the camera more than 10 units toward -z.
            _camera.StartFollowing(target, false, true);
            _camera.StopFollowing();
            var stopped = Transform.position;
            Drag(Center, Center + new Vector2(0f, 300f));
            Assert.False(_camera.IsFollowing);
            Assert.True(Transform.position.z < stopped.z - 10f);
        }

        [Fact]
        public void TheCustomTransformBlendsInAndBackOverHalfASecond()
        {
            StartCamera();
            Frames(1);
            var own = Transform.position;
            var custom = new GameObject("Custom").transform;
            custom.position = new Vector3(500f, 800f, 0f);
            custom.rotation = Quaternion.Euler(30f, 90f, 0f);

            _camera.EnableCustomTransform(custom);
            // Engine.Frame(0.25f) advances one quarter-second frame, half of the blend, so the
            // position sits exactly halfway from own to custom.
            Engine.Frame(0.25f);
            Assert.True(_camera.IsCustomTransformEnabled);
            Assert.Equal(Vector3.Lerp(own, custom.position, 0.5f), Transform.position);
            Engine.Frame(0.25f);
            Assert.Equal(custom.position, Transform.position);
            // Quaternion == compares approximately, so tiny float differences in the blended
            // rotation still count as equal.
            Assert.True(custom.rotation == Transform.rotation);

            // Disabling clears the flag at once, while the position returns over the same half
            // second.
            _camera.DisableCustomTransform();
            Assert.False(_camera.IsCustomTransformEnabled);
            Engine.Frame(0.25f);
            Assert.Equal(Vector3.Lerp(own, custom.position, 0.5f), Transform.position);
            Engine.Frame(0.25f);
            Assert.Equal(own, Transform.position);

            // Disabled before a frame has blended it in: the camera stays where it is.
            _camera.EnableCustomTransform(custom);
            _camera.DisableCustomTransform();
            Assert.False(_camera.IsCustomTransformEnabled);
            Engine.Frame(0.25f);
            Assert.Equal(own, Transform.position);
        }
    }
}
