using ProjectN.Window;
using UnityEngine;
using Xunit;

namespace ProjectN.Tests
{
    [Collection("Engine")]
    public class WindowTests
    {
        [Fact]
        public void PopupAnswersYesThroughItsCallbackAndCloses()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;

            bool? answer = null;
            manager.OpenYesNoPopup("정말 나가실 건가요?", (yes) => answer = yes);
            Engine.Run(0.5f);

            PopupWindow popup = manager.Get<PopupWindow>();
            Assert.NotNull(popup);
            Assert.Equal("정말 나가실 건가요?", popup.content.text);

            popup.OnYes();
            Engine.Run(0.5f);

            Assert.True(answer);
            Assert.Null(manager.Get<PopupWindow>());
        }

        [Fact]
        public void BackKeyAnswersNoOnTheTopPopup()
        {
            Engine.Reset();
            WindowManager manager = WindowManager.Instance;

            bool? answer = null;
            manager.OpenYesNoPopup("?", (yes) => answer = yes);
            Engine.Run(0.5f);

            Input.PressKey(KeyCode.Escape);
            Engine.Run(0.5f);

            Assert.False(answer);
            Assert.Null(manager.Get<PopupWindow>());
        }
    }
}
