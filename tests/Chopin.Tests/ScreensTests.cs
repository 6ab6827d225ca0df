using System.Reflection;
using SELLEVIK.Chopin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Chopin.Tests
{
    [Collection("Engine")]
    public class ScreensTests
    {
        public ScreensTests()
        {
            EngineHost.Reset();
        }

        // Puts an object on the component's serialized field, as the prefab would.
        static T SerializedField<T>(Component owner, string name, T value)
        {
            owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, value);
            return value;
        }

        static T Part<T>(Component owner, string name) where T : Component
        {
            return SerializedField(owner, name, new GameObject(name).AddComponent<T>());
        }

        [Fact]
        public void LoadingOverlayShowsOverTheScreensWithItsTextAndHidesBackToLoading()
        {
            var canvas = new GameObject("Canvas");
            var go = new GameObject("CommonLoading");
            go.SetActive(false);
            go.transform.SetParent(canvas.transform, false);
            new GameObject("Screen").transform.SetParent(canvas.transform, false);
            var loading = go.AddComponent<CpCommonLoading>();
            var backdrop = Part<Image>(loading, "base_");
            var loading_text = Part<Text>(loading, "loading_text_");
            var communicating_text = Part<Text>(loading, "communicating_text_");
            var locator = SerializedField(loading, "loading_m_locator", (RectTransform)new GameObject("Locator").transform);
            SerializedField(loading, "loading_m_prefab_", new GameObject("Chocobo"));

            // Awake hides the overlay until Show.
            go.SetActive(true);
            Assert.False(go.activeSelf);

            loading.Show(CpCommonLoading.CpBaseType.Translucent, CpCommonLoading.CpStateTextType.Communicating);
            EngineHost.RunFrames(2);
            Assert.True(go.activeSelf);
            Assert.Equal(1, go.transform.GetSiblingIndex());
            Assert.Equal(0.5f, backdrop.color.a);
            Assert.True(communicating_text.gameObject.activeSelf);
            Assert.False(loading_text.gameObject.activeSelf);
            Assert.Equal(1, locator.childCount);

            loading.Hide();
            Assert.False(go.activeSelf);
            Assert.True(loading_text.gameObject.activeSelf);
            Assert.False(communicating_text.gameObject.activeSelf);

            // The indicator is made once, on the first Show only.
            loading.Show(CpCommonLoading.CpBaseType.Opaque);
            EngineHost.RunFrames(2);
            Assert.Equal(1f, backdrop.color.a);
            Assert.Equal(1, locator.childCount);
        }
    }
}
