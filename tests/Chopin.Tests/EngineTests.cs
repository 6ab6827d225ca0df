using SELLEVIK.Chopin;
using UnityEngine;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class EngineTests
    {
        public EngineTests()
        {
            EngineHost.Reset();
        }

        // The chat ticker: Awake finds its area, OnEnable puts it past the area's right edge,
        // Update steps it left 10 units every 0.1 s, and once it has left the area its coroutine
        // waits 0.5 s before the finish action.
        [Fact]
        public void TickerScrollsAcrossItsAreaThenFinishesFromItsCoroutine()
        {
            var area = new GameObject("Area");
            ((RectTransform)area.transform).sizeDelta = new Vector2(300f, 40f);
            var go = new GameObject("Ticker");
            go.SetActive(false);
            go.transform.SetParent(area.transform, false);
            var ticker = go.AddComponent<UITickerText>();
            ticker.text = "news";
            bool finished = false;
            ticker.FinishAction = () => finished = true;

            go.SetActive(true);
            var rect = ticker.rectTransform;
            float width = rect.sizeDelta.x;
            Assert.True(width > 0f);
            Assert.Equal(300f, rect.anchoredPosition.x, 3);
            Assert.Equal(UITickerText.State.Activate, ticker.NowState);

            EngineHost.RunFrames(5, 0.1f);
            Assert.Equal(250f, rect.anchoredPosition.x, 3);

            int steps = Mathf.FloorToInt((300f + width) / 10f) + 1;
            EngineHost.RunFrames(steps - 5, 0.1f);
            Assert.True(rect.anchoredPosition.x < -width);
            Assert.Equal(UITickerText.State.Activate, ticker.NowState);
            Assert.False(finished);

            EngineHost.RunFrames(6, 0.1f);
            Assert.True(finished);
            Assert.Equal(UITickerText.State.Finished, ticker.NowState);
        }
    }
}
