/*
 * Covers the options popup, opened from the HUD button or the Escape key, and the tutorial it can
 * open. Each toggle is a pair of buttons: pressing one shows its partner, and the manager changes
 * at once. WarehouseData takes the sound and music settings only when the popup closes, while the
 * gem confirmation setting changes at once. Quitting and restarting checks that the saved choices
 * are applied to the managers at startup.
 */
using Game.Behaviour.UI.Popups.OptionsPopup;
using Game.Behaviour.UI.Popups.TutorialPopup;
using Tests.Support;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The options from the HUD or by Escape, and the tutorial.
    /// </summary>
    public class OptionsTests : UiTest
    {
        [Fact]
        public void SoundAndMusicSwitchTheManagersAndAreSavedOnClose()
        {
            StartAtTheHud();
            Click("OptionsButton");
            // With sound on, only the SoundOff button of the pair is shown.
            Assert.DoesNotContain("SoundOn", Screen);

            Click("SoundOff");
            // A press shows the other button of its pair at once.
            Assert.Contains("SoundOn: [button]", Screen);
            Assert.DoesNotContain("SoundOff", Screen);
            Click("SoundOn");
            Assert.True(Context.SoundManager.Enabled);
            Click("SoundOff");
            Click("MusicOff");
            Click("GemConfirmationOff");
            Assert.Contains("MusicOn: [button]", Screen);
            Assert.Contains("GemConfirmationOn: [button]", Screen);

            Assert.False(Context.SoundManager.Enabled);
            Assert.False(Context.MusicManager.Enabled);
            // The gem confirmation is written at once, but SoundEnabled stays true until the popup
            // closes.
            Assert.False(Warehouse.WarehouseData.ConfirmGemPayments);
            Assert.True(Warehouse.WarehouseData.SoundEnabled);
            Click("CloseButton");
            Assert.False(Warehouse.WarehouseData.SoundEnabled);
            Assert.False(Warehouse.WarehouseData.MusicEnabled);

            // Quitting and starting again loads the settings saved on close.
            Engine.Quit();
            StartGame();

            Assert.False(Context.SoundManager.Enabled);
            Assert.False(Context.MusicManager.Enabled);
            Click("OptionsButton");
            Click("SoundOn");
            Assert.True(Context.SoundManager.Enabled);
        }

        [Fact]
        public void EscapeOpensTheOptionsTheDebugConsoleOpensAfterTenTapsAndTheTutorialClosesBoth()
        {
            StartAtTheHud();
            // The key press needs a frame to be handled before the popup is checked.
            Engine.PressKey(KeyCode.Escape);
            Frames(1);
            Assert.IsType<OptionsPopupBehaviour>(TopPopup);
            Click("SoundOff");
            Assert.False(Context.SoundManager.Enabled);
            Click("CloseButton");
            // Closing a popup opened by Escape saves the setting just as the HUD route does.
            Assert.False(Warehouse.WarehouseData.SoundEnabled);
            Click("OptionsButton");
            var console = GameObject.FindGameObjectWithTag("DebugConsole").GetComponent<Canvas>();
            // Nine taps leave the debug console's canvas disabled; the tenth enables it.
            for (var i = 0; i < 9; i++)
            {
                Click("DebugButton");
            }

            Assert.False(console.enabled);
            Click("DebugButton");
            Assert.True(console.enabled);

            Click("Tutorial");
            Assert.IsType<TutorialPopupBehaviour>(TopPopup);
            Click("CloseButton");

            // Closing the tutorial opened from the options leaves no popup at all, so the options
            // closed along the way.
            Assert.Null(TopPopup);
            AssertWorldShown(true);
        }

        [Fact]
        public void TheTutorialPagesWithItsArrowsHiddenAtEitherEnd()
        {
            StartGame();
            var tutorial = Popup<TutorialPopupBehaviour>();
            Assert.False(tutorial.LeftButton.gameObject.activeSelf);
            Assert.Same(tutorial.ScreenSprites[0], tutorial.Screen.sprite);

            // Four presses move from the first sprite to the fifth, where the right arrow hides;
            // one step back shows it again.
            for (var i = 0; i < 4; i++)
            {
                Click("RightButton");
            }

            Assert.Same(tutorial.ScreenSprites[4], tutorial.Screen.sprite);
            Assert.False(tutorial.RightButton.gameObject.activeSelf);
            Click("LeftButton");
            Assert.Same(tutorial.ScreenSprites[3], tutorial.Screen.sprite);
            Assert.True(tutorial.RightButton.gameObject.activeSelf);
        }
    }
}
