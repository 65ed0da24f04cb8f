/*
 * Drives the running game through its context's sound, music, input and asset managers and checks
 * the results on the scene's behaviours and audio sources. Each test begins with StartGame. Many
 * then click named buttons; a click on CloseButton is what makes world objects selectable in the
 * selection test. The sound and music tests toggle Enabled and the video-reward mute and read the
 * AudioSource state. The input tests feed pointer, touch and mouse data one frame at a time. The
 * asset tests capture logged text with Logged and compare it line by line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Behaviour;
using Game.Behaviour.UI;
using Game.Behaviour.UI.Popups.OptionsPopup;
using Game.Model;
using Tests.Support;
using TS2Application.Asset;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The management scene's sound, music and input managers, and the asset manager, in the running game.</summary>
    public class AudioInputAssetTests : GameTest
    {
        [Fact]
        public void PopupsPlayTheirOpenAndCloseSoundsWhileSoundIsOn()
        {
            StartGame();
            var manager = Context.SoundManager;
            // The SoundManagerBehaviour's AudioSource carries the popup sounds, so isPlaying on it
            // shows whether a click made a sound.
            var sounds = Object.FindObjectOfType<SoundManagerBehaviour>().GetComponent<AudioSource>();
            // Switching sound off stops what plays.
            void Silence()
            {
                // Enabled goes back to true so the next click runs with sound on, and every check
                // starts from a silent source.
                manager.Enabled = false;
                manager.Enabled = true;
                Assert.False(sounds.isPlaying);
            }

            Silence();
            // Closing the popup that is open at start plays its close sound, and opening the
            // options popup plays its open sound.
            Click("CloseButton");
            Assert.True(sounds.isPlaying);
            Silence();
            Click("OptionsButton");
            Assert.True(sounds.isPlaying);

            Silence();
            // With sound switched off, the same close click must leave the source silent.
            manager.Enabled = false;
            Click("CloseButton");
            Assert.False(sounds.isPlaying);
        }

        /// <summary>
        /// by selects one of four ways to start a spatial sound. clip is the clip name expected on
        /// the target's source afterwards, and it is null for the one-shot, which leaves no clip
        /// and no loop on that source.
        /// </summary>
        [Theory]
        [InlineData(0, "UI_open")]
        [InlineData(1, "UI_close")]
        [InlineData(2, "UI_close")]
        [InlineData(3, null)]
        public void SpatialSoundsPlayOnTheirTargetOnlyWhileSoundIsOnAndNotMutedForAVideo(int by, string clip)
        {
            StartGame();
            var manager = Context.SoundManager;
            var target = new GameObject("Target");
            // By key, name and clip, and a one-shot.
            var play = new Action[]
            {
                () => manager.PlayAudioClipSpatial(GenericAudioClip.popup_open, target, true),
                () => manager.PlayAudioClipSpatial("UI_close", target, true),
                () => manager.PlayAudioClipSpatial(Context.AssetManager.GetAudioClip("UI_close"), target, true),
                () => manager.PlayOneShotSpatial(GenericAudioClip.popup_close, target),
            }[by];

            // Both plays happen before the target has any AudioSource: one with sound off, one
            // under the video-reward mute, and neither may add a source.
            manager.Enabled = false;
            play();
            manager.Enabled = true;
            manager.SetVideoRewardMute(true);
            play();
            // While the mute holds, Enabled reads false.
            Assert.False(manager.Enabled);
            Assert.Null(target.GetComponent<AudioSource>());

            // The mute kept the setting.
            manager.SetVideoRewardMute(false);
            Assert.True(manager.Enabled);
            play();

            var source = target.GetComponent<AudioSource>();
            // The source added to the target uses the same mixer group as the
            // SoundManagerBehaviour.
            Assert.Same(Object.FindObjectOfType<SoundManagerBehaviour>().MixerGroup, source.outputAudioMixerGroup);
            Assert.Equal(clip, source.clip?.name);
            // Each PlayAudioClipSpatial case leaves the source playing its clip in a loop; the
            // one-shot case leaves neither.
            Assert.Equal(clip != null, source.isPlaying && source.loop);
        }

        [Fact]
        public void TheMusicPlaysItsPlaylistInTurnWhileSwitchedOnAndNotMutedForAVideo()
        {
            StartGame();
            var music = Context.MusicManager;
            var behaviour = Object.FindObjectOfType<MusicManagerBehaviour>();
            // Single takes the one AudioSource on the music behaviour that has a clip assigned,
            // and the test fails if there is none or more than one.
            var source = behaviour.GetComponents<AudioSource>().Single(x => x.clip != null);
            Assert.True(music.Enabled);
            // Each sound plays for its length (3 s), then the next, then the first again.
            var turns = new List<(string Sound, int Frames)>();
            // A new turn opens whenever the clip name changes, and each frame adds one to the
            // current turn. A full 3-second turn takes about 90 frames here, so 200 frames cover
            // the rest of the first clip, all of the second and part of the third.
            for (var i = 0; i < 200; i++)
            {
                if (turns.Count == 0 || turns[^1].Sound != source.clip.name)
                {
                    turns.Add((source.clip.name, 0));
                }

                turns[^1] = (turns[^1].Sound, turns[^1].Frames + 1);
                Frames(1);
            }

            Assert.Equal(new[] { "Music_1", "Music_2", "Music_1" }, turns.Select(x => x.Sound));
            // Only the middle turn is measured, because the start of the test cuts the first turn
            // and the end of the loop cuts the last.
            Assert.InRange(turns[1].Frames, 89, 91);

            // Switching music off disables the behaviour itself as well as stopping the source.
            music.Enabled = false;
            Assert.False(behaviour.enabled);
            Assert.False(source.isPlaying);

            // Switched on, it goes on with the next sound; one without a clip is skipped.
            behaviour.Playlist.SoundList = new List<string> { "Music_1", "UI_opened", "Music_2" };
            // The last clip played was Music_1. UI_opened has no clip (the clip lookup test below
            // returns null for it), so within two frames the next playable entry, Music_2, is
            // playing.
            music.Enabled = true;
            Frames(2);
            Assert.Equal("Music_2", source.clip.name);
            Assert.True(source.isPlaying);

            // The video-reward mute acts like switching music off, and lifting it turns Enabled
            // back on.
            music.SetVideoRewardMute(true);
            Assert.False(music.Enabled);
            Assert.False(source.isPlaying);
            music.SetVideoRewardMute(false);
            Assert.True(music.Enabled);
        }

        [Fact]
        public void WhileFilteredOnlyTheExcludedButtonWorksAndItsReactionRuns()
        {
            StartGame();
            Click("CloseButton");
            var hud = Object.FindObjectOfType<UIGameCanvasBehaviour>();
            // ShopButton is made non-interactable first, so the test shows that once the filter
            // ends WarehouseButton is usable again while ShopButton keeps its earlier false.
            hud.ShopButton.interactable = false;
            var reactions = 0;

            // Only the options button's object stays usable; the callback counts how often the
            // reaction runs.
            Context.InputManager.FilterInteraction(hud.OptionsButton.gameObject, () => reactions++);

            Assert.True(Context.InputManager.IsInteractionFilterActive());
            // The screen click on WarehouseButton reports false, because no other button takes
            // input while the filter is active.
            Assert.False(StandInPlayer.Screen.Click("WarehouseButton"));
            // Clicking the excluded button runs the reaction once, ends the filter and still opens
            // the options popup.
            Click("OptionsButton");
            Assert.Equal(1, reactions);
            Assert.False(Context.InputManager.IsInteractionFilterActive());
            Assert.True(hud.WarehouseButton.interactable);
            Assert.False(hud.ShopButton.interactable);
            Assert.NotNull(Context.PopupManager.Get<OptionsPopupBehaviour>());
        }

        [Fact]
        public void WorldObjectsAreSelectableByAPressThatDidNotDragWhileNoPopupIsOpen()
        {
            StartGame();
            var input = Context.InputManager;
            // The press ended 30 pixels to the right of where it began.
            var press = new PointerEventData(EventSystem.current) { pressPosition = new Vector2(100f, 100f), position = new Vector2(130f, 100f) };
            // While the starting popup is open, nothing in the world can be selected, whatever the
            // press.
            Assert.False(input.IsWorldObjectSelectable(press));

            Click("CloseButton");

            // A press that moved 2% of the screen width (38.4 pixels) is a drag.
            Assert.True(input.IsWorldObjectSelectable(press));
            // A release 40 pixels from the press point is past the 38.4-pixel limit, so the same
            // press now counts as a drag.
            press.position = new Vector2(140f, 100f);
            Assert.False(input.IsWorldObjectSelectable(press));
        }

        [Fact]
        public void TheTouchHelpersReadTheFirstTouchOrTheLeftMouseButton()
        {
            StartGame();
            var input = Context.InputManager;
            void Touch(TouchPhase phase, bool began, bool moved, bool ended)
            {
                // One touch with the given phase is set at a fixed position for a single frame,
                // and then the helpers are read. Index 1 asks for a second touch, which never
                // exists here.
                Engine.SetTouches(new Touch { position = Vector2.one, phase = phase });
                Frames(1);
                Assert.Equal(began, input.IsTouchJustBegan());
                Assert.Equal(moved, input.IsTouchActiveAndMoved(0));
                Assert.False(input.IsTouchActiveAndMoved(1));
                Assert.Equal(ended, input.IsTouchJustEnded());
            }

            Touch(TouchPhase.Began, true, false, false);
            Touch(TouchPhase.Moved, false, true, false);
            Touch(TouchPhase.Ended, false, false, true);

            // With no touches the helpers fall back to the left mouse button. Pressing it reads as
            // just began; releasing it on the next frame reads as just ended.
            Engine.SetTouches();
            Engine.SetMouse(Vector2.one, true);
            Frames(1);
            Assert.True(input.IsTouchJustBegan());
            Assert.False(input.IsTouchJustEnded());
            Engine.SetMouse(Vector2.one, false);
            Frames(1);
            Assert.False(input.IsTouchJustBegan());
            Assert.True(input.IsTouchJustEnded());
        }

        [Fact]
        public void SpritesMissingFromTheAtlasAreLoggedAndShownAsMissing()
        {
            StartGame();
            var assets = Context.AssetManager;
            // The lookups run inside Logged so that every not-found message can be compared
            // afterwards.
            Sprite cargo = null, rarity = null, stat = null, none = null;

            var log = Logged(() =>
            {
                // An unknown id gives back the sprite named missing, not null.
                Assert.Equal("missing", assets.GetSprite("missing").name);
                cargo = assets.GetCargoSprite(CargoType.Coal);
                rarity = assets.GetRaritySprite(RarityType.Epic);
                stat = assets.GetStatSprite(StatType.DurabilityLoss);
                // When both ids fail the result is null, and the expected log names only the first
                // id.
                none = assets.GetSprite("nope", "nope either");
            });

            Assert.All(new[] { cargo, rarity, stat }, x => Assert.Equal("missing", x.name));
            Assert.Null(none);
            // The typed lookups log the id they map to: Coal gives TS2-Materials_coal_ore, Epic
            // gives rarity_epic and DurabilityLoss gives wear.
            var expected = new[] { "TS2-Materials_coal_ore", "rarity_epic", "wear", "nope" }.Select(x => "Sprite not found. Id=" + x);
            Assert.Equal(expected, log.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
            // A CargoType cast from 9 throws ArgumentOutOfRangeException instead of returning the
            // missing sprite.
            Assert.Throws<ArgumentOutOfRangeException>(() => assets.GetCargoSprite((CargoType)9));
        }

        [Fact]
        public void AudioClipsAreFoundByNameAMissingOneIsLoggedAndAssetsLoadOnALaterFrame()
        {
            StartGame();

            Assert.Equal("UI_open", Context.AssetManager.GetAudioClip("UI_open").name);
            // An unknown name gives null from the asset manager, while playing the same name
            // through the sound manager logs exactly one warning line.
            Assert.Null(Context.AssetManager.GetAudioClip("UI_opened"));
            var log = Logged(() => Context.SoundManager.PlayAudioClip("UI_opened"));
            Assert.Equal("Warning: [Audio] Clip file not found: UI_opened" + Environment.NewLine, log);

            // The async load is not done on the frame it starts; it completes one frame later with
            // the clip named by the path's last part.
            var request = AssetManager.LoadAssetAsync<AudioClip>("AudioClips/UI_close");
            Assert.False(request.isDone);
            Frames(1);
            Assert.True(request.isDone);
            Assert.Equal("UI_close", request.asset.name);
        }
    }
}
