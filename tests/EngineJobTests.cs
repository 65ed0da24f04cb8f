/*
 * Exercises the particle control timeline track and three scroll behaviours directly, without the
 * game scene. Timeline builds a playable graph in which one ParticleControlAsset per flag feeds a
 * ParticleControlMixer. Process sets the input weights and calls ProcessFrame with a particle
 * system as the binding. Scroll builds a view inactive, adds the behaviour and a child content
 * RectTransform, applies the setup and only then activates it. The tests then move the content,
 * send drag events, advance frames and record each index reported through OnSnapPositionChanged or
 * through the dispatcher's callback.
 */
using System.Collections.Generic;
using Tests.Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.UI;
using Utils;
using Utils.PlayableExtensions;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine-level jobs of src/Utils on the stand-in: the particle control timeline track and the scroll views.
    /// </summary>
    public class EngineJobTests : EngineTest
    {
        /// <summary>
        /// Each use creates a new event; the drag handlers under test receive no position data in
        /// it.
        /// </summary>
        private static PointerEventData Pointer => new PointerEventData(EventSystem.current);

        [Fact]
        public void ParticleTrackPlaysWhileItsClipRunsAndFallsBackToLeaveActive()
        {
            // A single clip that enables the system at weight 1 makes the track play it. The child
            // plays along, and play-on-awake and prewarm end up off.
            var (mixer, system) = Timeline(false, true);
            var child = new GameObject("Sparks").AddComponent<ParticleSystem>();
            child.transform.SetParent(system.transform);

            Process(mixer, system, 1f);
            Assert.True(system.isPlaying);
            Assert.True(child.isPlaying);
            Assert.False(system.main.playOnAwake);
            Assert.False(system.main.prewarm);

            // A playing system is not played again, so the stopped child stays stopped.
            child.Stop(false);
            Process(mixer, system, 1f);
            Assert.False(child.isPlaying);

            // Past the clip the track's LeaveActiveAfterPlayback (off) decides; a stopped system is not stopped again.
            Process(mixer, system, 0f);
            Assert.False(system.isPlaying);
            // The child is restarted and the mixer processed at weight 0 again; the child stays
            // playing because the system was already stopped.
            child.Play(false);
            Process(mixer, system, 0f);
            Assert.True(child.isPlaying);

            // A binding that is no particle system is left alone.
            mixer.GetBehaviour().ProcessFrame(mixer, default, null);
        }

        [Theory]
        [InlineData(0.3f, 0.7f, false, false)]
        [InlineData(0.7f, 0.3f, false, true)]
        [InlineData(0.5f, 0.5f, false, true)]
        [InlineData(0.4f, 0.4f, true, true)]
        [InlineData(0.4f, 0.4f, false, false)]
        public void ParticleTrackFollowsTheFirstClipOfWeightHalfOrMore(float playWeight, float stopWeight, bool leaveActive, bool plays)
        {
            // The first clip enables the system and the second disables it. The first clip whose
            // weight is at least 0.5 decides, so weights 0.5 and 0.5 play. If neither clip reaches
            // 0.5, LeaveActiveAfterPlayback decides.
            var (mixer, system) = Timeline(leaveActive, true, false);
            if (!plays)
            {
                // When the system should end up stopped it is started first, so the assertion
                // shows that the track really stopped it.
                system.Play();
            }

            Process(mixer, system, playWeight, stopWeight);

            Assert.Equal(plays, system.isPlaying);
        }

        [Fact]
        public void SnapToScrollSnapsToTheNearestUnitOnReleaseAndReportsEachIndexOnce()
        {
            var snap = Scroll<SnapToScroll>(x => x.UnitSize = 100);
            var content = snap.GetComponent<ScrollRect>().content;
            var reports = new List<int>();
            snap.OnSnapPositionChanged += reports.Add;
            Frames(3);

            snap.OnBeginDrag(Pointer);
            content.localPosition = new Vector3(-220, 0, 0);
            // During the drag the behaviour leaves the content where the drag put it.
            Frames(5);
            Assert.Equal(-220, content.localPosition.x);

            snap.OnEndDrag(Pointer);
            Frames(60);
            // On release, -220 is nearest to unit 2 at -200 (unit size 100). The content reaches
            // it within 60 frames, and 2 is reported once.
            Assert.Equal(-200, content.localPosition.x, 0.1);
            Assert.Equal(new[] { 2 }, reports);

            // A target of 9 comes to rest at -400 and reports 4, the same farthest position that a
            // drag to -900 snaps to in the direction test.
            snap.SetTargetIndex(9);
            Frames(60);
            Assert.Equal(-400, content.localPosition.x, 0.1);
            snap.SetTargetIndex(0);
            Frames(60);
            // Returning to 0 reports 0. InvalidateCallbackState then lets the unchanged index 0 be
            // reported a second time.
            snap.InvalidateCallbackState();
            Frames(2);
            Assert.Equal(new[] { 2, 4, 0, 0 }, reports);
        }

        /// <summary>
        /// The rows trace the snap: -220 goes to -200; with Offset 50, -270 goes to -250; 130, past
        /// the start, goes to 0; -900 goes to -400. RightToLeft flips the sign, and the vertical
        /// directions snap y the same way.
        /// </summary>
        [Theory]
        [InlineData(Scrollbar.Direction.LeftToRight, -220f, 0f, 0f, -200f, 0f)]
        [InlineData(Scrollbar.Direction.LeftToRight, -270f, 0f, 50f, -250f, 0f)]
        [InlineData(Scrollbar.Direction.LeftToRight, 130f, 0f, 0f, 0f, 0f)]
        [InlineData(Scrollbar.Direction.LeftToRight, -900f, 0f, 0f, -400f, 0f)]
        [InlineData(Scrollbar.Direction.RightToLeft, 220f, 0f, 0f, 200f, 0f)]
        [InlineData(Scrollbar.Direction.RightToLeft, 270f, 0f, 50f, 250f, 0f)]
        [InlineData(Scrollbar.Direction.BottomToTop, 0f, 220f, 0f, 0f, 200f)]
        [InlineData(Scrollbar.Direction.TopToBottom, 0f, -220f, 0f, 0f, -200f)]
        public void SnapToScrollFindsTheUnitAlongItsDirection(Scrollbar.Direction direction, float x, float y, float offset, float snappedX, float snappedY)
        {
            var snap = Scroll<SnapToScroll>(s =>
            {
                s.UnitSize = 100;
                s.Offset = offset;
                s.ScrollDirection = direction;
            });
            var content = snap.GetComponent<ScrollRect>().content;
            snap.OnBeginDrag(Pointer);
            content.localPosition = new Vector3(x, y, 0);

            snap.OnEndDrag(Pointer);
            Frames(60);

            Assert.Equal(snappedX, content.localPosition.x, 0.1);
            Assert.Equal(snappedY, content.localPosition.y, 0.1);
        }

        [Fact]
        public void RouletteSpinsEndlesslyAndStopsAtTheRequestedIndex()
        {
            // A fixed random seed keeps the spin the same on every run.
            Random.InitState(3);
            var roulette = Scroll<RouletteInfiniteScrollBehaviour>(Wheel);
            var content = roulette.GetComponent<ScrollRect>().content;
            var reports = new List<int>();
            roulette.OnSnapPositionChanged += reports.Add;

            roulette.StartInfiniteScrolling();
            // During the endless scroll, IsScrollRectActive reports the ScrollRect as inactive.
            Assert.False(roulette.IsScrollRectActive());
            var travelled = 0f;
            for (var i = 0; i < 90; i++)
            {
                var before = content.localPosition.x;
                Frames(1);
                // Each frame's move is taken modulo 500, one block of 5 units, so a wrap still
                // counts as forward travel. For example, going from -990 to -520 after a wrap
                // gives (-990 + 520 + 500) % 500 = 30.
                travelled += (before - content.localPosition.x + 500) % 500;
                // The content never leaves the single block from -1000 to -500 while it spins.
                Assert.InRange(content.localPosition.x, -1000, -500);
            }
            // More than 1500 units of travel, three blocks, shows the spin kept going across the
            // wraps.
            Assert.True(travelled > 1500, "spun " + travelled);

            var stopped = 0;
            // Up to 600 frames are allowed for the stop callback; 90 more frames then show that it
            // ran only once and the content stays put.
            roulette.StopInfiniteScrollingAtTargetIndex(3, () => stopped++);
            for (var i = 0; i < 600 && stopped == 0; i++)
            {
                Frames(1);
            }
            Frames(90);

            Assert.Equal(1, stopped);
            // Index 3 comes to rest at -800, unit 8, which is 3 plus one block of 5.
            Assert.Equal(-800, content.localPosition.x, 0.5);
            Assert.Equal(new[] { 3 }, reports);
        }

        [Fact]
        public void RouletteFreeSpinsAfterADragThenSnapsToTheNearestUnit()
        {
            var roulette = Scroll<RouletteInfiniteScrollBehaviour>(Wheel);
            var content = roulette.GetComponent<ScrollRect>().content;
            var reports = new List<int>();
            roulette.OnSnapPositionChanged += reports.Add;
            // Starting at -600, the drag moves 20 units a frame for 5 frames, ending at -700.
            content.localPosition = new Vector3(-600, 0, 0);

            roulette.OnBeginDrag(Pointer);
            for (var i = 0; i < 5; i++)
            {
                content.localPosition -= new Vector3(20, 0, 0);
                Frames(1);
            }
            roulette.OnEndDrag(Pointer);
            Frames(3);
            // Within 3 frames of the release the content has passed -740, so the speed of the drag
            // carries it on.
            Assert.True(content.localPosition.x < -740, "no free spin: " + content.localPosition.x);

            Frames(120);
            // It then slows and snaps to -900, unit 9, which is reported as index 4, 9 folded by
            // the 5-unit block.
            Assert.Equal(-900, content.localPosition.x, 0.5);
            Assert.Equal(new[] { 4 }, reports);
        }

        [Fact]
        public void RouletteScrollsToTheNearestCopyOfTheFoldedIndex()
        {
            var roulette = Scroll<RouletteInfiniteScrollBehaviour>(Wheel);
            var content = roulette.GetComponent<ScrollRect>().content;
            var reports = new List<int>();
            roulette.OnSnapPositionChanged += reports.Add;
            content.localPosition = new Vector3(-1300, 0, 0);

            // Unit 12 (the copy of 2 nearest to -1300) is moved one block right onto unit 7.
            roulette.ScrollToTargetIndex(2);
            Frames(1);
            // After a single frame it is already between -800 and -700, so the one-block move
            // happens at once and only the rest is scrolled.
            Assert.InRange(content.localPosition.x, -800, -700);
            Frames(60);
            Assert.Equal(-700, content.localPosition.x, 0.5);

            // 99 is clamped to 14, which folds to 4; its nearest copy from -700 is unit 9.
            roulette.ScrollToTargetIndex(99);
            Frames(1);
            Assert.InRange(content.localPosition.x, -900, -700);
            Frames(60);
            Assert.Equal(-900, content.localPosition.x, 0.5);
            // Each target is reported once, as its folded index.
            Assert.Equal(new[] { 2, 4 }, reports);
        }

        [Fact]
        public void PanelDispatcherReportsThePanelUnderTheContentWhenItChanges()
        {
            var dispatcher = Scroll<PanelChangeEventDispatcher>(d => d.MainScrollRect = d.GetComponent<ScrollRect>());
            var content = dispatcher.MainScrollRect.content;
            content.sizeDelta = new Vector2(5000, 100);
            var reports = new List<int>();
            dispatcher.Init(reports.Add);

            foreach (var x in new[] { -400f, -2400f, -2600f, -100f, 700f, -9000f })
            {
                content.localPosition = new Vector3(x, 0, 0);
                // The callback fires only when the panel under the content changes, so six drags
                // give four reports, and ActivePanel keeps the last one reported.
                dispatcher.OnDrag(Pointer);
            }

            Assert.Equal(new[] { 2, 3, 0, 4 }, reports);
            Assert.Equal(4, dispatcher.ActivePanel);
        }

        private static void Wheel(RouletteInfiniteScrollBehaviour roulette)
        {
            // Fifteen units of width 100; the tests fold indices by 5, so 14 folds to 4.
            roulette.UnitWidth = 100;
            roulette.UnitCount = 15;
            roulette.InfiniteScrollSpeed = 1000;
            roulette.FreeSpinDeceleration = 3;
        }

        /// <summary>
        /// A scroll view as a scene holds it: the behaviour and its ScrollRect on one object, the content a child.
        /// </summary>
        private static T Scroll<T>(System.Action<T> setup) where T : MonoBehaviour
        {
            var view = new GameObject("Scroll");
            // The object stays inactive until setup has run, so the behaviour's start-up, which
            // Unity defers until activation, already sees UnitSize and the other values.
            view.SetActive(false);
            var content = new GameObject("Content").AddComponent<RectTransform>();
            content.SetParent(view.transform);
            var behaviour = view.AddComponent<T>();
            // Adding T leaves a ScrollRect on the object, and its content is pointed at the child.
            view.GetComponent<ScrollRect>().content = content;
            setup(behaviour);
            view.SetActive(true);
            return behaviour;
        }

        /// <summary>
        /// A particle control track with a clip per flag, bound to a new particle system.
        /// </summary>
        private static (ScriptPlayable<ParticleControlMixer>, ParticleSystem) Timeline(bool leaveActive, params bool[] clips)
        {
            var graph = PlayableGraph.Create();
            var track = ScriptableObject.CreateInstance<ParticleControlTrack>();
            track.LeaveActiveAfterPlayback = leaveActive;
            // The mixer gets one input per clip, and clip i is connected to input i so that the
            // weights line up with the flags.
            var mixer = (ScriptPlayable<ParticleControlMixer>)track.CreateTrackMixer(graph, null, clips.Length);
            for (var i = 0; i < clips.Length; i++)
            {
                var clip = ScriptableObject.CreateInstance<ParticleControlAsset>();
                clip.EnableParticleSystem = clips[i];
                graph.Connect(clip.CreatePlayable(graph, null), 0, mixer, i);
            }

            // The particle system is not bound in the graph; Process hands it to ProcessFrame as
            // the player data.
            return (mixer, new GameObject("Smoke").AddComponent<ParticleSystem>());
        }

        private static void Process(ScriptPlayable<ParticleControlMixer> mixer, ParticleSystem system, params float[] weights)
        {
            for (var i = 0; i < weights.Length; i++)
            {
                mixer.SetInputWeight(i, weights[i]);
            }

            // Default FrameData is passed, so only the input weights and the binding affect the
            // frame.
            mixer.GetBehaviour().ProcessFrame(mixer, default, system);
        }
    }
}
