/*
 * Checks small widgets and helpers, each on objects the test builds itself: a width that follows
 * its text, objects whose shown state is the opposite of a holder's, a count of grid columns, an
 * image-and-text pair, frame-count throttles and two string extensions. Frames advances the loop
 * wherever a behaviour updates once per frame.
 */
using System.Collections.Generic;
using System.Linq;
using Tests.Support;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The small engine-level helpers of src/: widgets, layout, frame throttles and strings.
    /// </summary>
    public class EngineJobWidgetTests : GameTest
    {
        [Fact]
        public void WidthByTextFollowsItsTextEachFrame()
        {
            var label = new GameObject("Label");
            var text = label.AddComponent<TextMeshProUGUI>();
            label.AddComponent<WidthByTextBehaviour>();
            var rect = (RectTransform)label.transform;

            text.SetText("Hello");
            Frames(1);
            // The width is the text bounds plus one, and it is checked again after the text grows
            // to show it updates every frame.
            Assert.Equal(text.textBounds.size.x + 1, rect.sizeDelta.x);

            text.SetText("Hello, world");
            Frames(1);
            Assert.Equal(text.textBounds.size.x + 1, rect.sizeDelta.x);
        }

        [Fact]
        public void WidthByTextWithoutATextOnItsObjectKeepsTheWidth()
        {
            // The text sits on a child, so the behaviour on the holder finds none on its own
            // object and leaves sizeDelta alone.
            var holder = new GameObject("Holder").AddComponent<RectTransform>();
            var child = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            child.transform.SetParent(holder);
            child.SetText("Hello");
            holder.gameObject.AddComponent<WidthByTextBehaviour>();
            var width = holder.sizeDelta.x;

            Frames(2);

            Assert.Equal(width, holder.sizeDelta.x);
        }

        [Fact]
        public void InvertObjectActivityShowsTheListedObjectsOnlyWhileItIsOff()
        {
            var on = new GameObject("ActiveMark");
            var off = new GameObject("InactiveMark");
            var holder = new GameObject("Holder");
            // The holder starts inactive so that the list is assigned before the behaviour first
            // runs.
            holder.SetActive(false);
            var invert = holder.AddComponent<InvertObjectActivityBehaviour>();
            invert.InvertObjects = new List<GameObject> { on, off };

            // Activating the holder hides both listed objects.
            holder.SetActive(true);
            Assert.False(on.activeSelf || off.activeSelf);

            // Disabling the component shows them again, and so does deactivating the holder while
            // the component is enabled.
            invert.enabled = false;
            Assert.True(on.activeSelf && off.activeSelf);

            invert.enabled = true;
            holder.SetActive(false);
            Assert.True(on.activeSelf && off.activeSelf);
        }

        [Theory]
        [InlineData(320f, 0, 100f, 10f, 3)]
        [InlineData(319f, 0, 100f, 10f, 2)]
        [InlineData(450f, 20, 100f, 10f, 3)]
        [InlineData(50f, 0, 0f, 0f, 50)]
        public void GridSizeCountsTheWholeColumnsThatFit(float width, int padding, float cell, float spacing, int columns)
        {
            var grid = new GameObject("Grid").AddComponent<GridLayoutGroup>();
            ((RectTransform)grid.transform).sizeDelta = new Vector2(width, 100);
            grid.padding = new RectOffset(padding, padding, 0, 0);
            grid.cellSize = new Vector2(cell, 50);
            grid.spacing = new Vector2(spacing, 5);

            // Columns must fit in the width less the left and right padding, each needing the cell
            // plus spacing except the last. 320 fits 3 (3·100 + 2·10), 319 fits only 2, and with
            // padding 20 the remaining 410 still fits 3. The zero-size row expects 50.
            Assert.Equal(columns, grid.GetGridSizeHorizontal());
        }

        [Fact]
        public void ImageTextPairSetsBothAndTrySetSkipsWhatIsGone()
        {
            var image = new GameObject("Icon").AddComponent<Image>();
            var text = new GameObject("Value").AddComponent<TextMeshProUGUI>();
            var pair = new ImageTextPair { Image = image, Text = text };
            var wood = new Sprite();
            var coal = new Sprite();

            pair.Set(wood, "12");
            Assert.Same(wood, image.sprite);
            Assert.Equal("12", text.text);

            pair.SetActive(false);
            Assert.False(image.gameObject.activeSelf || text.gameObject.activeSelf);
            pair.SetActive(true);
            Assert.True(image.gameObject.activeSelf && text.gameObject.activeSelf);

            Object.Destroy(image);
            // Unity carries out Destroy at the end of the frame, hence one frame before TrySet.
            // TrySet skips the destroyed image, keeping the old sprite, and still sets the text.
            Frames(1);
            pair.TrySet(coal, "13");
            Assert.Same(wood, image.sprite);
            Assert.Equal("13", text.text);

            pair.Image = new GameObject("Icon2").AddComponent<Image>();
            // With Text null, TrySet still sets the sprite on the new image.
            pair.Text = null;
            pair.TrySet(coal, "14");
            Assert.Same(coal, pair.Image.sprite);
        }

        [Fact]
        public void UpdateStatePrimeThrottlesFireOnTheirOwnFrames()
        {
            var fired = new[] { new List<int>(), new List<int>(), new List<int>() };
            // Over frames 1 to 60 the high-priority flag is set on every multiple of 7, the medium
            // one on multiples of 13 and the low one on multiples of 29.
            for (var i = 0; i < 60; i++)
            {
                Frames(1);
                var flags = new[] { UpdateState.HighPriorityPrimeUpdate, UpdateState.MediumPriorityPrimeUpdate, UpdateState.LowPriorityPrimeUpdate };
                for (var k = 0; k < 3; k++)
                {
                    if (flags[k])
                    {
                        fired[k].Add(Time.frameCount);
                    }
                }
            }

            Assert.Equal(Enumerable.Range(1, 8).Select(x => x * 7), fired[0]);
            Assert.Equal(new[] { 13, 26, 39, 52 }, fired[1]);
            Assert.Equal(new[] { 29, 58 }, fired[2]);
        }

        [Theory]
        [InlineData("CamelCase", "camel_case")]
        [InlineData("PlayerID", "player_id")]
        [InlineData("HTMLParser", "html_parser")]
        [InlineData("speedBoost2", "speed_boost_2")]
        [InlineData("Level10Reward", "level_10_reward")]
        [InlineData("already_snake", "already_snake")]
        public void ToUnderscoreCaseSplitsWordsDigitsAndAcronyms(string name, string expected)
        {
            // An acronym stays one word until a capital that starts a lowercase run, and digit
            // runs become their own words: HTMLParser gives html_parser and Level10Reward gives
            // level_10_reward.
            Assert.Equal(expected, name.ToUnderscoreCase());
        }

        [Theory]
        [InlineData("", null)]
        [InlineData(null, null)]
        [InlineData(" ", " ")]
        [InlineData("pack_1", "pack_1")]
        public void AsNullIfEmptyTurnsOnlyEmptyIntoNull(string text, string expected)
        {
            // Whitespace is kept as it is; only empty and null come back as null.
            Assert.Equal(expected, text.AsNullIfEmpty());
        }
    }
}
